/*
 * Keeps a drifting layer of cloud sprites under SkyPlane, idle until IsInitilized is set. Update
 * first fills the sky one cloud per frame up to CloudsSettings.MaximalAmount, scattered across the
 * view, then spawns replacements at the left edge on a random 3 to 10 second timer. Each cloud's
 * tween toward x 0.75 ends in a callback that either wraps it back to the left or destroys it, and
 * while IsUpdating is true the current colours are pushed to every cloud each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WorldmapCloudsController : MonoBehaviour 
{
	public List<GameObject> CloudsPrefabs;
	public Transform SkyPlane;
	public CloudSettings CloudsSettings;
	[HideInInspector]
	public bool IsInitilized;
	[HideInInspector]
	public bool IsUpdating;

	/// <summary>
	/// Only SpawnRandomCloud adds to this list, and only while Count is below MaximalAmount, so
	/// Count can exceed the limit only after MaximalAmount is lowered.
	/// </summary>
	private readonly List<GameObject> _sceneCloudsList = new List<GameObject>();
	private float spawnTimer = -1;
	private bool _firstTimePreloaded;

	void Update() 
	{
		if (!IsInitilized) return;

		// The preload phase ends on the first frame the list reaches MaximalAmount and never
		// restarts, even if clouds are removed later.
		if (!_firstTimePreloaded && CloudsSettings.MaximalAmount == _sceneCloudsList.Count) _firstTimePreloaded = true;

		if (_firstTimePreloaded == false) 
		{
			if (_sceneCloudsList.Count < CloudsSettings.MaximalAmount) SpawnRandomCloud();
			if (_sceneCloudsList.Count > 0 && IsUpdating) _sceneCloudsList.ForEach(UpdateCloudColors);
		}
		else
		{
			if (spawnTimer > 0 && spawnTimer > -1) spawnTimer -= Time.deltaTime;
			if (_sceneCloudsList.Count < CloudsSettings.MaximalAmount && spawnTimer < 0) SpawnRandomCloud();
			if (_sceneCloudsList.Count > 0 && IsUpdating) _sceneCloudsList.ForEach(UpdateCloudColors);
		}
	}

	private void SpawnRandomCloud()
	{
		int randomCloudSpriteId = Random.Range(0, CloudsPrefabs.Count);
		var go = Instantiate(CloudsPrefabs[randomCloudSpriteId]) as GameObject;
		if (go == null) return;
		go.transform.parent = SkyPlane;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;

		if (_firstTimePreloaded == false)
		{
			go.transform.localPosition = new Vector3(Random.Range(-0.55f, 0.55f), Random.Range(-0.25f, 0.25f),
				Random.Range(-0.1f, -1.0f));
		}
		else
		{
			go.transform.localPosition = new Vector3(-0.65f, Random.Range(-0.25f, 0.25f), Random.Range(-0.1f, -1.0f));
			
		}

		var cloudSprite = go.GetComponent<tk2dSprite>();
		// Integer Random.Range excludes the upper bound, so the divisor is 1 to 9 and the scale
		// runs from full size down to one ninth.
		cloudSprite.scale = Vector3.one / Random.Range(1, 10);

		_sceneCloudsList.Add(go);
		spawnTimer = Random.Range(3f, 10f);

		UpdateCloudColors(go);
		CreateCloudAnimation(go);
	}

	private void CreateCloudAnimation(GameObject cloud)
	{
		var positionProperty = new PositionTweenProperty(new Vector3(0.75f, cloud.transform.localPosition.y, cloud.transform.localPosition.z)
															, false, true);

		var configTween = new GoTweenConfig();
		configTween.addTweenProperty(positionProperty);
		configTween.onComplete(UpdateCloudAnimation);

		// The duration is drawn between 300/MinimalSpeed and 300/MaximalSpeed seconds; for
		// example, speeds of 10 and 30 give a crossing time of 10 to 30 seconds.
		Go.to(cloud.transform, Random.Range(300.0f/CloudsSettings.MinimalSpeed, 300.0f/CloudsSettings.MaximalSpeed), configTween);
	}

	private void UpdateCloudColors(GameObject cloud)
	{
		var cloudRenderer = cloud.renderer;
		// sharedMaterial is the material asset used by every renderer that shares it, so this
		// recolours all of those clouds at once.
		var materialFront = cloudRenderer.sharedMaterial;
		materialFront.SetColor("_TopColor", CloudsSettings.TopColor);
		materialFront.SetColor("_MiddleColor", CloudsSettings.MiddleColor);
		materialFront.SetColor("_BottomColor", CloudsSettings.BottomColor);
	}

	private void UpdateCloudAnimation(AbstractGoTween tween)
	{
		var cloudTransform = Go.targetFromTween(tween) as Transform;
		tween.destroy();
		if (cloudTransform == null) return;

		// When the limit has dropped, finishing clouds are destroyed one at a time until the count
		// fits; the others wrap back to x -0.75 with a new size.
		if (_sceneCloudsList.Count > CloudsSettings.MaximalAmount)
		{
			_sceneCloudsList.Remove(cloudTransform.gameObject);
			Destroy(cloudTransform.gameObject);
		}
		else
		{
			cloudTransform.transform.localPosition = new Vector3(-0.75f, Random.Range(-0.35f, 0.25f), Random.Range(-0.1f, -1.0f));

			var cloudSprite = cloudTransform.GetComponent<tk2dSprite>();
			cloudSprite.scale = Vector3.one / Random.Range(1, 10);

			CreateCloudAnimation(cloudTransform.gameObject);
		}
	}
}
