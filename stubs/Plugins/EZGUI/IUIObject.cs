// Stands in for EZGUI's IUIObject: the interface of every control, with the delegates controls call.
using UnityEngine;

// Called with each input event a control receives (TAP for a tap).
public delegate void EZInputDelegate(ref POINTER_INFO ptr);

// Called when a control's value changes (a tap on a button, a new toggle state, a text edit...).
public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
    string name { get; }

    Transform transform { get; }

    void Hide(bool tf);

    // The entry of every input: the host calls it with evt TAP and targetObj the control for a tap.
    void OnInput(POINTER_INFO ptr);
}
