using UnityEngine;

/// <summary>
/// Hint effect of the main game; tutorials switch it off while they guide the player.
/// </summary>
public class HintSystemEffect : MonoBehaviour
{
	public static bool Enabled = true;
}
