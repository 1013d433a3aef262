// Stand-in for the QRCode/BarCode encoder asset's QRCodeEncodeController: it draws the code with
// ZXing.Net into a new texture and hands it to onQREncodeFinished.
using System;
using UnityEngine;
using ZXing;
using ZXing.Common;

public class QRCodeEncodeController : MonoBehaviour
{
    private const int WIDTH = 512;
    private const int HEIGHT = 128;
    public event Action<Texture2D> onQREncodeFinished;

    /// <summary>
    /// Encodes the value as a QR code when isQRCode is set, else as a Code 128 barcode.
    /// </summary>
    public void Encode(string value, bool isQRCode)
    {
        BarcodeWriterPixelData writer = new BarcodeWriterPixelData
        {
            Format = isQRCode ? BarcodeFormat.QR_CODE : BarcodeFormat.CODE_128,
            Options = new EncodingOptions { Width = isQRCode ? HEIGHT : WIDTH, Height = HEIGHT, Margin = 2 }
        };
        ZXing.Rendering.PixelData pixelData = writer.Write(value);
        // The writer's rows run top down, a texture's bottom up; its pixels are BGRA.
        Color32[] colors = new Color32[pixelData.Width * pixelData.Height];
        for (int y = 0; y < pixelData.Height; y++)
        {
            for (int x = 0; x < pixelData.Width; x++)
            {
                int source = ((pixelData.Height - 1 - y) * pixelData.Width + x) * 4;
                colors[y * pixelData.Width + x] = new Color32(pixelData.Pixels[source + 2], pixelData.Pixels[source + 1], pixelData.Pixels[source], pixelData.Pixels[source + 3]);
            }
        }
        Texture2D texture = new Texture2D(pixelData.Width, pixelData.Height);
        texture.SetPixels32(colors);
        texture.Apply();
        onQREncodeFinished?.Invoke(texture);
    }
}
