namespace BrinoVia.Game.AFAttributes
{
	public interface IAFAttributable
	{
		IAFAttributable AttributableControl { get; }

		bool WillAcceptAttribute( IAFAttribute attribute );

		bool AcceptAttribute( IAFAttribute attribute );
	}
}
