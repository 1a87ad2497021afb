/// <summary>
/// Whether the game is logged in through Facebook.
/// </summary>
public class FacebookLoginHandler
{
	static FacebookLoginHandler m_instance;

	public static FacebookLoginHandler Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new FacebookLoginHandler();
			}
			return m_instance;
		}
	}

	public bool LoggedIn { get; set; }
}
