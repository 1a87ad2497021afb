using System.Collections.Generic;

/// <summary>
/// Collects what the next game starts with and sends it as "beginGame" (queued while offline); the
/// server takes the play energy and the slots' price. After Send the next game's data starts empty.
/// </summary>
public class BeginGameRequest : GameRequest<BeginGameRequestData, BeginGameRequestResponse>
{
	public const string BeginGameAction = "beginGame";

	static BeginGameRequest m_instance;

	public static BeginGameRequest Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new BeginGameRequest();
			}
			return m_instance;
		}
	}

	BeginGameRequestData m_data = new BeginGameRequestData();

	public void SetLevel(int level)
	{
		m_data.Level = level;
	}

	public void SetSelectedSlots(List<int> slots)
	{
		m_data.SelectedSlots = slots;
	}

	public void SetGotFreeItemOffer(string offer)
	{
		m_data.GotFreeItemOffer = offer;
	}

	public void SetLastItemOfferMade(string offer)
	{
		m_data.LastItemOfferMade = offer;
	}

	/// <summary>
	/// Offline the game counts as begun at once, without an answer.
	/// </summary>
	public void Send()
	{
		BeginGameRequestData data = m_data;
		m_data = new BeginGameRequestData();

		Send(BeginGameAction, data, response => response.getMessages);
	}
}
