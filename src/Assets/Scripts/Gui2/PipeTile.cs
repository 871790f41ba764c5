/*
 * A toggle-button tile in the pipe grid. It records its cell and pipe type, turns a quarter turn
 * clockwise on each tap, and reports which sides it opens at its current rotation. Toggle state 1
 * marks a tile as part of the lit path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PipeTile : AFUIStateToggleBtn, IDisposable {
	
	private int _x;
	private int _y;
	private string _type;

	private SoundFXManager soundFXManager;
	
	public void init( int x, int y, string type ) {
		_x = x;
		_y = y;
		_type = type;

		// The sound manager is found once, by the object name SoundFXManager, and reused on later
		// init calls.
		if (soundFXManager == null) {
			soundFXManager = GameObject.Find("SoundFXManager").GetComponent<SoundFXManager>();
		}
		
		// Floors a random fraction times 3 and adds 1, which gives a starting rotation of 90, 180
		// or 270 degrees.
		transform.eulerAngles = new Vector3( 0.0f, 0.0f, ( Mathf.Floor( UnityEngine.Random.value * 3 ) + 1 ) * 90.0f );

		AddInputDelegate( new EZInputDelegate( onClick ) );
	}
	
	public void onClick( ref POINTER_INFO ptr ) {
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ) {
			soundFXManager.PlaySound( SoundType.CIRCUIT_ROTATE );
			// Turning by -90 about z moves eulerAngles.z from 90 to 0, and on the next tap from 0
			// to 270.
			transform.Rotate( new Vector3( 0.0f, 0.0f, -90.0f ) );
		}
	}
	
	public void activate() {
		SetToggleState( 1 );
	}
	
	public void deactivate() {
		SetToggleState( 0 );
	}
	
	public List< string > getConnectedSides() {
		// The angle is rounded so that small drift after rotations still lands on 0, 90, 180 or
		// 270. A straight pipe at 90 or 270 opens N and S, and at any other angle E and W. An
		// elbow's open pair changes with each quarter turn, and an unknown type or angle opens
		// nothing.
		int angle = Mathf.RoundToInt( transform.eulerAngles.z );
		if( _type == PipeTypes.I ) {
			if( angle % 180 == 90 ) {
				return new List< string >( new string[]{ PipeSides.N, PipeSides.S } );
			} else {
				return new List< string >( new string[]{ PipeSides.E, PipeSides.W } );
			}
		} else if( _type == PipeTypes.L ) {
			if( angle % 360 == 0 ) {
				return new List< string >( new string[]{ PipeSides.S, PipeSides.W } );
			} else if( angle % 360 == 270 ) {
				return new List< string >( new string[]{ PipeSides.W, PipeSides.N } );
			} else if( angle % 360 == 180 ) {
				return new List< string >( new string[]{ PipeSides.N, PipeSides.E } );
			} else if( angle % 360 == 90 ) {
				return new List< string >( new string[]{ PipeSides.E, PipeSides.S } );
			}
		}
		return new List< string >();
	}


	public virtual void Dispose()
	{
		RemoveInputDelegate( new EZInputDelegate( onClick ) );
	}
	
	public override string ToString() {
		return "[" + _x + "," + _y + "]";
	}
	
	public int x {
		get { return _x; }
	}
	
	public int y {
		get { return _y; }
	}
	
	public string type {
		get { return _type; }
	}
	
	public bool Active {
		get { return ( StateNum == 1 ); }
	}
}
