/// <summary>
/// Error numbers of the server's answers (PMFNetResponse.Error).
/// </summary>
public enum ErrorCode
{
	NO_SESSION = 1,
	CLIENT_ERROR = 2,
	OUTDATED_BINARY = 3,
	NOT_ENOUGH_TROPHIES = 4,
	FRIEND_LIST_FULL = 5,
	FRIEND_ALREADY_ADDED = 6,
	SENDING_FRIEND_REQUEST_FAILED = 7,
	NO_VALID_DAILY_CHALLENGE_GENERATED = 8,
	// loginGame answers it for a fault that does not stop the login
	LOGIN_NOT_CRITICAL = 14,
	// pmf_disconnect_account: the account was not connected, so it is gone as wished
	ACCOUNT_NOT_CONNECTED = 41,
	TRADE_CURRENCY_INSUFFICIENT = 128,
	// gifts, gift requests and invites wait for their cooldown
	ACTION_COOLDOWN = 132
}

public enum NetErrors
{
	TradeUnaffordable = ErrorCode.TRADE_CURRENCY_INSUFFICIENT
}

/// <summary>
/// Kinds of faults the client reports itself; the number is the server's error number.
/// </summary>
public enum ExceptionType
{
	CLIENT_SCRIPT_ERROR = ErrorCode.CLIENT_ERROR
}
