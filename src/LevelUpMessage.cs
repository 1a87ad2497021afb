/*
 * Wraps a level-up message; Level parses its text as an integer.
 */
using UnityEngine;

public class LevelUpMessage : ClientMessage
{
	public LevelUpMessage( ResponseMessage message ) : base(message)
	{
	}

	public int Level
	{
		get { return int.Parse( Message.Message ); }
	}
}
