/*
 * Shows delivery progress by choosing a sprite from an ordered list according to how many branches
 * have been brought.
 */
using System.Collections.Generic;
using UnityEngine;

public class BurningManController : MonoBehaviour {

    public List<Sprite> sprites;
    
    
    public int amountBranches;
    public int divisionFactor;
	
    public void SetNewState()
    {
        int amountSprites = Mathf.FloorToInt(amountBranches / divisionFactor);

        Debug.Log(amountSprites);

        // With divisionFactor 3, 7 branches gives 7/3 = 2 and sprites[1]; 0 gives sprites[0]; a
        // quotient above sprites.Count gives the last sprite.
        GetComponent<SpriteRenderer>().sprite = sprites[amountSprites > 0 ? amountSprites > sprites.Count ? sprites.Count-1 : amountSprites-1 : 0];
    }
}
