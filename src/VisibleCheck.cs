using UnityEngine;

/// <summary>
/// 自分がカメラに映ってるか判定
/// </summary>
public class VisibleCheck : MonoBehaviour
{
	[SerializeField]
	private bool debug = false;
	[SerializeField]
	private Camera targetCamera;

	[HideInInspector]
	public bool isRendered = false;

	// Update is called once per frame
	void Update()
	{
		//デバッグ
		if ( isRendered && debug )
		{
			Debug.Log( name + "がカメラに映ってるよ！" );
		}

		//Updateの最後で毎フレーム初期化
		isRendered = false;
	}
	void OnWillRenderObject()
	{
		// Only renders by the chosen camera count, not scene view or other cameras.
		if ( Camera.current == targetCamera )
		{
			isRendered = true;
		}
	}
}
