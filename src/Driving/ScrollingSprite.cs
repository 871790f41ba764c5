using UnityEngine;

public class ScrollingSprite : MonoBehaviour, System.IDisposable
{
  protected PackedSprite _sprite;
	protected Transform	_thisTransform;

	
  public PackedSprite Sprite
  {
    get { return _sprite; }
  }
  public Transform TheTransform
  {
    get { return _thisTransform; }
  }

  /// <summary>
	///   <para>Caching gameobject for faster gameplay.  Caches PackedSprite and Transform</para>
	/// </summary>
	protected virtual void Awake()
	{
    _thisTransform = transform;
    // A sprite that is already assigned is kept; the component lookup only runs when none is set.
    if( _sprite == null )
      _sprite = gameObject.GetComponent<PackedSprite>();
	}

  /// <summary>
  ///   <para>Disposes this instance.</para>
  /// </summary>
  public virtual void Dispose()
  {
    
  }
  
  /// <summary>
  ///   <para>Standard Unity3d Destroy ().</para>
  /// </summary>
  protected virtual void OnDestroy()
  {
		// Remove Cached references to prevent memory leaks
		_thisTransform = null;
    _sprite = null;
  }

}
