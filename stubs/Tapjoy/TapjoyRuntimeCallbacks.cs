// Stand-in for the Tapjoy plugin (TapjoyUnity): the base class of the callbacks only.
using UnityEngine;

namespace TapjoyUnity
{
	public class TapjoyRuntimeCallbacks : MonoBehaviour
	{
		public virtual string GetFyberUserId() { return null; }
	}
}
