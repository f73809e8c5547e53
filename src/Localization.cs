/*
 * Maps string keys to per-language strings and pushes them into UGUI Text components and
 * registered LocalizationImage components. The table is a list of KeyValue rows whose values list
 * is indexed by a language's position in the languages array. Each Text passed through
 * _SetLocalizationText is remembered with its key. A later _Initialize call with a new language
 * then rewrites every remembered Text and asks each registered image to swap its sprite. Static
 * members all go through Instance, which loads the asset on first use.
 */
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.Assertions;



/// <summary>
/// ローカライズ
/// </summary>
public class Localization : ScriptableObject
{
	private const string				LocalizationPath	= "Localization";
	private	static Localization			_instance           = null;

    /// <summary>
    /// Pairs a lookup key with the Text it fills, so the Text can be refilled when the language
    /// changes.
    /// </summary>
    [System.Serializable]
	private class KeyAndUGUIText
	{
		[SerializeField]
		public string key;
		[SerializeField]
		public Text   text;

		public KeyAndUGUIText( string key, Text text )
		{
			this.key	= key;
			this.text	= text;
		}

		public void Set( List<KeyValue> data, int use, string[] language )
		{
			Set( data, use, key, language );
		}

		/// <summary>
		/// The language array is only checked for being non-empty; the index passed as use is what
		/// selects the column.
		/// </summary>
		public void Set( List<KeyValue> data, int use, string key, string[] language )
		{
			if ( language == null || language.Length == 0 )
				return;

			Set( data, use, key );	
		}

		public void Set( List<KeyValue> data, int language )
		{
			Set( data, language, key );
		}

		/// <summary>
		/// The key is stored before the lookup, so the pair is retargeted to the new key even when
		/// the lookup fails. A missing key, or an index past the end of values (two values with
		/// index 2), clears the Text to an empty string instead of throwing.
		/// </summary>
		public void Set( List<KeyValue> data, int language, string key )
		{
			if ( data == null )
				return;

			this.key	= key;
			KeyValue kv	= Localization.GetKeyValue( this.key, data );

			if ( kv == null || kv.values == null || kv.values.Count <= language )
			{
				Set( string.Empty );
			}
			else
			{
				Set( kv.values[language] );
			}
		}

		/// <summary>
		/// Returns false and changes nothing when no Text is attached.
		/// </summary>
		public bool Set( string text )
		{
			if ( this.text == null )
				return false;
			
			this.text.text	= text;

			return true;
		}
	}




	/// <summary>
	/// One row of the table: values[i] is the string for _languages[i].
	/// </summary>
	[System.Serializable]
	public class KeyValue
	{
		[SerializeField]
		public string         key;
		[SerializeField]
		public List<string>   values;

		public KeyValue( string key, List<string> value )
		{
			this.key	= key;
			values		= value;
		}
	}

	[SerializeField]
	private string[]						_languages;
	[SerializeField]
	private string[]						_keys;
	[SerializeField]
	private List<KeyValue>					_data               = null;
	[SerializeField] 
	private char							_split              = '\t';
	[SerializeField]
	private string							_mainLanguage       = "Japanese";
	/// <summary>
	/// Not serialized by Unity, so these pairs live only on the runtime instance and are filled
	/// through _SetLocalizationText.
	/// </summary>
	private	List<KeyAndUGUIText>			_keyAndUGUITextList = new List<KeyAndUGUIText>();
	/// <summary>
	/// Images added by SetLocalizationImage; _Initialize calls ChangeImage on each.
	/// </summary>
	private List<LocalizationImage>			_lcalizationImageList = new List<LocalizationImage>();

	private int GetLanguageIndex()
	{
		return GetLanguageIndex( _mainLanguage );
	}

	/// <summary>
	/// Exact-name linear search. An unknown name falls back to index 0: with languages Japanese and
	/// English, "English" gives 1 and "French" gives 0.
	/// </summary>
	public static int GetLanguageIndex( string mainLanguage )
	{
		for ( int i = 0, imax = Instance._languages.Length; i < imax; i ++ )
		{
			if ( Instance._languages[i] == mainLanguage )
			{
				return i;
			}
		}

		return 0;
	}

	//------------------------------------------------------------

	public static Localization Instance
	{
		// The loaded asset is cloned with Instantiate, so runtime changes such as the current
		// language go to the copy rather than the asset itself.
		get
		{
			if ( _instance == null )
			{
				Localization obj	= Resources.Load<Localization>( LocalizationPath );
				_instance			= Instantiate( obj );
			}

			return _instance;
		}	
	}

	public static List<KeyValue> Data
	{
		get
		{
			return Instance._data;
		}
	}
    
