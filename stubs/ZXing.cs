// Stand-in for ZXing.Net's Unity binding, which NuGet does not serve: Color32 pixels in and out,
// with the decoding and encoding done by ZXing.Net itself.
using System.Linq;
using UnityEngine;
using ZXing.Common;

namespace ZXing;

public class BarcodeReader : BarcodeReaderGeneric
{
    public bool TryHarder
    {
        get => Options.TryHarder;
        set => Options.TryHarder = value;
    }

    public Result Decode(Color32[] pixels, int width, int height)
    {
        var bytes = pixels.SelectMany(p => new[] { p.r, p.g, p.b, p.a }).ToArray();
        return Decode(bytes, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
    }
}

public class BarcodeWriter : BarcodeWriterGeneric
{
    /// <summary>Black modules on white, rows from the top.</summary>
    public Color32[] Write(string contents)
    {
        BitMatrix matrix = Encode(contents);
        return Enumerable.Range(0, matrix.Width * matrix.Height)
            .Select(i => matrix[i % matrix.Width, i / matrix.Width] ? new Color32(0, 0, 0, 255) : new Color32(255, 255, 255, 255)).ToArray();
    }
}
