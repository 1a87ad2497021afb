/*
 * Places one player marker on the world map, in a level's avatar slot or in one of its friend
 * slots, loads the avatar texture onto m_rendAvatar and hands its renderers to the level's parent
 * tile. The static Self points at the local player's marker and is cleared when that marker is
 * destroyed. MoveAvatar animates the marker along the shared world map spline from one level to
 * another and keeps the slot's offset from the level centre.
 */
using UnityEngine;
using System.Collections;

public class WorldmapFriend : MonoBehaviour 
{
	/////////////////////////////////////////////////////////////////////////
	// Vars

	[SerializeField]
	private Renderer m_rendAvatar;
	[SerializeField]
	private Renderer[] m_arrRenderers;
	
	private Transform m_transform;
	
	[SerializeField]
	private float m_fMovementTime = 1.5f;
	[SerializeField]
	private AnimationCurve m_animCurveMovement = AnimationCurve.EaseInOut( 0, 0, 1, 1 );

	
	/////////////////////////////////////////////////////////////////////////
	// Properties

	public Transform transform
	{
		// Hides the inherited transform with a lazily cached lookup of the GameObject's Transform.
		get {
			if( m_transform == null )
				m_transform = this.gameObject.GetComponent<Transform>();
			return m_transform;
		}
		private set {
			m_transform = value;
		}
	}

	public ClientFriend FriendItem
	{
		get;
		private set;
	}

	public static WorldmapFriend Self
	{
		get;
		private set;
	}

	void OnDestroy()
	{
		if( Self == this )
			Self = null;
	}
	
	/////////////////////////////////////////////////////////////////////////
	// Start

	public void Set (ClientFriend friend, int slot)
	{
		FriendItem = friend;
		if( friend.Self )
			Self = this;

		// Stell die Friends auf die entsprechende Position
		WorldmapLevel wLevel = WorldmapTileManager.GetLevelWithID( friend.HighestLevel );
		// The local player always takes the level's single avatar slot; everyone else uses
		// SlotsFriends[slot], so slot must be below that array's length.
		transform.position = friend.Self ? wLevel.SlotAvatar.position : wLevel.SlotsFriends[slot].position;

		// Lade alle Avatarbilder
		friend.GetAvatar( (Texture2D tx) => {
			if( m_rendAvatar != null )
				m_rendAvatar.material.mainTexture = tx;
		});
		
		// Macht das alles noch einen sichtbar
		wLevel.ParentTile.AddRenderers( m_arrRenderers );
	}

	public void SetSelf(int highestLevel)
	{
		Self = this;
		
		// Stell die Friends auf die entsprechende Position
		WorldmapLevel wLevel = WorldmapTileManager.GetLevelWithID(highestLevel);
		transform.position = wLevel.SlotAvatar.position;
		
		// Lade alle Avatarbilder
		ClientHandler.Instance.AvatarHandler.GetFriendAvatar(null, tx => { m_rendAvatar.material.mainTexture = tx; });
		
		// Macht das alles noch einen sichtbar
		wLevel.ParentTile.AddRenderers(m_arrRenderers);
	}

	public void MoveAvatar( WorldmapLevel from, WorldmapLevel to )
	{
		transform.position = from.SlotAvatar.position;
		// This offset from the level centre is added back on every step, so the marker travels
		// parallel to the spline instead of directly on it.
		Vector3 offset = from.SlotAvatar.position - from.transform.position;

		CurvySpline spline = WorldmapPathBuilder.Instance.Spline;
		float startTF = spline.GetNearestPointTF( from.transform.position );
		float endTF = spline.GetNearestPointTF( to.transform.position );

		StartCoroutine( MoveOnSpline( spline, startTF, endTF, offset ) );
	}

	IEnumerator MoveOnSpline( CurvySpline spline, float tfStart, float tfEnd, Vector3 offset )
	{
		float currentTime = 0;
		Vector3 point = Vector3.zero;
		
		// Progress is eased by m_animCurveMovement; with 1.5 s and the default ease-in-out curve,
		// at 0.75 s the curve gives 0.5, which is halfway between the two TF values.
		while( currentTime <= m_fMovementTime ) {
			point = GetPosition( spline, tfStart, tfEnd, currentTime / m_fMovementTime );
			point += offset;
			transform.position = point;
			
			currentTime += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		// The loop stops on the first frame past m_fMovementTime, so the end point is set
		// explicitly to land exactly on the target.
		point = GetPosition( spline, tfStart, tfEnd, 1 );
		point += offset;
		transform.position = point;
	}

	private Vector3 GetPosition( CurvySpline spline, float tfStart, float tfEnd, float percent )
	{
		return spline.Interpolate( Mathf.Lerp( tfStart, tfEnd, m_animCurveMovement.Evaluate( percent ) ) );
	}

	public void SetAvatarToLevel( WorldmapLevel level )
	{
		if( level == null )
			return;
		transform.position = level.SlotAvatar.position;
	}
}
