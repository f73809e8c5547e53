/*
 * Reports whether every listed VisibleCheck was rendered by its camera, skipping null entries, so
 * an empty list gives true. Each child clears its flag in its own Update, so a call after that
 * reset sees false.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisibleCheckParent : MonoBehaviour
{
	[SerializeField]
	private List<VisibleCheck> visibleCheckList = new List<VisibleCheck>();

    /// <summary>
	/// 一つでも子が映っていない場合false
    /// </summary>
    /// <returns></returns>
	public bool IsVisible()
	{
		VisibleCheck vc	= null;
		for ( int i = 0, imax = visibleCheckList.Count; i < imax; i ++ )
		{
			vc	= visibleCheckList[i];

			if ( vc == null )
			{
				continue;
			}

			if ( ! vc.isRendered )
			{
				return false;
			}
		}

		return true;
	}
}
