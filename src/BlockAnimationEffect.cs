using UnityEngine;

public class BlockAnimationEffect : MonoBehaviour
{
    public enum Trigger
    {
        /// <summary>
        /// Selected is the only trigger; nothing in this class reads it.
        /// </summary>
        Selected,
    };


	// Use this for initialization
	void Start () 
    {	
	}

	// Update is called once per frame
	void Update () 
    {
	}
}
