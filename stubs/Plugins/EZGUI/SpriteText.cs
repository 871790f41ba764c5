// Stands in for EZGUI's SpriteText: a text label. There is no mesh: the text, colour and hidden state are what it
// holds, and widths are plain (characters × characterSize). Not sealed: the game derives QuestCount and ItemCount.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    // Set directly by some scripts (AppraisalGameController); Text reads and writes it.
    public string text = "";
    public float characterSize = 1f;
    public Color color = Color.white;

    Rect3D m_clippingRect;
    bool m_hidden;

    public string Text
    {
        get { return text ?? ""; }
        set
        {
            text = value ?? "";
            UpdateMesh();
        }
    }

    public Color Color
    {
        get { return color; }
        set { color = value; }
    }

    public Rect3D ClippingRect
    {
        get { return m_clippingRect; }
        set { m_clippingRect = value; }
    }

    // Corners of the whole text in local units, before clipping.
    public Vector3 UnclippedTopLeft
    {
        get { return Vector3.zero; }
    }

    public Vector3 UnclippedBottomRight
    {
        get { return new Vector3(GetScreenWidth(Text), -characterSize, 0f); }
    }

    public void Hide(bool tf)
    {
        m_hidden = tf;
    }

    public bool IsHidden()
    {
        return m_hidden;
    }

    // Rebuilds the text's mesh: there is none here.
    public void UpdateMesh()
    {
    }

    public float GetScreenWidth(string str)
    {
        return str == null ? 0f : str.Length * characterSize;
    }

    // World position before the character at the (display) index.
    public Vector3 GetInsertionPointPos(int charIndex)
    {
        return transform.position + Vector3.right * (charIndex * characterSize);
    }

    // No markup here, so plain and display indices agree.
    public int PlainIndexToDisplayIndex(int plainIndex)
    {
        return plainIndex;
    }
}
