/*
 * Defines a MonoBehaviour whose only method is an empty Start, so it runs no logic of its own.
 */
using UnityEngine;

public class tk2dAnimationStarter : MonoBehaviour
{
    void Start()
    {
    }
}
