/// <summary>
/// Decides whether a server request error is critical enough to queue, and returns true unless an
/// exception applies. It returns false for NO_SESSION when the framework cannot relog, for the
/// trophy and friend-list codes, for any error of "pmf_push_registration", and for one specific
/// code each on "hz_invite_friend" and "getChallenge". OUTDATED_BINARY also turns soft handling off
/// on the shared ClientErrorHandler, so it takes the fatal path.
/// </summary>
public class ErrorRequestErrorExceptions
{
    public bool IsCriticalError(string request, int error)
    {
        if ((ErrorCode)error == ErrorCode.NO_SESSION && !Priberen.MobileFramework.PMF.Instance.IsRelogPossible())
        {
            return false;
        }

        if ((ErrorCode)error == ErrorCode.OUTDATED_BINARY)
        {
            ClientErrorHandler.Instance.HandleSoft = false;
            return true;
        }

        if ((ErrorCode)error == ErrorCode.NOT_ENOUGH_TROPHIES)
        {
            return false;
        }

        if ((ErrorCode)error == ErrorCode.FRIEND_LIST_FULL)
        {
            return false;
        }

        if ((ErrorCode)error == ErrorCode.FRIEND_ALREADY_ADDED)
        {
            return false;
        }

        switch (request)
        {
            case "pmf_push_registration":
                return false;
            case "hz_invite_friend":
                if ((ErrorCode)error == ErrorCode.SENDING_FRIEND_REQUEST_FAILED)
                {
                    return false;
                }
                break;
            case "getChallenge":
                if ((ErrorCode)error == ErrorCode.NO_VALID_DAILY_CHALLENGE_GENERATED)
                {
                    return false;
                }
                break;
        }

        return true;
    }
}
