using UnityEngine;

public class Wheel : MonoBehaviour
{
  private Transform _storedTransform;
  private Renderer _storedRenderer;
  

  /// <summary>
	///   <para>Caching gameobject for faster gameplay.  Caches Transform and Renderer</para>
	/// </summary>
	private void Awake()
	{
    _storedTransform = transform;
    // An object without a renderer is allowed; Hide then does nothing.
    _storedRenderer = renderer;
	}

  /// <summary>
  ///   <para> Hides the specified hide      .</para>
  /// </summary>
  public void Hide( bool hide )
  {
    if( _storedRenderer != null ) 
    {
      _storedRenderer.enabled = !hide;
    }
  }

  ///<value>Stored transform</value>
  public new Transform transform
  {
    get
    {
      if( _storedTransform == null )
        return base.transform;
      else
        return _storedTransform;
    }
  }
  
}
