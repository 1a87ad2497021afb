namespace Galvomex
{
	/// <summary>
	/// Marks a scene action of GalvomexAction's kind.
	/// </summary>
	public interface IGalvomexAction
	{
	}
}
