/*
 * Resizes the target sprite to the screen width and/or height, leaving each unflagged axis at its
 * own size.
 */
using UnityEngine;

[AddComponentMenu("MelreTor/EZSizeConstraint")]
public class EZSizeConstraint : EZSpriteCameraAssist
{
    #region Fields

    [SerializeField]
    protected bool _horizontalScreen;

    [SerializeField]
    protected bool _verticalScreen;

    #endregion

    #region Methods

    #region MonoBehaviour

    /// <summary>
    /// Runs the target's Start first if it has not run yet, so its size is set up before Constrain
    /// reads it.
    /// </summary>
    protected void Start()
    {
        if (!_target.Started)
        {
            _target.Start();
        }

        Constrain();
    }

    #endregion

    /// <summary>
    /// E.g. a 200x50 sprite with only _horizontalScreen set, on a 1024x768 screen, becomes 1024x50.
    /// </summary>
    protected void Constrain()
    {
        if (_target == null)
        {
            return;
        }

        Vector2 size = _target.PixelSize;

        if (_horizontalScreen)
        {
            size.x = Screen.width;
        }

        if (_verticalScreen)
        {
            size.y = Screen.height;
        }

        _target.PixelSize = size;
    }

    #endregion
}
