/*
 * Fades an Image's alpha in a loop, going from "from" to "to" and back once per "time" seconds
 * along a half sine wave.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AnimationAlpha : MonoBehaviour {
	public Image image;
	[Range(0, 1)]
	public float from = 1;
	[Range(0, 1)]
	public float to;
	public float time = 3;
	private float timer;
	private Color color = new Color();
	private float alpha;

	private void Update()
	{
		// Keeps the period above zero so the division below cannot divide by zero.
		if(time <= 0) time = 0.01f;

		timer += Time.deltaTime;
		if(timer > time) timer -= time;

		color = image.color;

		// With time 3, at 1.5 s the sine is 1 and alpha equals "to", while at 0 and 3 s it returns
		// to "from".
		color.a = Mathf.Lerp(from, to, Mathf.Sin(180 * (timer/time)*Mathf.Deg2Rad));

		image.color = color;
	}
}
