/*
 * Action that deletes the listed PlayerPrefs keys, or every key when the list is null or empty.
 */
using UnityEngine;
using System.Collections;

namespace Galvomex
{
	public class DeletePlayerPrefs : GalvomexAction
	{

		[SerializeField] private string[] m_arrSpecificKeys;
	
		public override void Execute()
		{
			base.Execute();
			Do();
			Done();
		}
		public override IEnumerator ExecuteAsync()
		{
			Do();
			return base.ExecuteAsync();
		}
		private void Do()
		{
			if(m_arrSpecificKeys != null && m_arrSpecificKeys.Length > 0)
			{
				foreach(string key in m_arrSpecificKeys)
					PlayerPrefs.DeleteKey(key);
			}
			else
				PlayerPrefs.DeleteAll();

			// Uses the same test as above to report which branch ran.
			Debug.Log("Player Prefs deleted! " + ((m_arrSpecificKeys != null && m_arrSpecificKeys.Length > 0) ? "Some" : "All"));
		}
	}
}
