// Stand-in for the JPGEncoder script: it encodes the texture's pixels through Sdcb.SimdCodecs.Jpeg.
using UnityEngine;
using Sdcb.SimdCodecs.Jpeg;

public class JPGEncoder
{
    public bool isDone = false;

    private Color[] m_Pixels;
    private int m_Width;
    private int m_Height;
    private int m_Quality;
    private byte[] m_Bytes;

    public JPGEncoder(Texture2D texture, float quality)
    {
        m_Pixels = texture.GetPixels();
        m_Width = texture.width;
        m_Height = texture.height;
        m_Quality = Mathf.Clamp(Mathf.RoundToInt(quality), 1, 100);
    }

    public void doEncoding()
    {
        byte[] rgb = new byte[m_Width * m_Height * 3];
        for (int y = 0; y < m_Height; y++)
        {
            // Texture rows count up from the bottom, JPEG rows down from the top.
            int src = (m_Height - 1 - y) * m_Width;
            int dst = y * m_Width * 3;
            for (int x = 0; x < m_Width; x++)
            {
                Color c = m_Pixels[src + x];
                rgb[dst++] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255);
                rgb[dst++] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255);
                rgb[dst++] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
            }
        }
        m_Bytes = JpegEncoder.Encode(rgb, m_Width, m_Height, 3, new JpegEncodeOptions { Quality = m_Quality });
        isDone = true;
    }

    public byte[] GetBytes()
    {
        return m_Bytes;
    }
}
