using UnityEngine;

// One-shot countdown: calls `call` once `delay` seconds of running time have passed.
// stop() pauses and start() resumes; reset() clears the elapsed time.
public class Timer : MonoBehaviour
{
	public BraveBexUtils.Action<Timer> call;
	public float delay;

	private float _elapsed;
	private bool _running;

	public void start()
	{
		_running = true;
	}

	public void stop()
	{
		_running = false;
	}

	public void reset()
	{
		_elapsed = 0f;
	}

	public float getTimeAsPercent()
	{
		if( delay <= 0f )
			return 1f;

		return Mathf.Clamp01( _elapsed / delay );
	}

	void Update()
	{
		if( !_running )
			return;

		_elapsed += Time.deltaTime;
		if( _elapsed >= delay )
		{
			_running = false;
			if( call != null )
			{
				call( this );
			}
		}
	}
}
