/*
 * Holds string key-value parameters and converts them to and from JSON with LitJson.
 */
using System.Collections.Generic;
using System.Text;

using LitJson;

namespace MIVEFEN.ProjectPluginParameters
{
	//
	//
	[System.Serializable]
	public class ParameterConfig
	{
		public Dictionary<string, string> parameters = new Dictionary<string, string>();
		//
		//
		public string Get( string key )
		{
			// A missing key returns null rather than throwing.
			if( !parameters.ContainsKey( key ) ) return null;
			return parameters[ key ];
		}
		//
		//
		public Dictionary< string, string > GetAll( System.Predicate<string> predicate )
		{
			Dictionary< string, string > all = new Dictionary<string, string>();
			// A null predicate yields an empty dictionary, not all entries.
			if( predicate != null )
			{
				foreach( var pair in parameters )
				{
					if( predicate( pair.Key ) )
					{
						all[ pair.Key ]	= pair.Value;
					}
				}
			}
			return all;
		}
		//
		//
		public void SetParams( Dictionary<string, string> parameters )
		{
			// Stores the given dictionary reference, so later changes the caller makes to it show
			// here.
			this.parameters	= parameters;
		}
		//
		//
		public string GetDebugString()
		{
			var strBuilder	= new StringBuilder();
			foreach( var pair in parameters )
				strBuilder.Append( "\t" ).Append( pair.Key ).Append( ": " ).Append( pair.Value ).AppendLine();
			return strBuilder.ToString();
		}
		//
		//
		public static ParameterConfig FromJson( string text )
		{
			// JsonMapper fills the public parameters field from a JSON object under the key
			// "parameters".
			return JsonMapper.ToObject< ParameterConfig >( text );
		}
		//
		//
		public string ToJson()
		{
			var	sb			= new StringBuilder();
			var writer 		= new JsonWriter(sb);
			// Pretty printing puts each key on its own indented line.
			writer.PrettyPrint = true;
			JsonMapper.ToJson( this, writer );
			return sb.ToString();
		}
	}
}
