using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sky objects, one per area in area order, that rise while the camera crosses their area.
/// </summary>
public class WorldmapSkyObjectsController : MonoBehaviour
{
	public List<GameObject> SkyObjects = new List<GameObject>();
}
