using UnityEngine;

namespace Galvomex
{
	/// <summary>
	/// Marks a string field that names a sound effect, for the inspector's picker.
	/// </summary>
	public class duSFXSelectAttribute : PropertyAttribute
	{
	}
}
