/*
 * Declares only a parameterless delegate type, with no state or behaviour.
 */
using UnityEngine;

public class BlockEventFacade : MonoBehaviour 
{	
	public delegate void EventHandler();
}
