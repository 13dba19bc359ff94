/*
 * Scans QR codes from the device camera on a worker thread and joins a Unity networking server at
 * the scanned text. Start creates and plays the camera texture, then launches DecodeQR. Update and
 * the worker share the pixel array c: Update fills it whenever it is null, and the worker decodes
 * it, waits 200 ms, then clears it to ask for the next frame. A successful decode sets LastResult
 * and url. The next Update sees a non-empty url, stops the worker and the camera, and connects to
 * that address on port 7777. Once connected, OnConnectedToServer spawns the player and OnGUI stops
 * drawing the camera feed.
 */
using UnityEngine;
using UnityEngine.Networking;
using ZXing;
using ZXing.QrCode;
using System.Threading;

public class BarcodeCam : MonoBehaviour
{

    public bool isConnected = false;
    public Texture2D encoded;
      WebCamTexture camTexture;
    Thread qrThread;
    public GameObject playerObj;

    /// <summary>
    /// Null means the worker has finished with the last frame and is waiting for Update to capture
    /// another.
    /// </summary>
    Color32[] c;
    int W,H;
    private Rect screenRect;
    bool isQuit;
    public string LastResult;
    bool shouldEncodeNow;
    /// <summary>
    /// Empty means nothing has been scanned yet; the worker writes decoded text here for Update to
    /// act on.
    /// </summary>
    string url = string.Empty;


    void OnGUI()
    {
        // drawing the camera on screen
        if (!isConnected)
        {
            GUI.DrawTexture(screenRect, camTexture, ScaleMode.ScaleToFit);
            GUI.TextField(screenRect, LastResult);
        }
    }

    void OnEnable()
    {
        if (camTexture != null)
        {
            camTexture.Play();
        }
    }

    void OnDisable()
    {
        if (camTexture != null)
        {
            camTexture.Pause();
        }
    }

    void OnDestroy()
    {
        qrThread.Abort();
        camTexture.Stop();
    }
    void OnApplicationQuit()
    {
        // DecodeQR checks this at the top of each pass so its endless loop exits when the
        // application quits.
        isQuit = true;
    }

    void Start()
    {
        encoded = new Texture2D(256, 256);

        LastResult = string.Empty;
        shouldEncodeNow = true;

        camTexture = new WebCamTexture();
        camTexture.requestedHeight = 480;
        camTexture.requestedWidth = 640;
        // OnEnable runs before Start, while camTexture is still null, so it is called again here
        // to start playback.
        OnEnable();

        qrThread = new Thread(DecodeQR);
        qrThread.Start();
    }

    void Update()
    {
        // Rebuilt every frame so the GUI rect follows changes in screen size.
        screenRect = new Rect(0, 0, Screen.width, Screen.height);
        if (c == null)
        {
            // Decode reads c using W and H, so they must describe the same frame size as the pixel
            // array; until the camera delivers its first frame, that is a placeholder's.
            W = camTexture.width;
            H = camTexture.height;
            c = camTexture.GetPixels32();
        }
        string txtForEncoding = LastResult;
        if (shouldEncodeNow && txtForEncoding != null)
        {
            shouldEncodeNow = false;
        }

        // Clearing url afterwards means each scanned code triggers only one connection attempt.
        if (!url.Equals(string.Empty))
        {
            
            qrThread.Abort();
            camTexture.Stop();
            Network.Connect(url, 7777);
            url = string.Empty;
        }
    }

    void DecodeQR()
    {
        var barcodeReader = new BarcodeReader { AutoRotate = false, TryHarder = false };

        while (true)
        {
            if (isQuit)
                break;

            // Wait for Update to capture the next frame.
            if (c == null)
            {
                Thread.Sleep(10);
                continue;
            }

            // If Decode throws, the empty catch skips the clearing of c, so the same frame is
            // decoded again on the next pass.
            try
            {
                // decode the current frame
                var result = barcodeReader.Decode(c, W, H);
                if (result != null)
                {
                    LastResult = result.Text;
                    shouldEncodeNow = true;
                    print(result.Text);
                    url = result.Text;
                }

                // Sleep a little bit and set the signal to get the next frame
                Thread.Sleep(200);
               c = null;
            }
            catch
            {
            }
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

    void OnConnectedToServer()
    {
        isConnected = true;
        // Spawns a networked copy of playerObj at that prefab's own position and rotation, in
        // group 0.
        Network.Instantiate(playerObj, playerObj.transform.position, playerObj.transform.rotation, 0);
    }
}
