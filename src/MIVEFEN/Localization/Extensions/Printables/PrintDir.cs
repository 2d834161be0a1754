namespace MIVEFEN.Localization.Extensions.Printables
{
	/// <summary>
	/// Lays a printed collection out on one line or one item a line.
	/// </summary>
	public enum PrintDir
	{
		Horizontal,
		Vertical
	}
}
