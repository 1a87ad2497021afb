using UnityEngine;
using PathologicalGames;

public class DespawnIntercept : MonoBehaviour
{

	/// <summary>
	///     You would want to put this on the pool children, that you want to handle
	///     despawning externally.
	///     So you never despawn those children yourself, but call some handler eg. stop your particle
	///     and then call this method with your pool.
	/// </summary>
	/// <param name="pool">pool where the child originating from and should go back too</param>
	public virtual void InterceptDespawn ( SpawnPool pool, float time = 0 )
	{
		// Returns this object to its pool after the given delay, reparenting it under the pool.
		pool.Despawn ( gameObject.transform, time, pool.transform );
	}
}
