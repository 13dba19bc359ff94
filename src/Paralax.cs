using UnityEngine;

public class Paralax : MonoBehaviour {

    public float scrollSpeed;
	
	// Update is called once per frame
	void Update () {
        // Offset comes from Time.time, so the scroll needs no stored state.
        float offset = Time.time * scrollSpeed;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset, 0);
	}
}
