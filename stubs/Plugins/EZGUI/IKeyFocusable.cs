// Stands in for EZGUI's IKeyFocusable: what UIManager.FocusObject holds (a UITextField).

// Called when a text field commits its text.
public delegate void EZKeyboardCommitDelegate(IKeyFocusable control);

public interface IKeyFocusable
{
    bool GotFocus();

    void LostFocus();
}
