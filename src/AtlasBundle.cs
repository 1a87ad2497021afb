/*
 * Serializable asset that groups UI atlases and fonts under a base name and a height resolution,
 * and exposes them together as one object array.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class AtlasBundle : ScriptableObject
{

    [SerializeField]
    string bundleBaseName;
    [SerializeField]
    int heightResolution;

    [SerializeField]
    UIAtlas[] atlases;
    [SerializeField]
    UIFont[] fonts;


	public string BundleBaseName       { get { return bundleBaseName; } }
    public string HeightResolution     { get { return heightResolution.ToString(); } }
	/// <summary>
	/// Builds a new array on each read, with the atlases first and the fonts after them, e.g. 2
	/// atlases and 1 font give [atlas0, atlas1, font0].
	/// </summary>
	public UnityEngine.Object[] Assets { get {
			UnityEngine.Object[] assets = new UnityEngine.Object[atlases.Length+fonts.Length];
            atlases.CopyTo(assets, 0);
            fonts.CopyTo(assets, atlases.Length);
            return assets;
        } }
}
