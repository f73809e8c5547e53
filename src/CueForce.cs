using System;
using UnityEngine;

/// <summary>
/// The cue's elevation: moving its slider raises the cue by that many degrees.
/// </summary>
public class CueForce : MonoBehaviour
{
	[Serializable]
	public class Slider
	{
		public float minValue = 0f;
		public float maxValue = 60f;
		[SerializeField]
		private float value;

		public float Value
		{
			get { return value; }
			set { this.value = Mathf.Clamp(value, minValue, maxValue); }
		}
	}

	public Slider slider = new Slider();

	[SerializeField]
	private CueController cueController;

	[NonSerialized]
	public float cueForceValue;

	public void Resset()
	{
		slider.Value = slider.minValue;
		cueForceValue = slider.Value;
	}

	public void OnSliderMove(float value)
	{
		slider.Value = value;
		cueForceValue = slider.Value;
		cueController.OnControlCue();
	}
}
