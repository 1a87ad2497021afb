// Stands in for NGUI 3.x (Tasharen Entertainment): UIAtlas with its sprite list, UISpriteData, UIFont.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name = "Sprite";
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UIFont : MonoBehaviour
{
}
