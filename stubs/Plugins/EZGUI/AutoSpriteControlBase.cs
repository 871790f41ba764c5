// Stands in for EZGUI's AutoSpriteControlBase: what every sprite control shares — enabled state, text, and the
// answer to a tap: input delegates, then value-changed delegates, then scriptWithMethodToInvoke.methodToInvoke.
using System.Collections.Generic;
using UnityEngine;

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
    // The script and method called (after delay seconds) when the control is tapped.
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public float delay;

    // The label showing the control's text, if it has one.
    public SpriteText spriteText;

    [SerializeField]
    protected string text = "";

    bool m_controlIsEnabled = true;
    List<EZInputDelegate> m_inputDelegates;
    List<EZValueChangedDelegate> m_changeDelegates;

    public bool controlIsEnabled
    {
        get { return m_controlIsEnabled; }
        set { m_controlIsEnabled = value; }
    }

    public virtual string Text
    {
        get { return text ?? ""; }
        set
        {
            text = value ?? "";
            if (spriteText != null)
            {
                spriteText.Text = text;
            }
        }
    }

    public override void Hide(bool tf)
    {
        base.Hide(tf);
        if (spriteText != null)
        {
            spriteText.Hide(tf);
        }
    }

    // A tap (evt TAP) reaches the input delegates, then the value-changed delegates, then methodToInvoke.
    // Disabled or hidden controls ignore input.
    public virtual void OnInput(POINTER_INFO ptr)
    {
        if (!controlIsEnabled || IsHidden())
        {
            return;
        }
        if (ptr.targetObj == null)
        {
            ptr.targetObj = this;
        }
        UIManager.pointersOnUI++;
        try
        {
            CallInputDelegates(ref ptr);
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            {
                CallValueChangedDelegates();
                InvokeMethod();
            }
        }
        finally
        {
            UIManager.pointersOnUI--;
        }
    }

    public void AddInputDelegate(EZInputDelegate del)
    {
        if (del == null)
        {
            return;
        }
        if (m_inputDelegates == null)
        {
            m_inputDelegates = new List<EZInputDelegate>();
        }
        m_inputDelegates.Add(del);
    }

    public void RemoveInputDelegate(EZInputDelegate del)
    {
        if (m_inputDelegates != null)
        {
            m_inputDelegates.Remove(del);
        }
    }

    public void SetInputDelegate(EZInputDelegate del)
    {
        if (m_inputDelegates != null)
        {
            m_inputDelegates.Clear();
        }
        AddInputDelegate(del);
    }

    public void AddValueChangedDelegate(EZValueChangedDelegate del)
    {
        if (del == null)
        {
            return;
        }
        if (m_changeDelegates == null)
        {
            m_changeDelegates = new List<EZValueChangedDelegate>();
        }
        m_changeDelegates.Add(del);
    }

    public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
    {
        if (m_changeDelegates != null)
        {
            m_changeDelegates.Remove(del);
        }
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del)
    {
        if (m_changeDelegates != null)
        {
            m_changeDelegates.Clear();
        }
        AddValueChangedDelegate(del);
    }

    protected void CallInputDelegates(ref POINTER_INFO ptr)
    {
        if (m_inputDelegates == null)
        {
            return;
        }
        foreach (EZInputDelegate del in m_inputDelegates.ToArray())
        {
            if (del != null)
            {
                del(ref ptr);
            }
        }
    }

    protected void CallValueChangedDelegates()
    {
        if (m_changeDelegates == null)
        {
            return;
        }
        foreach (EZValueChangedDelegate del in m_changeDelegates.ToArray())
        {
            if (del != null)
            {
                del(this);
            }
        }
    }

    protected void InvokeMethod()
    {
        if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
        {
            scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
        }
    }
}
