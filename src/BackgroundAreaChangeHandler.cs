/*
 * Sets the background sprite NameforSprite from one of four atlases by the level index when the
 * object wakes. Above 60 uses the fourth atlas, above 40 the third, above 20 the second, otherwise
 * the first.
 */
using UnityEngine;

public class BackgroundAreaChangeHandler : MonoBehaviour 
{
	tk2dSprite m_sprite;
	
	public string NameforSprite ="Area";
	
	public tk2dSpriteCollection AtlasFor1to20;
	public tk2dSpriteCollection AtlasFor21to40;
	public tk2dSpriteCollection AtlasFor41to60;
	public tk2dSpriteCollection AtlasFor61to80;

	
	void Awake () 
	{
		m_sprite = gameObject.GetComponent<tk2dSprite>();
		int lvl = CoreGameplay.Instance.LevelDataProvider.LevelIndex;
		setBackground(lvl);
	}
	
	private void setBackground(int lvl)
	{
		// Boundaries are exclusive, so level 21 uses AtlasFor21to40 while level 20 and any zero or
		// negative index fall to AtlasFor1to20.
		if(lvl > 60)
		{
			setSprite(AtlasFor61to80);
		}
		else if(lvl > 40)
		{
			setSprite(AtlasFor41to60);
		}
		else if(lvl > 20)
		{
			setSprite(AtlasFor21to40);
		}
		else
		{
			setSprite(AtlasFor1to20);
		}
	}
	
	private void setSprite(tk2dSpriteCollection atlas)
	{
		m_sprite.SetSprite(atlas.spriteCollection, NameforSprite);
	}
}
