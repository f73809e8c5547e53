using UnityEngine;
using TapjoyUnity.Internal;

namespace TapjoyUnity.Internal
{
	/// <summary>
	/// Installs the Android API binding on startup.
	/// </summary>
	public sealed class TapjoyUnityInit : MonoBehaviour 
	{
		void Awake()
		{
			#if UNITY_ANDROID
			ApiBindingAndroid.Install();
			#endif
		}
	}
}
