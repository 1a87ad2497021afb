using Priberen.MobileFramework;

/// <summary>
/// Answer of "getSaveInfo": the user that owns the login ("0" = none).
/// </summary>
public class ResponseSaveInfo : PMFNetResponseData
{
	public string UserId = "0";
}
