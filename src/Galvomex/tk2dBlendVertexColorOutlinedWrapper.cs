using UnityEngine;

//NOTE this script is an extension of Tk2dOutlining
//- It allows the outline to use a vertex color so that it can be assigned by tk2d frames
//- This functionality is used in fUiCharacterWindow.cs

namespace Galvomex
{
[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class tk2dBlendVertexColorOutlinedWrapper : MonoBehaviour {
    public Color m_colOutline;
	/// <summary>
	/// Range only limits the inspector slider; values set from code are not clamped.
	/// </summary>
	[Range(0.001f, 0.012f)]
	public float m_fOutlineWidth;

	public Material Mat
	{
		get{return m_material;}
	}
	Material m_material;

    void Awake() 
    {
    }


    void Update() 
    {
		if( foundMaterial() == false )
		{
			return;
		}


        UpdateMaterial();
    }


	//Returns if we have the material
	private bool foundMaterial()
	{
		if( m_material == null )
		{
			// In play mode, .material gives this renderer its own copy, so outline changes stay
			// local. In the editor the shared material is changed, which affects every renderer
			// that uses it.
			if (Application.isPlaying) 
			{
				m_material = gameObject.GetComponent<Renderer>().material;
			}
			else 
			{
				m_material = gameObject.GetComponent<Renderer>().sharedMaterial;
			}
		}
		
		if( m_material != null )
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Expects m_material to be found already. Update guarantees this; outside callers do not.
    /// </summary>
    public void UpdateMaterial()
    {
        m_material.SetColor ("_OutlineColor", m_colOutline);
		m_material.SetFloat("_OutlineWidth", m_fOutlineWidth);
    }

}
}
