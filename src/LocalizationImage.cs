/*
 * Swaps an Image's sprite to the entry of imageList at the current language's position in
 * Localization.Languages. It registers itself on enable so that later language changes reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizationImage : MonoBehaviour
{
	public Image                image = null;
	public int  index = 0;
	public List<Sprite> imageList = new List<Sprite>();

	private void OnEnable()
	{
		if ( imageList == null || imageList.Count == 0 )
		{
			return;
		}

		Localization.SetLocalizationImage( this );
		ChangeImage();
	}

	public void ChangeImage()
	{
		// If the current language is not in the list, the sprite is left as it is.
		for ( int i = 0, imax = Localization.Languages.Length; i < imax; i ++ )
		{
			if ( Localization.Languages[i] == Localization.CurrentLanguage )
			{
				ChangeImage( i );
				break;
			}
		}
	}

	public void ChangeImage( int index )
	{
		if ( this != null && image == null )
		{
			image = GetComponent<Image>();
		}

		if ( image != null )
		{
			image.sprite = imageList[ index ];
		}
	}
}
