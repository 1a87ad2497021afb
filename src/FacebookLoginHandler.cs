/// <summary>
/// Whether the player is in through a Facebook login.
/// </summary>
public class FacebookLoginHandler
{
	private static FacebookLoginHandler m_instance;

	public static FacebookLoginHandler Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new FacebookLoginHandler();
			return m_instance;
		}
	}

	public bool LoggedIn { get; set; }
}
