/*
 * Decides which errors the soft path drops without a popup: NO_SESSION and
 * TRADE_CURRENCY_INSUFFICIENT are always dropped, as is any error from a request name registered
 * in Init. Each entry holds a set of error codes, and an empty set matches every code for that
 * request.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class ErrorMessageWhitelist
{
    public const string WhiteListedError = "WhiteListedError";

    Dictionary<string, WhitelistEntry> m_whitelist = new Dictionary<string, WhitelistEntry>();

    public ErrorMessageWhitelist()
    {
        Init();
    }

    public void Init()
    {
        AddAllErrors(WhiteListedError);
        AddAllErrors("pmf_connect_account");
        AddAllErrors("pmf_disconnect_account");
        AddAllErrors("pmf_create_guest_account");
        AddAllErrors("getChallenge");
        AddAllErrors("sync");
        AddAllErrors("requestGift");
        AddAllErrors("sendGift");
    }

    void AddAllErrors(string request)
    {
        // Each request name can be registered only once, because Dictionary.Add throws on a
        // repeated key.
        m_whitelist.Add(request, new WhitelistEntry());
    }

    public bool IsOnList(ClientErrorHandler.OccuredError error)
    {
        if ((ErrorCode)error.Error == ErrorCode.NO_SESSION || (ErrorCode)error.Error == ErrorCode.TRADE_CURRENCY_INSUFFICIENT)
        {
            return true;
        }

        if (!m_whitelist.ContainsKey(error.ErroneousRequest))
        {
            return false;
        }

        WhitelistEntry entry = m_whitelist[error.ErroneousRequest];
        // No codes are added to any entry here, so for a listed request every error matches.
        if (entry.m_errors.Count == 0)
        {
            return true;
        }
        return entry.m_errors.Contains(error.Error);
    }

    class WhitelistEntry
    {
        public HashSet<int> m_errors = new HashSet<int>();
    }
}
