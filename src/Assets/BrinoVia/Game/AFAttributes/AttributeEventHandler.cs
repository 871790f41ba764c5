/*
 * Signature for handlers told whether an attribute was applied to a target.
 */
namespace BrinoVia.Game.AFAttributes
{
	public delegate void AttributeEventHandler( IAFAttributeEventSender sender, bool applied, IAFAttribute attribute, IAFAttributable target );
}
