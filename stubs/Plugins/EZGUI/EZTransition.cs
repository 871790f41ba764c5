// Stands in for EZGUI's EZTransition: transitions here end at once, so Start and StopSafe have nothing to run.
public enum EZTransitionType
{
    BRING_IN,
    DISMISS,
    CLIPPING_UPDATE
}

public class EZTransition
{
    public EZTransitionType type;

    public EZTransition(EZTransitionType type)
    {
        this.type = type;
    }

    public void Start()
    {
    }

    public void StopSafe()
    {
    }
}
