/*
 * Contract for objects publishing the OnAttributeApplication event to AttributeEventHandler
 * subscribers.
 */
namespace BrinoVia.Game.AFAttributes
{
	public interface IAFAttributeEventSender
	{
		event AttributeEventHandler OnAttributeApplication;
	}
}
