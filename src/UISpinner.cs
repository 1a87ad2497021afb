/*
 * Drop-down spinner built on NGUI. An activate button opens a scroll list of buttons, and
 * centering a child raises OnSelected. Opening schedules a widened clip region and an idle
 * auto-close. Dragging cancels the auto-close, and stopping re-schedules it. Closing shrinks the
 * clip region back to one row. UpdateColliders makes either the list buttons or the activate
 * button clickable, never both. SetElements reuses, adds or deactivates buttons to match a list of
 * names.
 */
using System;
using System.Linq;

using UnityEngine;


public class UISpinner : MonoBehaviour
{
	[SerializeField] private float m_fIdleWaitToClose = .5f;
	[SerializeField] private float m_fWaitAfterSelectionToClose = 0;
	[SerializeField] private UIButton m_buttonPrefab;
	[SerializeField] private UIButton m_buttonActivate;
	[SerializeField] private UIScrollView m_scrollContainer;
	[SerializeField] private UIPlayAnimation m_playAnimationScript;
	[SerializeField] private UIGrid m_gridButtonAnchor;
	[SerializeField] Color m_defaultColor = Color.white;
	[SerializeField] Color m_disabledColor = Color.gray;
	[SerializeField] UISprite m_spriteBackground;
	[SerializeField] UISprite m_spriteHighlight;
	Boolean m_bDisabled;
	public event Action<GameObject> OnSelected;

	private UIButton[] m_arrScrollViewButtons;
	private Boolean m_bOpened;

	public UISpinner()
	{ }

	public Boolean Disabled
	{
		get
		{
			return m_bDisabled;
		}
		set
		{
			m_bDisabled = value;

			// Close runs first because its collider update turns the activate collider on, and the
			// next line must then switch it off for the disabled state.
			if (value == true)
				Close();

			m_buttonActivate.collider.enabled = value == false;
			m_buttonActivate.SetState( value == true ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, true );
			m_spriteHighlight.color = value == true ? m_disabledColor : m_defaultColor;
		}
	}

	void Start()
	{
		if ( m_arrScrollViewButtons == null )
			m_arrScrollViewButtons = m_gridButtonAnchor.GetComponentsInChildren<UIButton>();

		// m_bOpened is set to true first so that Close plays the closing animation and sets the
		// colliders for the closed state.
		m_bOpened = true;
		Close();

		SetInitState();

		
		m_gridButtonAnchor.GetComponent<UICenterOnChild>().onCenter += Grid_OnCenter;
		m_scrollContainer.onDragStarted += ScrollContainer_OnDragStarted;
		m_scrollContainer.onStoppedMoving += ScrollContainer_OnStoppedMoving;
	}

	protected virtual void SetInitState()
	{
		// remove clip softness of panel to make sure it perfectly matches size of content
		UIPanel panel = m_scrollContainer.GetComponent<UIPanel>();
		panel.clipSoftness = new Vector2( 0, 0 );
		Vector4 region = panel.baseClipRegion;
		// A clip height of 72 leaves one row visible; Close uses the same value and UpdateClipping
		// widens it to 299.
		region.w = 72;
		panel.baseClipRegion = region;

		// The background starts squashed to almost zero height.
		m_spriteBackground.cachedTransform.localScale = new Vector3( 1, 0.001f, 1 );
	}

	void OnDestroy()
	{
		if ( m_scrollContainer )
		{
			m_scrollContainer.onDragStarted -= ScrollContainer_OnDragStarted;
			m_scrollContainer.onStoppedMoving -= ScrollContainer_OnStoppedMoving;
		}
		if ( m_gridButtonAnchor )
		{
			var center = m_gridButtonAnchor.GetComponent<UICenterOnChild>();
			if ( center )
				center.onCenter -= Grid_OnCenter;
		}
	}

	void Grid_OnCenter(GameObject centeredObject)
	{
		if ( OnSelected != null )
			OnSelected(centeredObject);
	}

	void ScrollContainer_OnDragStarted()
	{
		CancelInvoke("Close");
	}

	void ScrollContainer_OnStoppedMoving()
	{
		CancelInvoke("Close");
		// Invoke and CancelInvoke work by method name, so renaming Close or UpdateClipping would
		// silently stop these scheduled calls.
		Invoke("Close", m_fWaitAfterSelectionToClose);
	}

	public void Open()
	{
		// The open animation plays only when going from closed to open.
		if ( m_bOpened == false )
		{
			m_playAnimationScript.Play(true);
		}

		m_bOpened = true;
		UpdateColliders();
		this.CancelInvoke( "Close" );
		this.CancelInvoke( "UpdateClipping");
		// The clip region widens after 0.3 s, and the spinner closes after m_fIdleWaitToClose
		// unless a drag cancels it.
		this.Invoke( "UpdateClipping", .3f );
		this.Invoke("Close", m_fIdleWaitToClose);

		m_scrollContainer.UpdatePosition();
	}

	public void Close()
	{
		if ( m_bOpened == true )
		{
			m_playAnimationScript.Play(false);
		}

		m_bOpened = false;
		UpdateColliders();

		this.CancelInvoke( "UpdateClipping" );
		UIPanel panel = m_scrollContainer.GetComponent<UIPanel>();
		Vector4 region = panel.baseClipRegion;
		region.w = 72;
		panel.baseClipRegion = region;
	}

