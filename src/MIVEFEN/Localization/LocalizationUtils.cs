/*
 * Provides localization lookups: a map from the device's system language to a short language code,
 * a readable hierarchy path for a transform, and scans of the active scene for components that
 * implement the label interfaces.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MIVEFEN.Localization
{
	//
	//
	public class LocalizationUtils
	{
		public static string GetSystemLanguageId( string defaultLanguageId )
		{
			// A system language that is not in the map returns defaultLanguageId.
			return langToIdMap.ContainsKey( Application.systemLanguage ) ? langToIdMap[ Application.systemLanguage ] : defaultLanguageId;
		}
		//
		//
		public static readonly Dictionary< SystemLanguage, string > langToIdMap = new Dictionary< SystemLanguage, string >
		{
			{ SystemLanguage.English,		"en" },
			{ SystemLanguage.Polish,		"pl" },

			{ SystemLanguage.German,		"de" },
			{ SystemLanguage.Danish,		"dk" },
			{ SystemLanguage.Spanish,		"es" },
			{ SystemLanguage.French,		"fr" },
			{ SystemLanguage.Indonesian,	"id" },
			{ SystemLanguage.Italian,		"it" },
			{ SystemLanguage.Japanese,		"jp" },
			{ SystemLanguage.Korean,		"ko" },
			{ SystemLanguage.Dutch,			"nl" },
			{ SystemLanguage.Portuguese,	"pt" },
			{ SystemLanguage.Russian,		"ru" },
			{ SystemLanguage.Thai,			"th" },
			{ SystemLanguage.Turkish,		"tr" },
			{ SystemLanguage.Chinese,		"zh" },
			{ SystemLanguage.ChineseSimplified,	"zhs" },
			{ SystemLanguage.ChineseTraditional,"zht" },

			{ SystemLanguage.Arabic,		"ar" },

			{ SystemLanguage.Unknown,		"xx" },
		};
		//
		//
		public static string GetPath( Transform current )
		{
			// Builds the path by recursing up to the root, so Button under Canvas in scene Menu
			// gives "Menu/Canvas/Button"; a null transform gives "null".
			if( !current ) return "null";
			if( current.parent == null )
				return current.gameObject.scene.name + "/" + current.name;
			return GetPath( current.parent ) + "/" + current.name;
		}

		public static List<IFontLabel> GetAllSceneFontLabels()
		{
				List<IFontLabel> foundList = new List<IFontLabel>();
				GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

				for( int i = 0; i < rootObjects.Length; i++ )
				{
					// Passing true includes components on inactive objects, so hidden labels are
					// found too; only root objects of the active scene are searched.
					var mbs = rootObjects[ i ].GetComponentsInChildren<MonoBehaviour>(true);
					for( int j = 0; j < mbs.Length; j++ )
						if( mbs[ j ] is IFontLabel )
							foundList.Add( (IFontLabel)mbs[ j ] );
				}

			return foundList;
		}


		public static List<ILocalizedLabel> GetAllSceneLocalizedLabels()
		{
				List<ILocalizedLabel> foundList = new List<ILocalizedLabel>();
				GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();

				for( int i = 0; i < rootObjects.Length; i++ )
				{
					// Same scan as above, for the localized-label interface.
					var mbs = rootObjects[ i ].GetComponentsInChildren<MonoBehaviour>(true);
					for( int j = 0; j < mbs.Length; j++ )
						if( mbs[ j ] is ILocalizedLabel )
							foundList.Add( (ILocalizedLabel)mbs[ j ] );
				}

			return foundList;
		}
	}
}
