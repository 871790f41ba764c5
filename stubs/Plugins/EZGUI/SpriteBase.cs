// Stands in for EZGUI's SpriteBase: a sprite (everything the scripts use is on SpriteRoot).
public abstract class SpriteBase : SpriteRoot
{
}
