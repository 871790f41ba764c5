/*
 * Pairs a disaster type with a minimum and maximum percent chance; toString reports only the
 * minimum and the type's name.
 */
using UnityEngine;

public class DisasterEffect {
	
	public DisasterType disasterType;	
	public int percentChanceMin;
	public int percentChanceMax;
	
	public DisasterEffect( DisasterType disasterType, int percentChanceMin, int percentChanceMax)
	{
		this.disasterType = disasterType;
		this.percentChanceMin = percentChanceMin;
		this.percentChanceMax = percentChanceMax;
	}
	
	public string toString()
	{
		return "DisasterEffect percentChanceMin: " + percentChanceMin + " " + disasterType.name;
	}
}
