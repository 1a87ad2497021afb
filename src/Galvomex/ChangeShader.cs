/*
 * Action that swaps a material's shader for one found by name and can swap it back with
 * ResetShader.
 */
using UnityEngine;
using System.Collections;

namespace Galvomex
{
	public class ChangeShader : GalvomexAction
	{
		public Material m_material;
		public string 	m_shaderToChange;
		private Shader 	m_shaderOriginal;
		public override void Execute()
		{
			base.Execute();
			SetShader();
			Done();
		}
		public override IEnumerator ExecuteAsync()
		{
			SetShader();
			return base.ExecuteAsync();
		}
		public void SetShader()
		{
			// The original is saved before replacing, so a second SetShader before ResetShader
			// saves the already replaced shader.
			m_shaderOriginal = m_material.shader;
			m_material.shader = Shader.Find(m_shaderToChange);
		}
		public void ResetShader()
		{
			m_material.shader = m_shaderOriginal;
		}
	}
}
