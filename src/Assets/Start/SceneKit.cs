using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// What the scene and prefab builders share: making objects with their components and wiring the fields that the
// Unity editor would have set on them.
public static class SceneKit
{
	// A new object under the parent (or at the root), with the given components.
	public static GameObject Make( string name, Transform parent, params Type[] components )
	{
		GameObject go = new GameObject( name );
		// A null parent leaves the object at the scene root.
		go.transform.parent = parent;
		foreach( Type type in components )
			go.AddComponent( type );
		return go;
	}

	// Sets a field as the inspector would, public or [SerializeField], declared on the type or a base.
	public static void Set( Object target, string fieldName, object value )
	{
		// Walks up the base types because a private [SerializeField] field declared on a base
		// class is not found through the derived type. DeclaredOnly keeps each step to one level.
		for( Type type = target.GetType(); type != null; type = type.BaseType )
		{
			FieldInfo field = type.GetField( fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
			if( field != null )
			{
				field.SetValue( target, value );
				return;
			}
		}
		// Fails loudly on a misspelled field name, so a field is never silently left unset.
		throw new MissingFieldException( target.GetType().Name, fieldName );
	}

	// A panel under the panel manager, out of sight until it is brought in.
	public static T Panel<T>( string name, Transform panelManager ) where T : UIPanelBase
	{
		GameObject go = Make( name, panelManager );
		// Deactivated before the component goes on, so Unity holds back the panel's Awake until it
		// is brought in.
		go.SetActive( false );
		return go.AddComponent<T>();
	}

	// A control named as the scripts read it, with its label.
	public static T Control<T>( string name, Transform parent, string text ) where T : AutoSpriteControlBase
	{
		T control = Make( name, parent ).AddComponent<T>();
		control.Text = text;
		return control;
	}

	// Floating text (a "+1000" that rises and fades) with its label.
	public static FloatingTextController FloatingText( string name, Transform parent )
	{
		GameObject go = Make( name, parent );
		Label( "Text", go.transform, "" ); // before the controller, whose Awake looks for it
		return go.AddComponent<FloatingTextController>();
	}

	public static SpriteText Label( string name, Transform parent, string text )
	{
		SpriteText label = Make( name, parent ).AddComponent<SpriteText>();
		label.Text = text;
		return label;
	}
}
