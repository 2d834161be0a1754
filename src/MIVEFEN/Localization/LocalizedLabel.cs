using UnityEngine;

namespace MIVEFEN.Localization
{
	//
	// Shows the localized string with the given id on this object's TextMesh, in the current
	// language's font, and again each time the language changes.
	[RequireComponent( typeof( TextMesh ) )]
	public class LocalizedLabel : MonoBehaviour, IFontLabel, ILocalizedLabel
	{
		public string id;
		//
		//
		void Awake()
		{
			Refresh();
		}
		//
		//
		public void Refresh()
		{
			TextMesh textMesh	= GetComponent<TextMesh>();
			textMesh.text		= LocalizationManager.GetText( id );
			if( LocalizationManager.CurrentFont != null ) textMesh.font = LocalizationManager.CurrentFont;
		}
	}
}
