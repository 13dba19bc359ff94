/*
 * Starts a Unity networking server for up to 32 connections on port 7777. Once it is running it
 * loads scene index 2, and Update sets estado to "true".
 */
using UnityEngine;

using ZXing;
using ZXing.QrCode;

public class Server : MonoBehaviour {

    public string estado = "disconnected";


    void Update()
    {
        if (Network.isServer)
            estado = "true"; 
    }

    public void startServer()
    {
        Network.HavePublicAddress();
        // The third argument set to false turns off NAT punchthrough.
        Network.InitializeServer(32, 7777, false);
        Debug.Log("hola");
    }

    void OnServerInitialized()
    {
        Debug.Log("Server initialized and ready");
        Application.LoadLevel(2);
    }

    void OnPlayerConnected()
    {
        Debug.Log("Se conecto");
    }
}
