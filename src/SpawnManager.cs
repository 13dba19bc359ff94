/*
 * At start, spawns 50 branches and 50 water objects over the network, each at a random position
 * and random z rotation.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour {

    public GameObject Branch;
    public GameObject Water;

    // Use this for initialization
    void Start () {


		//BRADNHES.
		for (int i = 0; i < 50; i++)
        {
            // Random.Range with int arguments excludes the maximum, so coordinates are whole
            // numbers from -48 to 47 and rotations run from -90 to 89 degrees.
            float x = Random.Range(-48, 48);
            float y = Random.Range(-48, 48);
            float rotation = Random.Range(-90, 90);
            Network.Instantiate(Branch, new Vector3(x, y, 0f), Quaternion.Euler(0f, 0f, rotation), 0);

            x = Random.Range(-48, 48);
            y = Random.Range(-48, 48);
            rotation = Random.Range(-90, 90);
            Network.Instantiate(Water, new Vector3(x, y, 0f), Quaternion.Euler(0f, 0f, rotation), 0);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
