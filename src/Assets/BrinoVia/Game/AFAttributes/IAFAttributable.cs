/*
 * Contract for attribute targets, each exposing an AttributableControl of that type.
 */
namespace BrinoVia.Game.AFAttributes
{
	public interface IAFAttributable
	{
		IAFAttributable AttributableControl { get; }
	}
}
