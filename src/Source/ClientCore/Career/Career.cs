/*
 * Holds one career read from XML: its id, name, description and an ordered list of positions, one
 * per child position node, indexed by level from 1.
 */
using System;
using System.Collections;
using UnityEngine;

public class Career
{

	public int id = -1;
	public string name;
	public string description;
	public ArrayList positions = new ArrayList();
	
	public Career()
	{
		
	}

	public Position GetPosition(int level)
	{
		// Levels are 1-based, so level 1 returns positions[0]; level 0 or above NumLevels makes
		// ArrayList throw.
		return positions[level-1] as Position;
	}
	
	public int NumLevels
	{
		get
		{
			return positions.Count;
		}
	}
	
	public void InitFromXML(XMLNode xml)
	{
		XPath path = new XPath();
		XMLNodeList nodes = path.parse(xml, "position");
		name = xml.attributes["name"];
        id = Convert.ToInt32(xml.attributes["id"]);
		description = path.parse(xml, "description")[0].innerText;
		// Turns literal backslash-n pairs into newlines.
		description = description.Replace("\\n", "\n");

        foreach (XMLNode node in nodes)
        {
			Position position = new Position();
			position.InitFromXML (node);
			positions.Add(position);
        }
	}

	
}
