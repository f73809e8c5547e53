/*
 * Floating score label that shows a number and slides upward 5 units per frame toward a target
 * height raised by 65 on each AddPosTargetY call.
 */
using UnityEngine;

public class ScoreEffect : MonoBehaviour 
{
	[SerializeField]
	private UnityEngine.UI.Text numText;

	public void Init(int score)
    {
		numText.text = score.ToString ();
	}

	/// <summary>
	/// Starts at 0 as an absolute local y, so two calls aim at 130, reached in 26 frames from 0.
	/// </summary>
	private float posTargetY;

	/// <summary>
	/// Ｙの加算量
	/// </summary>
	private const float SpeedY = 5f;

	public void AddPosTargetY()
    {
		posTargetY += OffsetY;
	}

	/// <summary>
	/// 追加オフセットＹ
	/// </summary>
	private const float OffsetY = 65f;

	private void Update()
    {
		if (transform.localPosition.y < posTargetY) 
		{
			Vector3 vec = transform.localPosition;
			vec.y += SpeedY;
			if (vec.y > posTargetY) 
			{
				vec.y = posTargetY;
			}
			transform.localPosition = vec;
		}
	}

	public void End()
    {
		Destroy (this.gameObject);
	}
}
