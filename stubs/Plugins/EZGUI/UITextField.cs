// Stands in for EZGUI's UITextField: a text entry. The host types into it with Type(text): focus, new text, commit.
// Its members the game's UITextFieldEMail overrides are virtual; those it reads are protected.
using System.Collections.Generic;
using UnityEngine;

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
    public delegate void FocusDelegate(UITextField field);

    // Commits when the field loses focus (the commit itself happens in Type here).
    public bool commitOnLostFocus;
    public bool multiline;

    // The blinking caret, if any, with its size and offset.
    public AutoSpriteBase caret;
    public Vector2 caretSize;
    public Vector3 caretOffset;

    // Edges of the space for the text, in local units; left unset, the field's width (no limit without one).
    public Vector2 marginTopLeft;
    public Vector2 marginBottomRight;

    protected Vector3 origTextPos;
    protected Rect3D clientClippingRect;
    protected int insert;
    [System.NonSerialized]
    protected EZTransitionList[] transitions = new EZTransitionList[]
    {
        new EZTransitionList(new EZTransition[] { new EZTransition(EZTransitionType.BRING_IN) }),
        new EZTransitionList(new EZTransition[] { new EZTransition(EZTransitionType.DISMISS) }),
        new EZTransitionList(new EZTransition[] { new EZTransition(EZTransitionType.CLIPPING_UPDATE) })
    };

    List<FocusDelegate> m_focusDelegates;
    List<EZKeyboardCommitDelegate> m_commitDelegates;

    // Makes the label showing the text when the field has none.
    public override void Start()
    {
        base.Start();
        if (spriteText == null)
        {
            spriteText = GetComponentInChildren<SpriteText>();
        }
        if (spriteText == null)
        {
            GameObject label = new GameObject(name + " Text");
            label.transform.parent = transform;
            label.transform.localPosition = Vector3.zero;
            spriteText = label.AddComponent<SpriteText>();
        }
        if (marginBottomRight.x <= marginTopLeft.x)
        {
            marginTopLeft = Vector2.zero;
            marginBottomRight = new Vector2(width > 0f ? width : float.MaxValue, 0f);
        }
        origTextPos = spriteText.transform.localPosition;
        spriteText.Text = text;
        insert = Text.Length;
    }

    // Setting the text calls the value-changed delegates.
    public override string Text
    {
        get { return base.Text; }
        set
        {
            base.Text = value;
            insert = base.Text.Length;
            PositionCaret(true);
            CallValueChangedDelegates();
        }
    }

    // The host's typing: focuses the field, sets its text, then commits (commit delegates, methodToInvoke,
    // and the focus goes, which calls LostFocus).
    public void Type(string newText)
    {
        if (!controlIsEnabled || IsHidden())
        {
            return;
        }
        if (!Started)
        {
            Start();
        }
        UIManager.pointersOnUI++;
        try
        {
            if (UIManager.Exists())
            {
                UIManager.instance.FocusObject = this;
            }
            else
            {
                GotFocus();
            }
            Text = newText;
            Commit();
        }
        finally
        {
            UIManager.pointersOnUI--;
        }
    }

    // A tap focuses the field.
    public override void OnInput(POINTER_INFO ptr)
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
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && UIManager.Exists())
            {
                UIManager.instance.FocusObject = this;
            }
            CallInputDelegates(ref ptr);
        }
        finally
        {
            UIManager.pointersOnUI--;
        }
    }

    public virtual bool GotFocus()
    {
        if (m_focusDelegates != null)
        {
            foreach (FocusDelegate del in m_focusDelegates.ToArray())
            {
                if (del != null)
                {
                    del(this);
                }
            }
        }
        return true;
    }

    // The focus leaves the field (without calling LostFocus again).
    public virtual void LostFocus()
    {
        if (UIManager.Exists())
        {
            UIManager.instance.ReleaseFocus(this);
        }
    }

    public void AddFocusDelegate(FocusDelegate del)
    {
        if (m_focusDelegates == null)
        {
            m_focusDelegates = new List<FocusDelegate>();
        }
        m_focusDelegates.Add(del);
    }

    public void AddCommitDelegate(EZKeyboardCommitDelegate del)
    {
        if (m_commitDelegates == null)
        {
            m_commitDelegates = new List<EZKeyboardCommitDelegate>();
        }
        m_commitDelegates.Add(del);
    }

    protected virtual void PositionCaret(bool recur)
    {
        if (spriteText == null)
        {
            return;
        }
        if (caret == null)
        {
            PositionText();
            return;
        }
        caret.transform.localPosition = transform.InverseTransformPoint(spriteText.GetInsertionPointPos(spriteText.PlainIndexToDisplayIndex(insert)));
        caret.ClippingRect = clientClippingRect;
    }

    // Puts the label back at its place in the field.
    protected void PositionText()
    {
        if (spriteText != null && Started)
        {
            spriteText.transform.localPosition = origTextPos;
        }
    }

    void Commit()
    {
        if (m_commitDelegates != null)
        {
            foreach (EZKeyboardCommitDelegate del in m_commitDelegates.ToArray())
            {
                if (del != null)
                {
                    del(this);
                }
            }
        }
        InvokeMethod();
        if (UIManager.Exists() && ReferenceEquals(UIManager.instance.FocusObject, this))
        {
            UIManager.instance.FocusObject = null;
        }
        else
        {
            LostFocus();
        }
    }
}
