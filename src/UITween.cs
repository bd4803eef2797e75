using UnityEngine;

public class UITween : MonoBehaviour 
{
	// While on, the object pulses; off, it is back to its normal scale.
	public bool Enabled;

	public float speed = 6f;
	public float amplitude = 0.15f;

	private float time;

	private void Update () 
	{
		if(Enabled)
		{
			time += Time.unscaledDeltaTime;
			transform.localScale = Vector3.one * (1f + amplitude * Mathf.Sin(time * speed));
		}
		else if(time > 0f)
		{
			time = 0f;
			transform.localScale = Vector3.one;
		}
	}
}
