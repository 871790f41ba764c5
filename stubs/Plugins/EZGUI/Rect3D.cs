// Stands in for EZGUI's Rect3D: a clipping rectangle, only passed around by the scripts.
public struct Rect3D
{
}
