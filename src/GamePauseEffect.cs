/*
 * Logs a debug message whenever this object's dfButton is clicked.
 */
using UnityEngine;

public class GamePauseEffect : MonoBehaviour
{
	void Start ()
	{
		gameObject.GetComponent<dfButton>().Click += Click;
	}
	
	void Click(dfControl control, dfMouseEventArgs mouseEvent)
	{
		Debug.Log ("TEST");
	}
}
