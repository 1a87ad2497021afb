using UnityEngine;

namespace Galvomex
{
	/// <summary>
	/// Marks a string field that names a sound effect group, for the inspector's picker.
	/// </summary>
	public class duSFXGroup : PropertyAttribute
	{
	}
}
