/*
 * Driving failure panel whose play-again and quit taps are handled entirely by DrivingBasePanel.
 */
using UnityEngine;

public class DrivingFailurePanel : DrivingBasePanel 
{

	public override void Init()
	{		
		base.Init();
	}
	
	public override void OnBringIn()
	{
		base.OnBringIn();		
	}
	
	public override void OnDismiss()
	{
		base.OnDismiss();		
	}

}
