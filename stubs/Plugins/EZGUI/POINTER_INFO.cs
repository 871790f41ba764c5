// Stands in for EZGUI's POINTER_INFO: the input event a control receives.
public struct POINTER_INFO
{
    public enum INPUT_EVENT
    {
        RELEASE = 1,
        TAP = 2
    }

    public INPUT_EVENT evt;

    public IUIObject targetObj;
}
