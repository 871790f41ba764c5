// Stands in for EZGUI's UIPanelBase: a panel of controls. Transitions end at once: BringIn activates the panel and
// Dismiss deactivates it, each then running the temporary transition delegates. Start, BringIn and Dismiss are
// virtual (PopupPanel and the game's panels override them).
using System.Collections.Generic;
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
    public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

    bool m_controlIsEnabled = true;
    List<TransitionCompleteDelegate> m_tempTransitionDelegates;

    // A flag the game's panels check before acting on their buttons.
    public bool controlIsEnabled
    {
        get { return m_controlIsEnabled; }
        set { m_controlIsEnabled = value; }
    }

    public virtual void Start()
    {
    }

    public virtual void BringIn()
    {
        gameObject.SetActive(true);
        EndTransition(EZTransitionType.BRING_IN);
    }

    public virtual void Dismiss()
    {
        gameObject.SetActive(false);
        if (UIPanelManager.instance != null)
        {
            UIPanelManager.instance.PanelDismissed(this);
        }
        EndTransition(EZTransitionType.DISMISS);
    }

    // Adds a delegate called once, when the next transition ends.
    public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
    {
        if (m_tempTransitionDelegates == null)
        {
            m_tempTransitionDelegates = new List<TransitionCompleteDelegate>();
        }
        m_tempTransitionDelegates.Add(del);
    }

    void EndTransition(EZTransitionType type)
    {
        if (m_tempTransitionDelegates == null || m_tempTransitionDelegates.Count == 0)
        {
            return;
        }
        TransitionCompleteDelegate[] delegates = m_tempTransitionDelegates.ToArray();
        m_tempTransitionDelegates.Clear();
        EZTransition transition = new EZTransition(type);
        foreach (TransitionCompleteDelegate del in delegates)
        {
            if (del != null)
            {
                del(this, transition);
            }
        }
    }
}
