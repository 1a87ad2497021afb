/// <summary>
/// Two values naming a platform: Facebook (0) and Twitter (1).
/// </summary>
public enum SharePlatform
{
	Facebook,
	Twitter
}
