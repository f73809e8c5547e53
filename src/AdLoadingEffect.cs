/*
 * Spins a loading image 30 degrees about Z every 0.05 seconds of unscaled time, so it keeps
 * turning while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 広告ローディングエフェクト.
/// </summary>
public class AdLoadingEffect : MonoBehaviour
{
    public GameObject loadingImage;

    float rotateTimer;
    float angle = 30F;

	void Update()
    {
			rotateTimer -= Time.unscaledDeltaTime;
			if (rotateTimer < 0) 
			{
				rotateTimer =0.05F;
				loadingImage.gameObject.transform.eulerAngles = new Vector3(0, 0, loadingImage.gameObject.transform.eulerAngles.z + angle);
			}
    }
}
