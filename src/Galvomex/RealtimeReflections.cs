using UnityEngine;
using System.Linq;

namespace Galvomex
{
	/// <summary>
	/// This is a simple CubeMap rendering script, that will allow to render a cubemap texture at realtime in the reflection material's texture '_Cube' property.
	/// The script will create a cubemap runtime for realtime rendering from the point where the script is attached.
	/// </summary>
	[ExecuteInEditMode]
	public class RealtimeReflections : MonoBehaviour {
	
		// User properties
		// Cubemap texture size
		[SerializeField]
		private int m_iCubemapSize = 128;	
		// Updates cubemap in realtime or if it should freeze with time = 0.
		[SerializeField]
		private bool m_bUpdateInRealtime = false;
		// Render cubemap for one face per frame
		[SerializeField]
		private bool m_bOneFacePerFrame = false;
		// The camera that will render the cubemap.
		[SerializeField]
		private Camera m_camRender;
		// List of Renderers that will have the Cubemap texture assigned in '_Cube';
		[SerializeField]
		private Renderer[] m_rendAssign;
		
		// Cubemap
		private RenderTexture m_rtRender;
		
		/// <summary>
		/// -1 matches no quality level, so the first updateQuality always applies its settings.
		/// </summary>
		private int m_iCurrentQuality = -1;
	
		void Start()
		{
			if (m_rendAssign == null || m_rendAssign.Length == 0) {
				m_rendAssign = new Renderer[1];
			}
			
			// Only the first slot is filled; by default the object's own renderer receives the
			// cubemap.
			if (m_rendAssign[0] == null)
			{
				m_rendAssign[0] = renderer;
			}
			
			updateQuality();
			// 63 sets bits 0 to 5, which covers all six cube faces.
			UpdateCubemap(63);
		}
		
		/// <summary>
		/// The quality level overrides the serialized size and face mode. Dropping the texture
		/// makes the next UpdateCubemap create one at the new size and assign it again.
		/// </summary>
		void updateQuality()
		{
			if (m_iCurrentQuality != QualitySettings.GetQualityLevel())
			{
				m_iCurrentQuality = QualitySettings.GetQualityLevel();
				
				if (m_iCurrentQuality <= 1)
				{
					m_iCubemapSize = 32;
					m_bOneFacePerFrame = true;
				}
				else if (m_iCurrentQuality > 1 && m_iCurrentQuality <= 3)
				{
					m_iCubemapSize = 64;
					m_bOneFacePerFrame = true;
				}
				else
				{
					m_iCubemapSize = 512;
					m_bOneFacePerFrame = false;
				}
				
				if (m_rtRender != null)
				{
					m_rtRender.Release();
				}
				m_rtRender = null;
			}
		}
	
		void LateUpdate()
		{
			// Don't update the reflection in play mode if update in realtime is turned off
			// Makes it possible to update the cubemap at start for performance reasons.
			if (Application.isPlaying && !m_bUpdateInRealtime)
				return;
			
			updateQuality();
			
			if (m_bOneFacePerFrame == true)
			{
				// One face is rendered per frame, so all six are refreshed every six frames. Frame
				// 8 renders face 2, mask 4.
				int iFrameCount = Time.frameCount % 6;
				int faceMask = 1 << iFrameCount;
				UpdateCubemap(faceMask);
			}
			else
			{
				UpdateCubemap(63);
			}
		}
		
		void UpdateCubemap (int faceMask) 
		{
			// Render cubemap from camera
			if (m_camRender == null)
				return;
			
			// Create cubemap, if it isn't already available
			if(!m_rtRender)
			{
				m_rtRender = new RenderTexture(m_iCubemapSize, m_iCubemapSize,16);
				m_rtRender.isCubemap = true;
				m_rtRender.hideFlags = HideFlags.HideAndDontSave;
				
				// Assign cubemap to the renderer's material
				foreach(Renderer rend in m_rendAssign)
				{
					// Shared materials change for every renderer that uses them.
					rend.sharedMaterial.SetTexture("_Cube", m_rtRender);
					
					if (rend.sharedMaterials.Length > 1)
					{
						foreach(Material mat in rend.sharedMaterials)
						{
							mat.SetTexture("_Cube", m_rtRender);
						}
					}
				}
			}
			
			// Only render when one of the renderers is visible
			bool isVisible = m_rendAssign.Any (ren => ren.isVisible);
			
			if (!isVisible)
			{
				return;
			}
			
			m_camRender.RenderToCubemap(m_rtRender, faceMask);
		}
	
		
		/// <summary>
		/// A destroyed texture compares as null, so it is recreated on the next update.
		/// </summary>
		void OnDisable () {
			DestroyImmediate(m_rtRender);
		}
	}
}
