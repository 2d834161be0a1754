using UnityEngine;

namespace MIVEFEN.Localization
{
	//
	// One language's strings and the name of the font that shows them; an asset per language in
	// Resources/Languages, named "langres-<resource id>".
	public class LanguageResource : ScriptableObject
	{
		public string fontName;
		public LocalizedText[] localizedStrings;
	}
}
