/// <summary>
/// The avatar's values for one game: its damage and score, its hit points (rounds), its sidekicks
/// and items. Multipliers by chain position reuse their last entry.
/// </summary>
public class AvatarDataProvider
{
	public AvatarDataProvider()
	{
		DamageValue = 1.0f;
		ScoreValue = 1.0f;
		NumberOfRounds = 10;
		MySidekickIndex = -1;
		FriendSidekickIndex = -1;
		SidekickAttackStrength = new int[0];
		SidekickScoreValue = new int[0];
		SidekickTexture = new Sidekicks.Type[0];
		ActiveItems = new Items.Type[0];
		QualityOfTheItems = new Items.Quality[0];
		BlockDamageMultiplier = new float[] { 1.0f };
		BlockScoreMultiplier = new float[] { 1.0f };
	}

	public float DamageValue { get; set; }
	public float ScoreValue { get; set; }
	public float SidekickAttackTime { get; set; }
	public int NumberOfRounds { get; set; }
	public int MySidekickIndex { get; set; }
	public int FriendSidekickIndex { get; set; }
	public int[] SidekickAttackStrength { get; set; }
	public int[] SidekickScoreValue { get; set; }
	public Sidekicks.Type[] SidekickTexture { get; set; }
	public Items.Type[] ActiveItems { get; set; }
	public Items.Quality[] QualityOfTheItems { get; set; }
	public float[] BlockDamageMultiplier { get; set; }
	public float[] BlockScoreMultiplier { get; set; }
}
