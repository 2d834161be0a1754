/*
 * Keeps the active language's strings and font, loaded from Resources, and keeps the player's
 * choice in PlayerPrefs. The static constructor calls Init, which reads the settings asset,
 * restores the forced-English flag and runs RefreshLang. RefreshLang either loads English without
 * changing the saved choice, or calls SwitchTo with the saved language, falling back to English.
 * Loading a language maps its id to a resource id, fills a dictionary keyed by string id, picks a
 * font and refreshes font labels in the active scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.Localization
{
	//
	//
	public static class LocalizationManager
	{
		//
		//
		const string PrefsKey 			= "Lang";			// Player prefs key to store user'd language ID
		const string ForcedPrefsKey 	= "ForcedEn";		// Player prefs key to store if English should be forced in this app

		public const string DefaultLangId 			= "en";					// Default language ID
		const string DefaultLangResourceName 		= "main";				// Default language resource name
		const string TranslationsPath 				= "Languages";			// Path for translatoins in Resources folder
		const string SettingsPath 					= "LocalizationSettings";	// Resources path for main localization settings asset
		const string LangResourceNamePrefix 		= "langres-";			// Prefix name for language resource assets

		const string NoStringPlaceholder 			= "#ARGH";				// Returned when no string is available ( not found )
		const string InvalidFormatPlaceholder 		= "#FOARGH";			// Returned when string format is invalid

		/// <summary>
		/// Set at the start of LoadLang to the id being loaded, including "en" when English is
		/// forced.
		/// </summary>
		public static string currentLangId 			= DefaultLangId;				// Current language ID

		static LocalizationSettings settings		= null;					// Store global localization settings
		static LanguageResource langResource		= null;					// Store current language resource
		static Dictionary<string, LocalizedText> localizedStrings = new Dictionary<string, LocalizedText>();        // Store current localized strings
		static bool forceEnglish = true;        // True when English should be forced
        public static Font CurrentFont { get; private set; }

        /// <summary>
        /// Runs Init once on first use of the class; an exception is logged, and a missing
        /// settings asset leaves English defaults and no loaded strings.
        /// </summary>
        static LocalizationManager()
        {
            try
            {
				Init();
            } catch ( Exception ex )
            {
                Debug.LogException( ex );
			}
        }
        //
        //
        public static bool ForceEnglish {
			
			get
			{
			    return forceEnglish;
			}
			set
			{
				// Only a real change reloads the language and writes PlayerPrefs; assigning the
				// current value does nothing.
				if( forceEnglish != value )
				{
					forceEnglish 	= value;
                    RefreshLang();
					Save();
				}
			}
		}
		//
		//
		public static void Init()
		{
			settings 		= Resources.Load<LocalizationSettings>( SettingsPath );
			// Without the settings asset nothing is loaded, so Get returns null and GetText
			// returns the placeholder for every id.
			if( !settings ) return;
			Load();
			RefreshLang();
		}
		//
		//
		public static bool Has( string id )
		{
			return localizedStrings.ContainsKey( id );
		}
		//
		//
		public static LocalizedText Get( string id )
		{
			LocalizedText text;
			if( localizedStrings.TryGetValue( id, out text ) ) return text;

			return null;
		}
		//
		//
		public static string GetText( string id )
		{
			LocalizedText text = Get( id );
			if( text != null ) return text.text;
			return NoStringPlaceholder;
		}
		//
		//
		public static string GetText( string id, params string[] args )
		{
			LocalizedText text = Get( id );
			if( text != null )
			{
				string rawText	= text.text;

				try {
    				// Placeholders use String.Format syntax, so "{0} of {1}" with args "3", "5"
    				// gives "3 of 5"; a pattern that fails to parse, or an index beyond args,
    				// returns "#FOARGH".
    				return System.String.Format(rawText, args);
                }
                catch (System.Exception)
                {
                    return InvalidFormatPlaceholder;
                }
            }
			return NoStringPlaceholder;
		}
		//
		//
		public static void SwitchTo( string langId )
		{
			// An unknown id falls back once to English; if English itself is not listed, the call
			// returns with the current language unchanged and nothing saved.
			if( !HasLanguage( langId ) )
			{
				if( langId == DefaultLangId )
				{
				    return;
				}
				else
				{
					SwitchTo( DefaultLangId );
				}
			}
			else
			{
				LoadLang( langId );
				// The chosen id is saved as the user's language, and Save then writes the
				// forced-English flag as well.
				SaveLang( langId );
				Save();
			}
		}
		//
		//
		public static bool HasLanguage( string langId )
		{
			return settings.HasLanguage( langId );
		}
		//
		//
		public static List<string> GetAllDefinedLanguages()
		{
			return  settings.AllDefinedLanguages;
		}
		//
		//
		static bool LoadLanguageResource( string assetName )
		{
			langResource 				= Resources.Load<LanguageResource>( TranslationsPath + "/" + assetName );
			if( langResource )
			{
				// Strings are replaced only after the asset loads, so a failed load keeps the
				// previous dictionary; a later entry with a duplicate id overwrites an earlier
				// one.
				localizedStrings.Clear();
				foreach( LocalizedText text in langResource.localizedStrings )
				{
					localizedStrings[ text.id ]	= text;
				}
				return true;
			}
			return false;
		}
		//
		//
		static void UnloadLanguageResource()
		{
			if( langResource )
			{
				Resources.UnloadAsset( langResource );
			}
		}
		//
		//
		static bool LoadFont( LanguageResource res )
		{
			if( !res ) return false;
			return LoadFont( res.fontName );
		}
		//
		//
		static bool LoadFont( string name )
		{
			Font font = null;
			if( settings.fonts.Length != 0 )
			{
                // A font whose name matches the resource's fontName wins; otherwise the first font
                // in settings is used, and with no fonts CurrentFont keeps its old value.
                font = Array.Find<Font>( settings.fonts, ( Font f ) => f.name == name );
                if( !font ) font = settings.fonts[ 0 ];
            }
			if( font != null )
			{
				CurrentFont = font;
				return true;
			}
			return false;
		}
		//
		//
		enum LanguageLoadResult
		{
			None = 0,
			StayedSame = 1,
			LoadedNew = 2,
			Error = 3
		}
		//
		//
		static LanguageLoadResult EnsureCurrentLanguageResource( string langId )
		{
			// For "pl" with resourceId "pl", this gives "langres-pl", which is loaded from
			// "Languages/langres-pl".
			string langResourceName	= LangResourceNamePrefix + langId;
			//
			if( !langResource )
			{
				// Every branch reports LoadedNew, so LoadLang refreshes scene labels after each
				// call; the same-name branch reloads the strings but keeps the font.
				LoadLanguageResource( langResourceName );
				LoadFont( langResource );
				return LanguageLoadResult.LoadedNew;
			}
			else
			{
				if( langResource.name != langResourceName )
				{
					UnloadLanguageResource();
					LoadLanguageResource( langResourceName );
					LoadFont( langResource );
					return LanguageLoadResult.LoadedNew;
				}
				else
				{
					LoadLanguageResource( langResourceName );
					//
					return LanguageLoadResult.LoadedNew;
				}
			}
		}
		//
		//		
		static void Load()
		{
			// GetInt returns 0 when the key is absent, so forced English stays off until it has
			// been saved as 1.
			forceEnglish = PlayerPrefs.GetInt( ForcedPrefsKey ) == 1;

		}
		//
		//
		public static string LoadLang()
		{
			// Returns "en" when no language has been saved.
			return PlayerPrefs.GetString( PrefsKey, DefaultLangId );
		}
		//
		//
		static void SaveLang( string langId )
		{
			PlayerPrefs.SetString( PrefsKey, langId );
			PlayerPrefs.Save();
		}
		//
		//
		static void Save()
		{
			PlayerPrefs.SetInt( ForcedPrefsKey, forceEnglish ? 1 : 0 );
			PlayerPrefs.Save();
		}
		//
		//
		static string GetResourceForLanguage( string langId )
		{
			// An id that is not in settings maps to the resource name "main".
			string resourceName = settings.GetLanguageResourceName( langId );
			if( resourceName != null ) return resourceName;

			return DefaultLangResourceName;
		}
		//
		//
		static void RefreshLang()
		{
			// Forced English is loaded without replacing the saved language.
			if( forceEnglish ) { LoadLang( DefaultLangId ); LoadFont( langResource ); }
			else SwitchTo( LoadLang() );
		}
        //
        //
		static void LoadLang( string langId )
		{
			currentLangId = langId;
			if( EnsureCurrentLanguageResource( GetResourceForLanguage( langId ) ) != LanguageLoadResult.StayedSame )
			{
				RefreshLabels();
			}
		}
		//
		//
		static void RefreshLabels()
		{
			List<IFontLabel> list 				= LocalizationUtils.GetAllSceneFontLabels();

			foreach( IFontLabel l in list )
			{
				l.Refresh();
			}
		}
		//
		//
		static string GetTag()
		{
			return "[LocalizationManager] ";
		}
	}
}
