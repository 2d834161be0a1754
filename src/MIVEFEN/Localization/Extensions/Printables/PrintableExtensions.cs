/*
 * Formats any sequence as a braced, separated string, either on one line or one item per line,
 * turning each item into text with a given function or with ToString, where null items print as
 * "null".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MIVEFEN.Localization.Extensions.Printables
{
	//
	//
	public static class PrintableExtensions
	{
		static readonly Options horizontalOptions	= new Options( "{ ", ", ", " }" );
		static readonly Options verticalOptions		= new Options( "{\n  ", ",\n  ", "\n}" );
		//
		//
		static string ToString<T>( T item )
		{
			// Null items print as the text null rather than throwing.
			if( item == null ) return "null";
			return item.ToString();
		}
		//
		//
		public static string ToPrintableString<T>( this IEnumerable<T> collection )
		{
			return ToPrintableString<T>( collection, PrintDir.Horizontal );
		}
		//
		//
		public static string ToPrintableString<T>( this IEnumerable<T> collection, PrintDir dir )
		{
			return ToPrintableString<T, string>( collection, ToString<T>, dir );
		}
		//
		//
		public static string ToPrintableString<T, TOut>( this IEnumerable<T> collection, Func<T, TOut> func )
		{
			return ToPrintableString<T, TOut>( collection, func, PrintDir.Horizontal );
		}
		//
		//
		public static string ToPrintableString<T, TOut>( this IEnumerable<T> collection, Func<T, TOut> func, PrintDir dir )
		{
			// A null collection yields "<nullCollection>" and an empty one "{}", before any
			// delimiters are chosen.
			if( collection == null ) return "<nullCollection>";

			// Count() walks the sequence once here, and the enumerator below walks it again.
			int count = collection.Count();
			if( count == 0 ) return "{}";

			Options options		= dir == PrintDir.Horizontal ? horizontalOptions : verticalOptions;
			var strBuilder		= new StringBuilder();
			strBuilder.Append( options.opening );
			using( IEnumerator<T> enumerator = collection.GetEnumerator() )
			{
				// The first item is written before the loop, so separators appear only between
				// items: "{ 1, 2, 3 }" horizontally, or "{\n  1,\n  2,\n  3\n}" vertically.
				enumerator.MoveNext();
				strBuilder.Append( func( enumerator.Current ) );
				while( enumerator.MoveNext() )
				{
					strBuilder.Append( options.separator ).Append( func( enumerator.Current ) );
				}
			}
			strBuilder.Append( options.ending );
			return strBuilder.ToString();
		}
		//
		//
		public struct Options
		{
			public string opening;
			public string separator;
			public string ending;

			public Options( string opening, string separator, string ending )
			{
				this.opening	= opening;
				this.separator	= separator;
				this.ending		= ending;
			}
		}
	}
}
