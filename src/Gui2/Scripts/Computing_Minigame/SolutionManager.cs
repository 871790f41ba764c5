/*
 * Loads the pipe solution XML and picks a random solution for a given grid size. loadSolutions
 * must run first, and it clears any earlier XML before loading, so a missing resource leaves the
 * XML null. getSolution finds the Grid node whose w and h attributes match, then returns one of
 * its child nodes at random.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SolutionManager
{
	public const string SOLUTION_LOAD_COMPLETE = "SolutionManager:SOLUTION_LOAD_COMPLETE";
	
	private XMLNode _solutionXml;
	
	public void loadSolutions( string url ) {
		_solutionXml = null;

		TextAsset xmlAsset = Resources.Load( url, typeof(TextAsset) ) as TextAsset;
		if( xmlAsset ) {
			XMLReader reader = new XMLReader();
			_solutionXml = reader.read( xmlAsset.text);
		}
	}
	
	public XMLNode getSolution( int width, int height ) {
		XMLNode grid = null;
		XPath path = new XPath();
		XMLNodeList grids = path.parse( _solutionXml, "Grid" );
		foreach( XMLNode entryNode in grids ) {
			int gridWidth = -1;
			int gridHeight = -1;

			// Attributes other than w and h are ignored. A grid missing either one keeps -1 for it
			// and never matches.
			foreach( KeyValuePair<string, string> entry in entryNode.attributes ) {
				switch( entry.Key ) {
				
				case "w" : 
					gridWidth = Convert.ToInt32( entry.Value );
					break;
				case "h" : 
					gridHeight = Convert.ToInt32( entry.Value );
					break;
				}
			}
			
			if( gridHeight == height && gridWidth == width ) {
				grid = entryNode;
				break;
			}
		}
		
		if( grid == null ) {
			Debug.LogError( "Error: No solutions found for grid size: " + width + "x" + height );
		}

		XMLNodeList solutions = grid.children;

		// With int bounds Random.Range excludes the upper bound, so with 3 solutions it returns
		// index 0, 1 or 2.
		return solutions[ UnityEngine.Random.Range( 0, solutions.Count ) ];
	}

	
	public void dispose() {
		_solutionXml = null;
	}
}
