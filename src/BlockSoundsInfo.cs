/*
 * A Unity component with one public string field and no behaviour.
 */
using UnityEngine;

public class BlockSoundsInfo : MonoBehaviour {
  public string ThisIsObsoletePleaseRemove = "This is obsolete, please remove!";
}
