// Stands in for the camera scripts' RotationConstraint (Penelope-style): only what the game's scripts call.
using UnityEngine;

/// <summary>
/// The allowed rotation range (degrees) about one axis. The game reads Min/Max and clamps its own
/// camera-pivot yaw (CharacterControls.CameraRotate); this stand-in only carries the values.
/// </summary>
public class RotationConstraint : MonoBehaviour
{
    public enum ConstraintAxis
    {
        Y = 1
    }

    public ConstraintAxis Axis;
    public float Min;
    public float Max;
}
