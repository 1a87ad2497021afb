/*
 * Drives the world map's sky, fog, clouds, sky objects and weather particles from the camera
 * position. When the scene loader reaches its Destroy state, it gathers each tile's WorldmapTileFX
 * and spawns their weather particles. It also precomputes where on the camera's z axis each tile's
 * transition begins, then applies the sky and cloud colours for the area of the level to load,
 * which also starts the clouds controller. After that, each camera move switches particles and sky
 * objects to the current area. Late in an area it blends sky, fog and cloud colours from the
 * previous tile that has a sky toward the tile whose window holds the camera.
 */
using UnityEngine;
using System.Linq;
using Galvomex;
using System;
using System.Collections.Generic;

public class WorldmapFXController : MonoBehaviour
{
    public GameObject SkyPlane;
    public WorldmapCloudsController CloudsController;
    public WorldmapParticleController ParticleController;
    public WorldmapSkyObjectsController SkyObjectsController;

    /// <summary>
    /// Holds one entry per tile with a WorldmapTileFX, in tile enumeration order; GetLastTileFx
    /// relies on this order to find the preceding sky.
    /// </summary>
    private readonly List<WorldmapTileFX> _worldmapTileFxs = new List<WorldmapTileFX>();
    private WorldmapTileFX _lastWorldmapTileFx;
    private ParticleSystem activeParticleSystem;
    private int _currentArea = 0;

    void Start()
    {
        LoadSceneHelper.Instance.StateChanged += Instance_StateChanged;
        WorldmapCamera.MovedEvent += WorldmapCamera_MovedEvent;
    }

    void OnDestroy()
    {
        WorldmapCamera.MovedEvent -= WorldmapCamera_MovedEvent;
    }

    private void Instance_StateChanged(LoadSceneHelper.State obj)
    {
        if (obj == LoadSceneHelper.State.Destroy)
        {
            LoadSceneHelper.Instance.StateChanged -= Instance_StateChanged;
            GetAllWorldmapTileFXs(WorldmapTileManager.Instance.Tiles.ToList());
            SetFxValuesToCurrentHighestLevel();
        }
    }

    private void GetAllWorldmapTileFXs(IEnumerable<WorldmapTile> worldmapTiles)
    {
        foreach (WorldmapTile worldmapTile in worldmapTiles)
        {
            var tileFX = worldmapTile.GetComponent<WorldmapTileFX>();
            if (tileFX == null) continue;
            tileFX.Area = worldmapTile.Area;
            var tile = tileFX.Tile = worldmapTile.Tile;

            if (tileFX.WeatherParticleSystem != null) InstantiateWeatherParticles(tileFX.WeatherParticleSystem, tileFX.Area, tileFX.Tile);
            tileFX.AnimationStartPosition = CalculateAnimationStartPosition(tileFX.Area, tileFX.Tile = tile, tileFX.StartAnimationAtCamZPercentage);
            _worldmapTileFxs.Add(tileFX);
        }
    }

    private void SetFxValuesToCurrentHighestLevel()
    {
        // Integer division puts 20 levels in each area (level 47 gives area 2), and that value is
        // used directly as a list index.
        int area = WorldmapTileManager.LevelToLoad / 20;
        // An out-of-range area returns before IsInitilized is set, so the clouds controller stays
        // idle.
        if (area < 0 || area >= _worldmapTileFxs.Count) return;
        WorldmapTileFX tileFxToSet = _worldmapTileFxs[area];
        HandleParticleFx(area);

        if (tileFxToSet.HeroSkyMaterial != null)
        {
            var materialBack = tileFxToSet.HeroSkyMaterial;
            RenderSettings.fog = true;
            RenderSettings.fogColor = materialBack.GetColor("_FogColor");
            SkyPlane.renderer.material = materialBack;
        }

        CloudsController.CloudsSettings = new CloudSettings(tileFxToSet.CloudsSettings.TopColor, tileFxToSet.CloudsSettings.MiddleColor, tileFxToSet.CloudsSettings.BottomColor);
        CloudsController.IsInitilized = true;
    }

    private void InstantiateWeatherParticles(WorldmapParticle worldmapParticle, int area, int tile)
    {
        worldmapParticle.Area = area;
        worldmapParticle.Tile = tile;
        ParticleController.InstantiateWeatherPartricles(worldmapParticle);
    }

    private void WorldmapCamera_MovedEvent(Transform obj)
    {
        if (WorldmapTileManager.Instance.CurrentTile == null) return;

        HandleParticleFx(WorldmapTileManager.Instance.CurrentTile.Area);

        // 0.625 is 100/160 and turns the position within a 160-unit area into a value from 0 to
        // 100; for example, z 300 gives 300 % 160 = 140, which becomes 87.5.
        float camZPosition = 0.625f * (obj.transform.position.z % 160);
        HandleSkyObjects(WorldmapTileManager.Instance.CurrentTile.Area, camZPosition);

        // Through the first three quarters of an area nothing is blended, and the clouds stop
        // receiving colour updates.
        if (camZPosition <= 75)
        {
            CloudsController.IsUpdating = false;
            return;
        }

        CloudsController.IsUpdating = true;

        // Maps the range 75 to 100 onto 0 to 1, so 87.5 gives 0.5.
        float blendValue = (camZPosition - 75f) / 25f;
        // Picks the first tile whose 40-unit window, starting at AnimationStartPosition, contains
        // the camera's z; if none matches, nothing is blended on this move.
        var tileFxToAnimate =
           _worldmapTileFxs.FirstOrDefault(
                x =>
                x.AnimationStartPosition <= WorldmapCamera.Instance.transform.position.z &&
                x.AnimationStartPosition + 40 >= WorldmapCamera.Instance.transform.position.z);

        if (tileFxToAnimate != null)
        {
            HandleSkyFx(tileFxToAnimate, blendValue);
            HandleCloudsFx(tileFxToAnimate, blendValue);
        }
    }

