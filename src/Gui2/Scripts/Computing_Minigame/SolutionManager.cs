using UnityEngine;
using System.Collections.Generic;
using System;

public class SolutionManager
{
	public const string SOLUTION_LOAD_COMPLETE = "SolutionManager:SOLUTION_LOAD_COMPLETE";
	
	private XMLNode _solutionXml;
	
	public void loadSolutions( string url ) {
		_solutionXml = null;

		TextAsset _xmlResource = Resources.Load( url, typeof(TextAsset) ) as TextAsset;
		if( _xmlResource ) {
			XMLReader reader = new XMLReader();
			_solutionXml = reader.read( _xmlResource.text);
		}
	}
	
	public XMLNode getSolution( int width, int height ) {
		XMLNode tmpNode = null;
		XPath path = new XPath();
		XMLNodeList grids = path.parse( _solutionXml, "Grid" );
		foreach( XMLNode entryNode in grids ) {
			int tmpWidth = -1;
			int tmpHeight = -1;

			foreach( KeyValuePair<string, string> entry in entryNode.attributes ) {
				switch( entry.Key ) {
				
				case "w" : 
					tmpWidth = Convert.ToInt32( entry.Value );
					break;
				case "h" : 
					tmpHeight = Convert.ToInt32( entry.Value );
					break;
				}
			}
			
			if( tmpHeight == height && tmpWidth == width ) {
				tmpNode = entryNode;
				break;
			}
		}
		
		if( tmpNode == null ) {
			Debug.LogError( "Error: No solutions found for grid size: " + width + "x" + height );
		}

		XMLNodeList solutions = tmpNode.children;

		int rand = UnityEngine.Random.Range( 0, solutions.Count );

		return solutions[ rand ];
	}

	
	public void dispose() {
		_solutionXml = null;
	}
}
