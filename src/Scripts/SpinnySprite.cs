using UnityEngine;

// The loading spinner: turns while it is shown.
public class SpinnySprite : MonoBehaviour
{
	private const float DEGREES_PER_SECOND = 360f;

	private void Update()
	{
		transform.Rotate(new Vector3(0f, 0f, -DEGREES_PER_SECOND * Time.deltaTime));
	}
}
