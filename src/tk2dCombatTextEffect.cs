/*
 * Floats text popups. PushTextEffect wraps the text in a VisualRep and hands it to a DelayedAction
 * created with DisplayDuration, which Update ticks every frame. On its first update, a VisualRep
 * spawns TextPrefab from the FX pool and sets the text mesh. If Avatar is set, it takes the
 * avatar's position as its origin. It then offsets the text using the X, Y and rotation curves and
 * despawns it when finished.
 */
using UnityEngine;
using System;

public class tk2dCombatTextEffect : MonoBehaviour {

	private class VisualRep : DelayedAction.Action
	{
		public Transform m_transform;

		public tk2dCombatTextEffect Handler
		{
			get;
			set;
		}

		public string Text
		{
			get;
			set;
		}

		public Vector3 Origin
		{
			get;
			set;
		}

		public override void Start()
		{
			base.Start();
		}

		public override void Update()
		{
			base.Update();

			if (m_transform == null)
			{
				// Ok we create the vis rep + init the text field
				m_transform = PathologicalGames.PoolManager.Pools["FX"].Spawn(Handler.TextPrefab.transform);

				// The avatar's position replaces the Origin passed to PushTextEffect.
				if (Handler.Avatar != null)
					Origin = Handler.Avatar.transform.position;
				m_transform.gameObject.GetComponent<tk2dTextMesh>().text = Text;
			}

			// ok not phisically correct but should suffice
			float curveTime = (1.0f / Handler.DisplayDuration) * ( Time.time - StartTime );


			// calculate x value
			float x = Handler.PositionX.Evaluate( curveTime ) * Handler.PositionXScale;

			// calculate y value
			float y = Handler.PositionY.Evaluate( curveTime ) * Handler.PositionYScale;

			// calculate rotation value
			float rotation = Handler.Rotation.Evaluate( curveTime ) * Handler.RotationScale;


			// curveTime goes from 0 to 1 over DisplayDuration; with a 1 s duration, 0.5 s in, the
			// x offset is PositionX(0.5) times PositionXScale.
			m_transform.position = new Vector3( Origin.x + x, Origin.y + y, Origin.z );
			m_transform.rotation = Quaternion.AngleAxis( rotation, new Vector3( 0, 0, 1 ) );
		}

		public override void Finished()
		{
			base.Finished();
			PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["FX"];
			pool.Despawn(m_transform, pool.transform );
		}
	}
	public GameObject Avatar;
	public GameObject TextPrefab;

	// see how long it should be displayed
	public float DisplayDuration = 1.0f;

	public float PositionXScale = 1.0f;
	public AnimationCurve PositionX = AnimationCurve.Linear( 0f, 0f, 1f, 1f );

	public float PositionYScale = 1.0f;
	public AnimationCurve PositionY = AnimationCurve.Linear( 0f, 0f, 1f, 1f );

	public AnimationCurve Rotation = AnimationCurve.Linear( 0f, 0f, 1f, 1f );
	public float RotationScale;

	private DelayedAction m_delayHandler;

	// Use this for initialization
	public virtual void Start () {
		// m_delayHandler is created here, so Start must run before any PushTextEffect call.
		m_delayHandler = new DelayedAction( DisplayDuration );
	}

	public void PushTextEffect( string text, Vector3 position  )
	{
		VisualRep action = new VisualRep();

		action.Handler	= this;
		action.Text		= text;
		action.Origin	= position;
		m_delayHandler.Start( action );
	}

	public void PushTextEffect( string text )
	{
		// Uses a zero origin, which the avatar's position replaces when Avatar is set.
		PushTextEffect( text, new Vector3() );
	}



	// Update is called once per frame
	public virtual void Update()
	{
		m_delayHandler.Update();
	}
}
