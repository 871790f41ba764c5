// Stands in for EZGUI's UIManager: the scene's UI cameras, the focused text field, and whether a tap is being
// handled by a control (DidAnyPointerHitUI).
using UnityEngine;

public class UIManager : MonoBehaviour
{
    static UIManager s_instance;

    // Taps being handled by controls right now (OnInput raises it while delegates run).
    internal static int pointersOnUI;

    public EZCameraSettings[] uiCameras = new EZCameraSettings[0];

    IKeyFocusable m_focusObject;

    public static UIManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
            }
            return s_instance;
        }
    }

    public static bool Exists()
    {
        return instance != null;
    }

    // Setting it takes the focus from the old object (LostFocus) and gives it to the new one (GotFocus).
    public IKeyFocusable FocusObject
    {
        get { return m_focusObject; }
        set
        {
            if (ReferenceEquals(m_focusObject, value))
            {
                return;
            }
            IKeyFocusable old = m_focusObject;
            m_focusObject = value;
            if (old != null)
            {
                old.LostFocus();
            }
            if (value != null)
            {
                value.GotFocus();
            }
        }
    }

    // Clears the focus if obj holds it, without calling its LostFocus (it is the one losing it).
    internal void ReleaseFocus(IKeyFocusable obj)
    {
        if (ReferenceEquals(m_focusObject, obj))
        {
            m_focusObject = null;
        }
    }

    void Awake()
    {
        s_instance = this;
        if (uiCameras == null || uiCameras.Length == 0)
        {
            EZCameraSettings settings = new EZCameraSettings();
            settings.camera = Camera.main;
            uiCameras = new EZCameraSettings[] { settings };
        }
    }

    public bool DidAnyPointerHitUI()
    {
        return pointersOnUI > 0;
    }

    public void RemoveCamera(int index)
    {
        if (uiCameras == null || index < 0 || index >= uiCameras.Length)
        {
            return;
        }
        EZCameraSettings[] cameras = new EZCameraSettings[uiCameras.Length - 1];
        for (int i = 0, j = 0; i < uiCameras.Length; ++i)
        {
            if (i != index)
            {
                cameras[j++] = uiCameras[i];
            }
        }
        uiCameras = cameras;
    }
}
