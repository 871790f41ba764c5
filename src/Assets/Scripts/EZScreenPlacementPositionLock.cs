using UnityEngine;

/// <summary>
/// Runs in edit mode as well. The fields are serialized so they can be set in the inspector.
/// </summary>
[ExecuteInEditMode]
public class EZScreenPlacementPositionLock : MonoBehaviour
{
    #region Fields
    [SerializeField]
    protected EZScreenPlacement _target;

    // if the screen pos should be locked
    [SerializeField]
    protected bool _lockIsOn;

    // screen pos to maintain
    [SerializeField]
    protected Vector3 _holdAs = Vector3.forward;
    #endregion
    
    #region Methods

    #region MonoBehaviour
    private void Update()
    {
    }
    #endregion
    
    #endregion
}
