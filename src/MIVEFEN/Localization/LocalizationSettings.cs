/*
 * Stores the localization fonts and language list as an asset, and answers lookups by language id
 * for LocalizationManager. Each Language links an id to the resourceId used in the resource name
 * and to a raw translation file name; the seventeen default entries use the same value for all
 * three fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.Localization
{
	//
	//
	public class LocalizationSettings : ScriptableObject
	{
		/// <summary>
		/// LocalizationManager picks a font from here by name, falling back to the first element.
		/// </summary>
		public Font[] fonts;
        //
        //
    
		public List<Language> languages = new List<Language>
		{
			new Language() {	id = "en", 		resourceId = "en",		rawFileName = "en"	},
			new Language() {	id = "pl", 		resourceId = "pl",		rawFileName = "pl" 	},
			new Language() {	id = "es", 		resourceId = "es",		rawFileName = "es" 	},
			new Language() {	id = "id", 		resourceId = "id",		rawFileName = "id" 	},
			new Language() {	id = "th", 		resourceId = "th",		rawFileName = "th" 	},
			new Language() {	id = "pt", 		resourceId = "pt",		rawFileName = "pt" 	},
			new Language() {	id = "vi", 		resourceId = "vi",		rawFileName = "vi" 	},
			new Language() {	id = "it", 		resourceId = "it",		rawFileName = "it" 	},
			new Language() {	id = "fr", 		resourceId = "fr",		rawFileName = "fr" 	},
			new Language() {	id = "zh-CHT", 	resourceId = "zh-CHT",	rawFileName = "zh-CHT" 	},
			new Language() {	id = "de", 		resourceId = "de",		rawFileName = "de" 	},
			new Language() {	id = "tr", 		resourceId = "tr",		rawFileName = "tr" 	},
			new Language() {	id = "ja", 		resourceId = "ja",		rawFileName = "ja" 	},
			new Language() {	id = "ko", 		resourceId = "ko",		rawFileName = "ko" 	},
			new Language() {	id = "nl", 		resourceId = "nl",		rawFileName = "nl" 	},
			new Language() {	id = "hu", 		resourceId = "hu",		rawFileName = "hu" 	},
			new Language() {	id = "ru", 		resourceId = "ru",		rawFileName = "ru" 	}
		};
		//
		//
		public string rawTranslationsPath = "Assets/MIVEFEN/Localization/RawTranslations/";
		//
		//
		[System.Serializable]
		public class Language
		{
			public string id;
			public string resourceId;
			public string rawFileName;

			public Language(){}
			public Language( string id, string resourceId, string rawFileName )
			{
				this.id				= id;
				this.resourceId		= resourceId;
				this.rawFileName	= rawFileName;
			}
		}
		//
		//
		List<string> allDefinedLanguages = new List<string>();
		/// <summary>
		/// The id list is rebuilt only when its count differs from languages, so editing an id in
		/// place without adding or removing an entry keeps the old list.
		/// </summary>
		public List<string> AllDefinedLanguages
		{
			get
			{
				if( allDefinedLanguages.Count != languages.Count )
				{
					RefreshAllDefinedLanguages();
				}
				return allDefinedLanguages;
			}
		}
		//
		//
		public bool HasLanguage( string langId )
		{
			// Ids are matched exactly and case-sensitively, so "EN" does not find "en".
			return languages.FindIndex( ( Language l ) => { return l.id == langId; } ) >= 0;
		}
		//
		//
		public Language GetLanguage( string langId )
		{
			// Returns the first match, or null when no entry has that id.
			return languages.Find( ( Language l ) => { return l.id == langId; } );
		}
		//
		//
		public string GetLanguageResourceName( string langId )
		{
			Language lang = GetLanguage( langId );
			// Null for an unknown id lets LocalizationManager fall back to the "main" resource.
			return lang != null ? lang.resourceId : null;
		}
		//
		//
		void RefreshAllDefinedLanguages()
		{
			allDefinedLanguages.Clear();
			foreach( Language l in languages )
			{
				allDefinedLanguages.Add( l.id );
			}
		}
	}
}
