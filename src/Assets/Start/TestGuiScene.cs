using UnityEngine;

// The scene "TestGui": the web-service test screen, whose OnGUI buttons call the family service through the SOAP
// client, each call alone and async.
public static class TestGuiScene
{
	public static void Build()
	{
		// first, as the screen blanks the SOAP client's address when it starts and the web service's start sets it
		SceneKit.Make( "TestGui", null, typeof( TestGuiScript ) );
		SceneKit.Make( "SoapPackage", null, typeof( SoapObject ) );
		SceneKit.Make( "BraveBexWebService", null, typeof( BraveBexWebService ) );
	}
}
