/*
 * Contract for attributes that check and apply themselves; the target is optional.
 */
namespace BrinoVia.Game.AFAttributes
{
	public interface IAFAttribute
	{
		bool Applicable( IAFAttributable target = null );

		bool Apply( IAFAttributable target = null );
	}
}
