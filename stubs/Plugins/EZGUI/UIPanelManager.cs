// Stands in for EZGUI's UIPanelManager: the component on "PanelManager" whose child objects are the panels.
// BringIn(name) dismisses the current panel and brings in the child panel of that GameObject name.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
    public enum MENU_DIRECTION
    {
        NONE
    }

    static UIPanelManager s_instance;

    UIPanelBase m_currentPanel;

    public static UIPanelManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(UIPanelManager)) as UIPanelManager;
            }
            return s_instance;
        }
    }

    public UIPanelBase CurrentPanel
    {
        get { return m_currentPanel; }
    }

    void Awake()
    {
        s_instance = this;
    }

    // A panel left active by the scene counts as the current one until another is brought in.
    void Start()
    {
        if (m_currentPanel != null)
        {
            return;
        }
        foreach (Transform child in transform)
        {
            UIPanelBase panel = child.GetComponent<UIPanelBase>();
            if (panel != null && child.gameObject.activeSelf)
            {
                m_currentPanel = panel;
                return;
            }
        }
    }

    public void BringIn(string panelName)
    {
        UIPanelBase panel = FindPanel(panelName);
        if (panel == null)
        {
            Debug.LogWarning("UIPanelManager: no panel named " + panelName);
            return;
        }
        UIPanelBase old = m_currentPanel;
        if (old != null && old != panel)
        {
            old.Dismiss();
        }
        m_currentPanel = panel;
        panel.gameObject.SetActive(true);
        panel.BringIn();
    }

    public void BringIn(string panelName, MENU_DIRECTION dir)
    {
        BringIn(panelName);
    }

    public void Dismiss()
    {
        UIPanelBase old = m_currentPanel;
        m_currentPanel = null;
        if (old != null)
        {
            old.Dismiss();
        }
    }

    public void Dismiss(MENU_DIRECTION dir)
    {
        Dismiss();
    }

    // Makes go (a panel) one of the manager's children.
    public void AddChild(GameObject go)
    {
        if (go.transform.parent != transform)
        {
            go.transform.parent = transform;
        }
    }

    // Called by a panel dismissed on its own, so CurrentPanel follows.
    internal void PanelDismissed(UIPanelBase panel)
    {
        if (m_currentPanel == panel)
        {
            m_currentPanel = null;
        }
    }

    // The panel on the child of that name, else on one of that child's own children.
    UIPanelBase FindPanel(string panelName)
    {
        foreach (Transform child in transform)
        {
            if (child.name != panelName)
            {
                continue;
            }
            UIPanelBase panel = child.GetComponent<UIPanelBase>();
            if (panel == null)
            {
                UIPanelBase[] inner = child.GetComponentsInChildren<UIPanelBase>(true);
                panel = inner.Length > 0 ? inner[0] : null;
            }
            if (panel != null)
            {
                return panel;
            }
        }
        return null;
    }
}
