/*
 * Connects to a fixed server address on port 7777.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Cliente : MonoBehaviour {

    public void ConnectToServer()
    {
        Network.Connect("192.168.43.202", 7777);
    }

    void OnConnectedToServer()
    {
    }
}
