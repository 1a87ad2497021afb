namespace Galvomex
{
	/// <summary>
	/// The dfGUI control events that dfControlEventWrapper forwards.
	/// </summary>
	public enum EDFControlEvent
	{
		Click
	}
}
