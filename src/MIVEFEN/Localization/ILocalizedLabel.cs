namespace MIVEFEN.Localization
{
	//
	// A label whose text comes from the localized strings.
	public interface ILocalizedLabel
	{
	}
}
