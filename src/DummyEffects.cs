/*
 * Draws attack visuals between the board and the enemy. DummyAttackEffect spawns a pooled combo
 * prefab over each newly selected block and keeps it tracking its block each frame. It despawns
 * that prefab when the selection shrinks or is flushed. Each visual flush and each burn custom
 * damage spawns an AttackTransfer that flies toward PositionDst along Curve and is despawned after
 * AttackDamageDelay; in fever time, selection and combo spawns get an electrocuted child.
 * DummyEnemyAttackEffect moves one instantiated sprite from From to To over the attacking enemy's
 * AttackRate, using the game's logic clock.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;


/// <summary>
/// Selection fish are kept in m_listSelect in selection order, so entry i matches
/// CurrentlySelected[i] when Update repositions them.
/// </summary>
[System.Obsolete("Old version, use FishBubbleAttackEffect instead")]
public class DummyAttackEffect : MonoBehaviour
{
	/// <summary>
	/// Maps normalised flight time (0 at spawn, 1 after AttackDamageDelay) to the fraction of the
	/// way from the spawn point to PositionDst.
	/// </summary>
	public AnimationCurve Curve = AnimationCurve.Linear( 0.0f, 0.0f, 1.0f, 1.0f );
	public GameObject PositionDst;
	public GameObject BurnDamagePrefab;
	public GameObject ElectrocutedPrefab;
	/// <summary>
	/// Indexed by combo number, which is selection size minus one; numbers past the end reuse the
	/// last entry, so the array needs at least one prefab.
	/// </summary>
	public GameObject[] PrefabForCombo;
	public float Scale = 0.75f;

	/// <summary>
	/// The FX pool, fetched in Start; all spawning and despawning in this class goes through it.
	/// </summary>
	SpawnPool m_pool;

	class SelectFish
	{
		public GameObject GameObject;
		public Transform Eletrocuted;
	}
	/// <summary>
	/// Transfers are appended in spawn order, so the oldest is at the front; Update relies on this
	/// to expire them from the front.
	/// </summary>
	LinkedList <SelectFish> m_listSelect	= new LinkedList<SelectFish>();
	LinkedList <AttackTransfer> m_listAttack= new LinkedList<AttackTransfer>();

	void Start ()
	{

		CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += AttackStart;
		CoreGameplay.Instance.Logic.Events.NewSelectionEvent += NewSelectionEvent;
		CoreGameplay.Instance.Logic.Events.RemoveLastConnectionEvent += RemoveLastConnectionEvent;
		CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;


		CombatHandler.Instance.Events.CustomDamageEvent += CustomDamageEvent;

		m_pool = PathologicalGames.PoolManager.Pools["FX"];
	}

	void SelectionFlushEvent (List<Block> selection)
	{
		int it = 0;
		foreach ( SelectFish f in m_listSelect )
		{
			it++;

			if ( f.Eletrocuted != null )
			{
				// Electrocuted component self destroy the gameobject after the animation
				// we are just removing the parent relation
				m_pool.Despawn( f.Eletrocuted, m_pool.transform );
			}

			// The despawn delay grows with position: with BlockSelectionDestroy at 0.1, the first
			// fish goes after 0.1 s and the third after 0.3 s, so the fish leave one after
			// another.
			m_pool.Despawn( f.GameObject.transform, it * CoreGameplay.Instance.LevelDataProvider.BlockSelectionDestroy, m_pool.transform );
		}

		m_listSelect.Clear();
	}

	void RemoveLastConnectionEvent (Block block)
	{
		// Takes the last entry, which belongs to the removed connection because fish are appended
		// in selection order.
		SelectFish fish = m_listSelect.Last.Value;

		if ( fish.Eletrocuted != null )
		{
			// Electrocuted component self destroy the gameobject after the animation
			// we are just removing the parent relation
			m_pool.Despawn( fish.Eletrocuted, m_pool.transform );
		}
		m_pool.Despawn( fish.GameObject.transform, m_pool.transform );


		m_listSelect.RemoveLast();
	}
	void NewSelectionEvent (Block block, int sizeOfSelection)
	{
		// The combo index is the selection size minus one, so the first selected block (size 1)
		// uses PrefabForCombo[0].
		GameObject instance = m_pool.Spawn(  getPrefabForCombo(sizeOfSelection-1).transform ).gameObject;


		instance.transform.parent = CoreGameplay.Instance.Anchor.transform;


		// Hidden instances still stay in the list, so list positions keep matching the selection.
		if ( CombatHandler.Instance.ShouldMakeAttackFeedback( block, null, sizeOfSelection-1, sizeOfSelection, true ) )
			instance.SetActive( true );
		else
			instance.SetActive( false );


		// Only x and y follow the block; the prefab's own z is kept so the draw depth is
		// unchanged.
		instance.transform.position = new Vector3( block.Transform.position.x, block.Transform.position.y, instance.transform.position.z );
		instance.transform.localScale = new Vector2( Scale, Scale );

		Transform electro = null;
		// During fever, an electrocuted overlay is spawned as a child with zero local offset and
		// the prefab's own scale.
		if ( GameStateHandler.Instance.FeverTime.Fever  )
		{
			electro	= m_pool.Spawn(  ElectrocutedPrefab.transform, instance.transform  );
						electro.localPosition	= new Vector3( 0, 0, 0 );
						electro.localScale		= new Vector3 ( ElectrocutedPrefab.transform.localScale.x, ElectrocutedPrefab.transform.localScale.y, ElectrocutedPrefab.transform.localScale.z );
		}

		// and added to our liste
		SelectFish fish = new SelectFish();
		fish.GameObject = instance;
		fish.Eletrocuted = electro;
		m_listSelect.AddLast( fish );
	}

	void AttackStart (Block block, BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
	{
		if ( !CombatHandler.Instance.ShouldMakeAttackFeedback( block, source, indexOfSelection, sizeOfSelection, true ) )
			return;

		// A null block produces no transfer, even when feedback was requested.
		if ( block != null )
			m_listAttack.AddLast( new AttackTransfer( block.gameObject.transform.position.x,
		                                    		block.gameObject.transform.position.y, this, indexOfSelection ));
	}

	void CustomDamageEvent(int damage, bool instant, BlockBehaviour source, float x, float y) {
		if (source != null) {
			// Only burn sources produce a transfer here, using BurnDamagePrefab at the given point
			// with combo 0.
			if (source.GetType() == typeof(BurnBehaviour)) {
				m_listAttack.AddLast (new AttackTransfer (x, y, this, 0, BurnDamagePrefab));
			}
		}
	}
	// Update is called once per frame
	void Update ()
	{
		// Update the fishes bof fish

		int it = 0;
		foreach ( SelectFish fish in m_listSelect )
		{
			// Assumes CurrentlySelected holds at least as many blocks as m_listSelect, in the same
			// order.
			Block matchingBlock = CoreGameplay.Instance.Logic.BlockSelection.CurrentlySelected[it];

			fish.GameObject.transform.position = new Vector3( matchingBlock.BlockVisual.CurrentTransform.position.x, matchingBlock.BlockVisual.CurrentTransform.position.y, fish.GameObject.transform.position.z);
			fish.GameObject.transform.localScale = new Vector3( matchingBlock.BlockVisual.CurrentTransform.localScale.x, matchingBlock.BlockVisual.CurrentTransform.localScale.y, fish.GameObject.transform.localScale.z);

			it++;
		}

		foreach ( AttackTransfer transfer in m_listAttack )
		{
			transfer.Update();
		}

		// Expires transfers older than AttackDamageDelay and stops at the first younger one.
		// Example: with a delay of 0.5 s, a transfer spawned at 2.0 is removed on the first frame
		// after 2.5.
		while ( m_listAttack.Count > 0 &&
				(m_listAttack.First.Value.TimeOfBirth + CoreGameplay.Instance.EnemyDataProvider.AttackDamageDelay < Time.time ) )
		{
			AttackTransfer transfer = m_listAttack.First.Value;
			transfer.Destroy();
			m_listAttack.RemoveFirst();
		}
	}

	GameObject getPrefabForCombo(int c)
	{
		// Clamps the index: with three prefabs, combo 5 gets index 2.
		if ( c >= PrefabForCombo.Length )
		{
			return PrefabForCombo[PrefabForCombo.Length-1];
		}

		return PrefabForCombo[c];
	}

	/// <summary>
	/// One flying attack visual; the constructor spawns it, Update moves it and Destroy returns it
	/// to the pool.
	/// </summary>
	class AttackTransfer
	{
		GameObject		m_gameObject;
		Transform		m_electrocuted;
		Vector2 		m_vSrc;
		DummyAttackEffect effect;

		// This should in later stages contain the combo number to dynamicly adjust the particles
		public AttackTransfer ( float x, float y, DummyAttackEffect effect, int combonumber, GameObject customPrefab = null )
		{
			this.effect = effect;
			this.TimeOfBirth = Time.time;

			// A custom prefab replaces the combo prefab and also suppresses the fever overlay
			// below.
			m_gameObject = effect.m_pool.Spawn( (customPrefab == null) ? effect.getPrefabForCombo( combonumber ).transform : customPrefab.transform ).gameObject;
			m_gameObject.transform.parent = CoreGameplay.Instance.Anchor.transform;

			if ( GameStateHandler.Instance.FeverTime.Fever && customPrefab == null )
			{
				m_electrocuted	= effect.m_pool.Spawn(  effect.ElectrocutedPrefab.transform, m_gameObject.transform  );
				m_electrocuted.localPosition	= new Vector3( 0, 0, 0 );
				m_electrocuted.localScale		= new Vector3 ( effect.ElectrocutedPrefab.transform.localScale.x, effect.ElectrocutedPrefab.transform.localScale.y, effect.ElectrocutedPrefab.transform.localScale.z );
			}
			m_gameObject.transform.position = new Vector3( x, y, m_gameObject.transform.position.z );
			m_gameObject.transform.localScale = new Vector2( effect.Scale, effect.Scale );

			// The start point is stored after positioning, so the flight starts from (x, y) at the
			// prefab's z.
			m_vSrc = m_gameObject.transform.position;
		}

		public float TimeOfBirth{ get; set; }

		public void Update()
		{
			// ok not phisically correct but should suffice
			float curveTime = (1.0f / CoreGameplay.Instance.EnemyDataProvider.AttackDamageDelay) * ( Time.time - TimeOfBirth );

			// curveTime runs from 0 to 1 over AttackDamageDelay; with a 0.5 s delay, it is 0.5 at
			// 0.25 s after spawn. PositionDst is read every frame, so a moving destination is
			// followed.
			float x = (effect.PositionDst.transform.position.x - m_vSrc.x) * effect.Curve.Evaluate( curveTime ) + m_vSrc.x;
			float y = (effect.PositionDst.transform.position.y - m_vSrc.y) * effect.Curve.Evaluate( curveTime ) + m_vSrc.y;
			float z = m_gameObject.transform.position.z;
			m_gameObject.transform.position = new Vector3( x, y, z );
		}

		public void Destroy()
		{
			if ( m_electrocuted != null )
			{
				// Electrocuted component self destroy the gameobject after the animation
				// we are just removing the parent relation
				effect.m_pool.Despawn( m_electrocuted, effect.m_pool.transform );
			}
			// The object moves back under the pool's transform before it is despawned, so it no
			// longer sits under Anchor.
			m_gameObject.transform.parent = effect.m_pool.transform;
			effect.m_pool.Despawn( m_gameObject.transform );
		}
	}

}

/// <summary>
/// Shows a single reusable sprite for the current enemy attack; a new attack restarts it from From,
/// and an enemy death hides it.
/// </summary>
public class DummyEnemyAttackEffect : MonoBehaviour
{
	public GameObject AttackSprite;
	public GameObject From;
	public GameObject To;
	public AnimationCurve Curve = AnimationCurve.Linear( 0.0f, 0.0f, 1.0f, 1.0f );

	GameObject m_gameObject;
	float m_fAttackStarted;
	Enemy m_currentEnemy;

	void Start ()
	{
		m_gameObject = Instantiate( AttackSprite ) as GameObject;
		m_gameObject.transform.parent = CoreGameplay.Instance.Anchor.transform;
		m_gameObject.SetActive( false );

		CombatHandler.Instance.Events.EnemyStartsAttackEvent += EnemyStartsAttackEvent;
		CombatHandler.Instance.Events.EnemyDiedEvent += EnemyDiedEvent;
	}

	void OnDestroy( )
	{
		if ( CombatHandler.Instance != null )
		{
			CombatHandler.Instance.Events.EnemyStartsAttackEvent -= EnemyStartsAttackEvent;
			CombatHandler.Instance.Events.EnemyDiedEvent -= EnemyDiedEvent;
		}
	}

	void EnemyDiedEvent( Enemy enemy, int number )
	{
		m_currentEnemy = null;
		m_gameObject.SetActive( false );
	}

	void EnemyStartsAttackEvent( Enemy enemy )
	{
		m_currentEnemy = enemy;
		m_gameObject.transform.position = From.transform.position;
		// Uses the logic clock, the same one Update reads, so the start time and the elapsed time
		// are comparable.
		m_fAttackStarted = CoreGameplay.Instance.CustomTime.Logic.Time;
		m_gameObject.SetActive( true );
	}

	// Update is called once per frame
	void Update ()
	{
		if ( m_currentEnemy == null )
			return;

		float now = CoreGameplay.Instance.CustomTime.Logic.Time;
		// Example: with AttackRate 2, curveTime is 0.5 one second after the attack starts.
		float curveTime = (1.0f / m_currentEnemy.AttackRate) * ( now - m_fAttackStarted );

		float x = (To.transform.position.x - From.transform.position.x) * Curve.Evaluate( curveTime ) + From.transform.position.x;
		float y = (To.transform.position.y - From.transform.position.y) * Curve.Evaluate( curveTime ) + From.transform.position.y;
		m_gameObject.transform.position = new Vector3( x, y, m_gameObject.transform.position.z );

		// attack reached its target
		if ( m_fAttackStarted + m_currentEnemy.AttackRate <= CoreGameplay.Instance.CustomTime.Logic.Time )
		{
			// The sprite is hidden once AttackRate has elapsed since the attack started.
			m_gameObject.SetActive( false );
			m_currentEnemy = null;
		}
	}
}
