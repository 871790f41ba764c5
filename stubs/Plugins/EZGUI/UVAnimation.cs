// Stands in for EZGUI's UVAnimation: a named animation of a sprite (its frames are art, absent here).
[System.Serializable]
public class UVAnimation
{
    public string name;
}