    private void HandleSkyFx(WorldmapTileFX tileFxToAnimate, float blendValue)
    {
        if (tileFxToAnimate.HeroSkyMaterial == null) return;

        WorldmapTileFX lastTileFx = GetLastTileFx(tileFxToAnimate);
        if (lastTileFx == null) return;
        LerpSkies(lastTileFx, tileFxToAnimate, blendValue);
    }

    private void HandleCloudsFx(WorldmapTileFX tileFxToAnimate, float blendValue)
    {
        WorldmapTileFX lastTileFx = GetLastTileFx(tileFxToAnimate);
        if (lastTileFx == null) return;
        LerpClouds(lastTileFx, tileFxToAnimate, blendValue);
    }

    private void HandleParticleFx(int currentArea)
    {
         ParticleController.SwitchParticleEmissionState(currentArea);
    }  

    private void HandleSkyObjects(int currentArea, float camZPosition)
    {
        foreach (var skyObject in SkyObjectsController.SkyObjects)
        {
            // Only the sky object whose list index equals the current area moves; all the others
            // are parked at y -0.45.
            if (SkyObjectsController.SkyObjects.IndexOf(skyObject) == currentArea)
            {
                var skyObjectLocalPos = skyObject.transform.localPosition;
                // The object rises with the camera through the area: camZPosition 70 gives y 0.15,
                // and 100 gives about 0.36.
                skyObjectLocalPos.y =  -0.35f + camZPosition / 140;
                skyObject.transform.localPosition =  skyObjectLocalPos;
            }
            else
            {
                skyObject.transform.localPosition = new Vector3(skyObject.transform.localPosition.x, -0.45f, skyObject.transform.localPosition.z); ;
            }
        }
    }

    private void LerpSkies(WorldmapTileFX matA, WorldmapTileFX matB, float blendValue)
    {
        // Material.Lerp writes the interpolated colours and floats of the two materials into
        // SkyPlane's material, and the fog colour is then read back from it for RenderSettings.
        SkyPlane.renderer.material.Lerp(matA.HeroSkyMaterial, matB.HeroSkyMaterial, blendValue);
        RenderSettings.fogColor = SkyPlane.renderer.material.GetColor("_FogColor");
        RenderSettings.fogDensity = Mathf.Lerp(matA.FogDensity, matB.FogDensity, blendValue);
    }

    private void LerpClouds(WorldmapTileFX lastTileFx, WorldmapTileFX currentTileFx, float blendValue)
    {
        // Only the colour values change here; WorldmapCloudsController applies them to the clouds
        // on its next Update while IsUpdating is true.
        CloudsController.CloudsSettings.TopColor = Color.Lerp(lastTileFx.CloudsSettings.TopColor, currentTileFx.CloudsSettings.TopColor, blendValue);
        CloudsController.CloudsSettings.MiddleColor = Color.Lerp(lastTileFx.CloudsSettings.MiddleColor, currentTileFx.CloudsSettings.MiddleColor, blendValue);
        CloudsController.CloudsSettings.BottomColor = Color.Lerp(lastTileFx.CloudsSettings.BottomColor, currentTileFx.CloudsSettings.BottomColor, blendValue);
    }

    private float CalculateAnimationStartPosition(int areaNumber, int tileNumber, float StartAtZPercantage)
    {
        // 1.6 is 160/100, so the percentage is a fraction of an area's 160 units; for example,
        // area 1, tile 2 at 75 % gives 160 + 80 - 40 = 200.
        var translate = 1.6f * (100.0f - StartAtZPercantage);
        var areaMovementSpace = areaNumber * 160;
        var tileMovementSpace = tileNumber * 40;
        var result = areaMovementSpace + tileMovementSpace - translate;

        return result;
    }

    private WorldmapTileFX GetLastTileFx(WorldmapTileFX tileFxToAnimate)
    {
        WorldmapTileFX lastTileFx = null;

        // Searches backwards from the tile before the animated one for the nearest entry with a
        // sky material. It returns null for the first such tile, or for a tile not in the list,
        // because IndexOf then yields -1.
        for (int i = _worldmapTileFxs.IndexOf(tileFxToAnimate) - 1; i >= 0; i--)
        {
            if (_worldmapTileFxs[i].HeroSkyMaterial == null) continue;

            lastTileFx = _worldmapTileFxs[i];
            break;
        }

        return lastTileFx;
    }
}
