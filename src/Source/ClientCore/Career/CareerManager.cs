/*
 * Looks up careers by id from the Resources file xml/careers, which is parsed into a dictionary on
 * the first lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CareerManager
{
	private const string CAREERS_XML = "xml/careers";

	private static Dictionary<int, Career> _careers;

	public static Career GetCareerById(int id)
	{
		if(_careers == null)
		{
			LoadCareers();
		}
		if(_careers.ContainsKey(id))
		{
			return _careers[id];
		}
		return null;
	}

	// <career name id><description/><position .../>...</career> for each career
	private static void LoadCareers()
	{
		// The dictionary is made before the file is read, so a missing file leaves it empty rather
		// than null. The load is then not retried, and every lookup returns null.
		_careers = new Dictionary<int, Career>();
		TextAsset careersText = Resources.Load(CAREERS_XML, typeof(TextAsset)) as TextAsset;
		if(careersText == null)
		{
			Debug.LogError("Could not load the careers from " + CAREERS_XML);
			return;
		}

		XMLNode rootNode = new XMLReader().read(careersText.text);
		XPath path = new XPath();
		foreach(XMLNode node in path.parse(rootNode, "career"))
		{
			Career career = new Career();
			career.InitFromXML(node);
			// A later career with the same id replaces the earlier one.
			_careers[career.id] = career;
		}
	}
}
