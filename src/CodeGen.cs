/*
 * Shows this device's IP address as a QR code for another device to scan. Start stores the local
 * address in LastResult and raises shouldEncodeNow. The next Update encodes that text into the
 * 256×256 texture once, and OnGUI draws the texture with the text over it on every frame.
 */
using UnityEngine;
using ZXing.QrCode;
using ZXing;
using System.Threading;
public class CodeGen : MonoBehaviour {

    public bool isConnected = false;
    public Texture2D encoded;
    WebCamTexture camTexture;
    Thread qrThread;
    public GameObject playerObj;

    Color32[] c;
    int W, H;
    private Rect screenRect;
    bool isQuit;
    public string LastResult;
    bool shouldEncodeNow;
    string url = string.Empty;


    void OnGUI()
    {
        GUI.DrawTexture(screenRect, encoded, ScaleMode.ScaleToFit);
        GUI.TextField(screenRect, LastResult);
    }

    void Start()
    {
        encoded = new Texture2D(256, 256);
 
        shouldEncodeNow = true;
        LastResult = Network.player.ipAddress;
        
    }

    void Update()
    {

        screenRect = new Rect(0, 0, 256, 256);
        string txtForEncoding = LastResult;
        if (shouldEncodeNow && txtForEncoding != null)
        {
            // Encode receives the texture's own size, so the pixel array length matches what
            // SetPixels32 needs for this texture.
            var color32 = Encode(txtForEncoding, encoded.width, encoded.height);
            encoded.SetPixels32(color32);
            // Apply uploads the new pixels to the GPU; without it the drawn texture would not show
            // the code.
            encoded.Apply();
            shouldEncodeNow = false;
        }
    }

    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = ZXing.BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }
}
