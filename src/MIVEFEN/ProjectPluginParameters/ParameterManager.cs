/*
 * Loads one parameter config from Resources on first use and serves lookups from it. Instance
 * creates the object lazily, and its constructor reads a text asset naming the current platform.
 * It then loads the JSON config whose name is the config prefix followed by that text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.ProjectPluginParameters
{
	//
	//
	public class ParameterManager
	{
		public const string ResourceConfigPath = "project-plugin-params-config-";
		public const string ResourceCurrentPlatformPath = "project-plugin-params-current";
		//
		static ParameterManager instance;
		public ParameterConfig currentConfig;

		public ParameterManager()
		{
			currentConfig 	= LoadConfig();
		}
		//
		//
		public static ParameterManager Instance
		{
			get
			{
				EnsureInstance();
				return instance;
			}
		}
		//
		//
		public static void EnsureInstance()
		{
			if( instance == null ) instance = new ParameterManager();
		}
		//
		//
		public string Get( string key )
		{
			return currentConfig.Get( key );
		}
		//
		//
		public bool GetBool( string key )
		{
			string value 	= Get( key );
			// Only the exact strings "YES" or "true" count, so "True", "yes" or a missing key all
			// give false.
			return value == "YES" || value == "true";
		}
		//
		//
		public int GetInt( string key )
		{
			string value 	= Get( key );
			int final 		= 0;
			// A missing or non-numeric value leaves final at 0.
			int.TryParse( value, out final );
			return final;
		}
		//
		//
		public Dictionary< string, string > GetAll( System.Predicate<string> predicate )
		{
			return currentConfig.GetAll( predicate );
		}
		//
		//
		static string GetCurrentPlatformString()
		{
			var currentPlatformFile = Resources.Load<TextAsset>( ResourceCurrentPlatformPath );
			// With no platform asset the name stays empty, so the config loaded is named
			// "project-plugin-params-config-" alone.
			string platformString	= string.Empty;
			if( currentPlatformFile )
			{
				platformString	= currentPlatformFile.text;
				Resources.UnloadAsset( currentPlatformFile );
			}

			return platformString;
		}
		//
		//
		public static ParameterConfig LoadConfig()
		{
			string currentPlatform = GetCurrentPlatformString();
			//
			var configFile = Resources.Load<TextAsset>( ResourceConfigPath + currentPlatform );
			// When no matching config asset exists this returns null, which leaves currentConfig
			// null.
			if( !configFile ) return null;
			ParameterConfig loadedConfig = ParameterConfig.FromJson( configFile.text );
			//
			Resources.UnloadAsset( configFile );
			//
			return loadedConfig;
		}
	}
}
