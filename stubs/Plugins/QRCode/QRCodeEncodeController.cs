// Stand-in for the QR code encoder plug-in: Encode draws the QRCoder module matrix into a Texture2D.
using UnityEngine;
using System.Collections;
using QRCoder;

public class QRCodeEncodeController : MonoBehaviour
{
    public delegate void QREncodeFinished(Texture2D tex);
    public event QREncodeFinished e_QREncodeFinished;

    public int e_PixelsPerModule = 4;

    public void Encode(string valueStr)
    {
        QRCodeData data;
        using (QRCodeGenerator generator = new QRCodeGenerator())
        {
            data = generator.CreateQrCode(valueStr, QRCodeGenerator.ECCLevel.M);
        }
        int modules = data.ModuleMatrix.Count;
        int size = modules * e_PixelsPerModule;
        Texture2D tex = new Texture2D(size, size);
        for (int y = 0; y < size; y++)
        {
            // Texture rows count up from the bottom, matrix rows down from the top.
            BitArray row = data.ModuleMatrix[modules - 1 - y / e_PixelsPerModule];
            for (int x = 0; x < size; x++)
            {
                tex.SetPixel(x, y, row[x / e_PixelsPerModule] ? Color.black : Color.white);
            }
        }
        tex.Apply();
        if (e_QREncodeFinished != null)
        {
            e_QREncodeFinished(tex);
        }
    }
}