	public void Toggle()
	{
		if ( m_bOpened == true )
			Close();
		else
			Open();
	}

	private void UpdateColliders()
	{
		foreach( var button in m_arrScrollViewButtons )
		{
			button.collider.enabled = m_bOpened;
		}

		m_buttonActivate.collider.enabled = !m_bOpened;
	}

	public void AddElement(UIButton button)
	{
		// Add new to container
		m_gridButtonAnchor.AddChild(button.transform, true);
		button.transform.localScale = Vector3.one;			// For some bizarre reason, it doesn't always get set to one
		button.GetComponent<UIDragScrollView>().scrollView = m_scrollContainer;

		// add to array (copy)
		var arrCopy = m_arrScrollViewButtons == null ? new UIButton[1] : new UIButton[m_arrScrollViewButtons.Length+1];
		for ( int idx = 0; idx < arrCopy.Length; ++idx )
		{
			if ( idx == arrCopy.Length-1 )
				arrCopy[idx] = button;
			else
				arrCopy[idx] = m_arrScrollViewButtons[idx];
		}
		m_arrScrollViewButtons = arrCopy;

		// update
		m_scrollContainer.UpdatePosition();
	}

	private UIButton SetElement( int index, string newName )
	{
		// Returns null when the index is past the end of the array.
		if ( index >= m_arrScrollViewButtons.Length )
			return null;

		//the button must be reactivated in case it had been disabled
		UIButton button = m_arrScrollViewButtons[index];
		button.gameObject.SetActive(true);
		button.gameObject.name = newName;
		return button;
	}

	public void SetElements( string[] buttonNames, Boolean setNameAsText = true, Boolean order = true )
	{
		if (order)
		{
			buttonNames = (from str in buttonNames orderby str select str).ToArray();
		}

		if ( m_arrScrollViewButtons == null )
			m_arrScrollViewButtons = new UIButton[0];

		m_scrollContainer.ResetPosition();

		UIButton button;

		// add or set missing ones
		if ( m_arrScrollViewButtons.Length < buttonNames.Length )
		{
			// Existing buttons are renamed and new ones are created for the rest, e.g. with 2
			// buttons and 5 names, firstAdditionIdx is 2, so indices 0 and 1 are reused and 2–4
			// are instantiated.
			int iNumAddition = buttonNames.Length - m_arrScrollViewButtons.Length;
			int firstAdditionIdx = buttonNames.Length - iNumAddition;
			for ( int index = 0; index < buttonNames.Length; ++index )
			{
				if ( index < firstAdditionIdx )
					button = SetElement( index, buttonNames[index] );
				else
					button = AddElement( buttonNames[index] );

				// Button names also serve as localisation keys for the label text.
				button.GetComponentInChildren<UILabel>().text = LocText.Text(buttonNames[index]);
			}
		}
		else
			// remove or clear redundant ones
			if ( m_arrScrollViewButtons.Length >= buttonNames.Length )
		{
			for ( int index = 0; index < m_arrScrollViewButtons.Length; ++index )
			{
				//if we have enough buttons, set 
				if ( index < buttonNames.Length)
				{
					button = SetElement( index, buttonNames[index] );
					button.GetComponentInChildren<UILabel>().text = LocText.Text(buttonNames[index]);
				}
				else
				{
					//in case we have more buttons than necessary, just disable them
					m_arrScrollViewButtons[index].gameObject.SetActive(false);
				}
			}
		}

		m_scrollContainer.UpdatePosition();

		if ( m_arrScrollViewButtons != null && m_arrScrollViewButtons.Length > 0 )
		{
			// Centering on the first button also raises OnSelected through the grid's center
			// callback.
			m_gridButtonAnchor.GetComponent<UICenterOnChild>().CenterOn( m_arrScrollViewButtons[0].transform );
		}
	}

	private void UpdateClipping()
	{
		m_gridButtonAnchor.enabled = true;

		UIPanel panel = m_scrollContainer.GetComponentInChildren<UIPanel>();
		Vector4 region = panel.baseClipRegion;
		// Expands the clip region to show the full list while open.
		region.w = 299;
		panel.baseClipRegion = region;
	}

	public UIButton AddElement( string buttonName = "" )
	{
		// The name is set only when one is given; otherwise the instantiated clone keeps its
		// default name.
		UIButton button = UnityEngine.Object.Instantiate( m_buttonPrefab ) as UIButton;
		if ( string.IsNullOrEmpty( buttonName ) == false )
			button.name = buttonName;

		AddElement(button);

		return button;
	}

	public void Clear()
	{
		if ( m_arrScrollViewButtons == null || m_arrScrollViewButtons.Length == 0 )
			return;

		for ( int idx = m_arrScrollViewButtons.Length-1; idx >= 0; --idx )
		{
			// Each button's object is destroyed, and the grid's child list is then cleared by
			// hand.
			UnityEngine.Object.Destroy(m_arrScrollViewButtons[idx].gameObject);
		}
		m_arrScrollViewButtons = new UIButton[0];
		
		m_gridButtonAnchor.GetChildList().Clear();

		m_scrollContainer.ResetPosition();
	}


}
