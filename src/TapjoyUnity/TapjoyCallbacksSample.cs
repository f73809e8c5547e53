using UnityEngine;

namespace TapjoyUnity
{
	/// <summary>
	/// Sample callbacks for the Tapjoy Unity Plugin.
	/// </summary>
	public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
	{   /// <summary>
		/// Gets the Fyber user ID, if available.
		/// </summary>
		public override string GetFyberUserId ()
		{
			return string.Empty;
		}
	}
}
