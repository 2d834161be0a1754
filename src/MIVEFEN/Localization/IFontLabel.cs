namespace MIVEFEN.Localization
{
	//
	// A label that LocalizationManager refreshes when the language changes.
	public interface IFontLabel
	{
		void Refresh();
	}
}
