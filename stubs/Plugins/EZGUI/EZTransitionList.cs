// Stands in for EZGUI's EZTransitionList: the transitions of one kind on a control.
public class EZTransitionList
{
    public EZTransition[] list;

    public EZTransitionList(EZTransition[] list)
    {
        this.list = list;
    }
}
