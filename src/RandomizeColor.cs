/*
 * Tints the sprite once with a random opaque colour, each channel uniform between 0 and 1.
 */
using UnityEngine;

public class RandomizeColor : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        GetComponent<SpriteRenderer>().color = new Color(Random.Range(0f, 255f) / 255f, Random.Range(0f, 255f) / 255f, Random.Range(0f, 255f) / 255f, 1f);
    }
}
