/*
 * Base component for attributes that can be applied to an IAFAttributable target; each check and
 * apply method here returns false until a subclass overrides it.
 */
using UnityEngine;
using BrinoVia.Game.AFAttributes;

public class AFAttribute : MonoBehaviour, System.IDisposable, IAFAttribute, IAFAttributeEventSender
{
	//Used on Start as a workaround for awake/init conflicts
	protected bool _bInitialized;
	
	//Pretty self-explanatory, right?
	public event AttributeEventHandler OnAttributeApplication;
	
	protected virtual void Start()
	{
		// Start calls Init only once, and skips it if _bInitialized is already set.
		if(!_bInitialized)
		{
			Init();
			_bInitialized = true;
		}
	}
	
	protected virtual void Init ()
	{
		OnAttributeApplication = null;
	}
	
	
	
	public virtual bool Applicable( IAFAttributable target = null )
	{
		return false;
	}
	
	public virtual bool PreviewApplication( IAFAttributable target = null )
	{
		return false;
	}
	
	public virtual bool Apply( IAFAttributable target = null )
	{
		return false;
	}
	
	
	public virtual void Dispose()
	{
		OnAttributeApplication = null;
	}
}
