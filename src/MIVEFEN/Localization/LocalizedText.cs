/*
 * One translated string, keyed by id, with a size factor that defaults to 1.
 */
namespace MIVEFEN.Localization
{
	//
	//
	[System.Serializable]
	public class LocalizedText
	{
		public string id;
		public string text;
		public float sizeMod = 1f;
	}
}
