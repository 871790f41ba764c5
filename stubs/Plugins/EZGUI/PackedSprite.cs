// Stands in for EZGUI's PackedSprite: an animated sprite (see AutoSpriteBase and SpriteRoot).
public class PackedSprite : AutoSpriteBase
{
}
