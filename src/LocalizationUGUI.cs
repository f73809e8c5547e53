/*
 * On enable, fills a Text from its key and registers it so later language changes update it.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizationUGUI : MonoBehaviour
{
	public Text   text = null;
	public string key  = null;

	private void OnEnable()
	{
		if ( text == null )
		{
			text = GetComponent<Text>();
		}

		Localization.SetLocalizationText( key, ref text );
	}
}