	public static string CurrentLanguage
	{
		get
		{
			return Instance._mainLanguage;
		}
	}

	public static string[] Languages
	{
		get
		{
			return Instance._languages;
		}
	}

	public static string[] Keys
	{
		get
		{
			return Instance._keys;
		}
	}

	//------------------------------------------------------
	public static bool Initialize( string language )
	{
		return Instance._Initialize( language );
	}
	public bool _Initialize()
	{
		return _Initialize( _mainLanguage );
	}

	/// <summary>
	/// The language is stored first, so both GetLanguageIndex() in the text loop and
	/// CurrentLanguage read by the images already see the new value.
	/// </summary>
	public bool _Initialize( string language )
	{
		_mainLanguage	= language;

		if ( _keyAndUGUITextList == null )
		{
			_keyAndUGUITextList	= new List<KeyAndUGUIText>();
		}

		// Walking backwards lets RemoveAt drop null entries without skipping the element that
		// shifts into the removed slot.
		for ( int i = _keyAndUGUITextList.Count - 1; i >= 0; i -- )
		{
			if ( _keyAndUGUITextList[i] == null )
			{
				_keyAndUGUITextList.RemoveAt( i );
			}
		}

		for ( int i = 0, imax = _keyAndUGUITextList.Count; i < imax; i ++ )
		{
			_keyAndUGUITextList[i].Set( _data, GetLanguageIndex(), _languages );
		}

		//-- Image
		for ( int i = 0, imax = _lcalizationImageList.Count; i < imax; i ++ )
		{
			_lcalizationImageList[i].ChangeImage();
		}

		return true;
	}
	public static void SetLocalizationText( string key, ref Text text )
	{
		Instance._SetLocalizationText( key, ref text );
	}
	public void _SetLocalizationText( string key, ref Text text )
	{
		_SetLocalizationText( key, ref text, _mainLanguage );
	}

	public static void SetLocalizationText( string key, ref Text text, string language )
	{
		Instance._SetLocalizationText( key, ref text, language );
	}
	
	/// <summary>
	/// Does nothing for a null Text or an empty key. An existing pair for the same Text is reused,
	/// so repeated calls for one Text keep a single entry.
	/// </summary>
	public void _SetLocalizationText( string key, ref Text text, string language )
	{
		if ( text == null || string.IsNullOrEmpty( key ) || _keyAndUGUITextList == null )
		{
			return;
		}

		KeyAndUGUIText kaut	= SetKeyAndUGUIText( key, ref text );
		kaut.Set( _data, GetLanguageIndex(language), _languages );
	}

	//ローカライズを行うImageを登録する
	public static void SetLocalizationImage( LocalizationImage localizationImage)
	{
		// Reference check, so re-enabling the same image does not register it twice.
		for( int i = 0; i < Instance._lcalizationImageList.Count; i++ )
		{
			if( Instance._lcalizationImageList[i] == localizationImage )
			{
				return;
			}
		}

		Instance._lcalizationImageList.Add( localizationImage );
	}

	private KeyAndUGUIText SetKeyAndUGUIText( string key, ref Text text )
	{
		KeyAndUGUIText kaut	= null;

		// Walks backwards so pairs whose Text is gone are removed without skipping entries.
		// Unity's == reports destroyed objects as null. A pair already holding this Text gets the
		// new key and is returned.
		for ( int i = _keyAndUGUITextList.Count - 1; i >= 0; i -- )
		{
			if ( ! ( _keyAndUGUITextList[i].text is Text )
				|| _keyAndUGUITextList[i].text == null )
			{
				_keyAndUGUITextList.RemoveAt( i );
			}
			else if ( _keyAndUGUITextList[i].text == text )
			{
				_keyAndUGUITextList[i].key	= key;
				return _keyAndUGUITextList[i];
			}
		}

		if ( kaut == null )
		{
			kaut	= new KeyAndUGUIText( key, text );
			_keyAndUGUITextList.Add( kaut );
		}

		return kaut;
	}

	public static string GetText( string key )
	{
		return Instance._GetText( key );
	}

	/// <summary>
	/// Returns the current language's string for the key.
	/// </summary>
	private string _GetText( string key )
	{
		KeyValue kv	= GetKeyValue( key, Instance._data );
		return kv.values[this.GetLanguageIndex()];
	}

	/// <summary>
	/// Linear scan where the first match wins if keys repeat; returns null for null data or an
	/// absent key.
	/// </summary>
	public static KeyValue GetKeyValue( string key, List<KeyValue> data )
	{
		if ( data == null )
		{
			return null;
		}

		for ( int i = 0, imax = data.Count; i < imax; i ++ )
		{
			if ( data[i].key == key )
			{
				return data[i];
			}
		}

		return null;
	}

}
