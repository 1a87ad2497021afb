/*
 * Every frame, in edit mode as well, copies SpriteColor and optionally SpriteScale onto the
 * required tk2dBaseSprite, overwriting any other changes to those values.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dBaseSprite))]
[ExecuteInEditMode]
public class tk2dSpriteValues : MonoBehaviour 
{
	private tk2dBaseSprite m_sprite;

	public bool UpdateScale;
	public bool UpdateColor = true;

	
	public Color SpriteColor = Color.white;
	public Vector3 SpriteScale = Vector3.one;

	public tk2dBaseSprite SpriteTK2D
	{
		get
		{
			// The required sprite component is looked up on first use and cached.
			if( m_sprite == null )
			{
				m_sprite = GetComponent<tk2dBaseSprite>();
			}

			return m_sprite;
		}
		private set
		{
			m_sprite = value;
		}
	}

	private void Update()
	{
		updateSprite();
	}

	private void updateSprite()
	{
		if( UpdateColor == true )
		{
			SpriteTK2D.color = SpriteColor;
		}

		if( UpdateScale == true )
		{
			SpriteTK2D.scale = SpriteScale;
		}
	}
}
