using System.Collections;
using UnityEngine;

#region Galvomex Namespace
namespace Galvomex
{
	/// <summary>
	/// Plays the given SFX from the given group, or plays the direct SFX if no group given.
	/// </summary>
	public class smpPlaySFX : GalvomexAction
	{
		#region Serializeable.
		[duSFXGroup]
		[SerializeField]
		private string m_strGroup;

		[duSFXSelectAttribute]
		[SerializeField]
		private string m_strSFX;
		#endregion Serializeable.

		#region Methods.
		#region Execute
		/// <summary>
		/// Plays the current SFX or group SFX.
		/// Triggers Complete event (if one exists).
		/// Dispatches EventComplete to indicate that we are finished.
		/// </summary>
		/// <returns>void.</returns>
		public override void Execute ()
		{
			// The sound starts before completion is signalled, so the next action begins with it
			// already playing.
			this.playSFX ();

			base.Execute ();
			Done ();
		} // End Execute().

		/// <summary>
		/// Override as the SFX has to play.
		/// </summary>
		public override IEnumerator ExecuteAsync ()
		{
			// This method is not an iterator, so the sound starts as soon as it is called, not
			// when the returned enumerator is first advanced.
			this.playSFX ();
			return base.ExecuteAsync ();
		} // End ExecuteAsync ().
		#endregion Execute.

		#region Play SFX
		/// <summary>
		/// Internal method to handle the playing of the given SFX or group SFX.
		/// </summary>
		private void playSFX()
		{
			// A group name takes precedence over a direct SFX. With both empty, nothing plays.
			if( !string.IsNullOrEmpty( m_strGroup ) )
			{
				SoundManager.PlaySFX(SoundManager.LoadFromGroup( m_strGroup ) //sfx
				                     , false  //loop
				                     , 0      //delayTime
				                     , float.MaxValue  //pitchMin
				                     , float.MaxValue  //pitchMax
				                     , default(Vector3) //position in world space
				                     , null   //songCallBack
				                     , SoundDuckingSetting.DoNotDuck  //sound ducking
				                     , 0      //distorion
				                     , 1      //priority
				                     );
			}
			else if( !string.IsNullOrEmpty( m_strSFX ) )
			{
				SoundManager.PlaySFX(SoundManager.Load( m_strSFX ) //sfx
				                     , false  //loop
				                     , 0      //delayTime
				                     , float.MaxValue  //pitchMin
				                     , float.MaxValue  //pitchMax
				                     , default(Vector3) //position in world space
				                     , null   //songCallBack
				                     , SoundDuckingSetting.DoNotDuck  //sound ducking
				                     , 0      //distorion
				                     , 1      //priority
				                     );
			}
		} // End playSFX().
		#endregion Play SFX.
		#endregion Methods.
	} // End Class.
} // End Namespace.
#endregion Galvomex Namespace
