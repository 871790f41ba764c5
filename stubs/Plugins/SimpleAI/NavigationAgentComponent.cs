// Stands in for the SimpleAI library's NavigationAgentComponent: only what the game's scripts call.
using SimpleAI.Navigation;
using UnityEngine;

/// <summary>
/// Moves its GameObject in a straight line on the XZ plane (keeping its height) at speed units a second.
/// The frame after MoveToPosition it sends OnPathRequestSucceeded(IPathRequestQuery), then moves each Update and
/// sends OnNavigationRequestSucceeded on arrival. CancelActiveRequest stops it where it is. While it moves, a
/// Rigidbody on the object carries the walking velocity (the game turns its characters to face it).
/// </summary>
public class NavigationAgentComponent : MonoBehaviour
{
    public float speed = 3.0f;

    private bool _moving;
    private bool _pathSent;
    private Vector3 _target;

    public bool MoveToPosition(Vector3 target, float replanInterval)
    {
        _target = target;
        _moving = true;
        _pathSent = false;
        return true;
    }

    public void CancelActiveRequest()
    {
        _moving = false;
        SetVelocity(Vector3.zero);
    }

    private void Update()
    {
        if (!_moving)
        {
            return;
        }

        Vector3 position = transform.position;
        Vector3 goal = new Vector3(_target.x, position.y, _target.z);

        if (!_pathSent)
        {
            _pathSent = true;
            SendMessage("OnPathRequestSucceeded", new StraightPathRequest());
            return;
        }

        Vector3 toGoal = goal - position;
        float step = speed * Time.deltaTime;
        if (toGoal.magnitude <= step)
        {
            transform.position = goal;
            _moving = false;
            SetVelocity(Vector3.zero);
            SendMessage("OnNavigationRequestSucceeded");
        }
        else
        {
            Vector3 direction = toGoal.normalized;
            transform.position = position + direction * step;
            SetVelocity(direction * speed);
        }
    }

    private void SetVelocity(Vector3 velocity)
    {
        Rigidbody body = rigidbody;
        if (body != null)
        {
            body.velocity = velocity;
        }
    }
}
