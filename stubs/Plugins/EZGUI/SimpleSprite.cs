// Stands in for EZGUI's SimpleSprite: a one-image sprite; keeps the texture region the scripts set.
using UnityEngine;

public class SimpleSprite : SpriteBase
{
    Vector2 m_lowerLeftPixel;
    Vector2 m_pixelDimensions;

    public void SetLowerLeftPixel(Vector2 lowerLeft)
    {
        m_lowerLeftPixel = lowerLeft;
    }

    public void SetPixelDimensions(int x, int y)
    {
        m_pixelDimensions = new Vector2(x, y);
    }
}
