// Stands in for EZGUI's SpriteRoot: the base of sprites and controls; holds the size, colour, camera and
// hidden state the scripts set (there is no mesh).
using System;
using UnityEngine;

public abstract class SpriteRoot : MonoBehaviour
{
    // Size in world units.
    public float width;
    public float height;
    public Vector3 offset;

    Color m_color = Color.white;
    Camera m_renderCamera;
    Rect m_uvs = new Rect(0f, 0f, 1f, 1f);
    Rect3D m_clippingRect;
    bool m_hidden;
    [NonSerialized] bool m_spriteStarted;

    public bool Started
    {
        get { return m_spriteStarted; }
    }

    public virtual void Start()
    {
        m_spriteStarted = true;
    }

    public Color Color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public Camera RenderCamera
    {
        get { return m_renderCamera; }
        set { m_renderCamera = value; }
    }

    // World units a screen pixel covers through the render camera (orthographic), else 1.
    public float WorldUnitsPerScreenPixel
    {
        get
        {
            if (m_renderCamera != null && m_renderCamera.orthographic && Screen.height > 0)
            {
                return m_renderCamera.orthographicSize * 2f / Screen.height;
            }
            return 1f;
        }
    }

    public Vector2 PixelSize
    {
        get { return new Vector2(width / WorldUnitsPerScreenPixel, height / WorldUnitsPerScreenPixel); }
        set
        {
            width = value.x * WorldUnitsPerScreenPixel;
            height = value.y * WorldUnitsPerScreenPixel;
        }
    }

    public Rect3D ClippingRect
    {
        get { return m_clippingRect; }
        set { m_clippingRect = value; }
    }

    public void Setup(float w, float h)
    {
        SetSize(w, h);
    }

    public void SetSize(float w, float h)
    {
        width = w;
        height = h;
    }

    public void SetMaterial(Material mat)
    {
        Renderer r = renderer;
        if (r != null)
        {
            r.material = mat;
        }
    }

    public Rect GetUVs()
    {
        return m_uvs;
    }

    public virtual void Hide(bool tf)
    {
        m_hidden = tf;
    }

    public bool IsHidden()
    {
        return m_hidden;
    }
}
