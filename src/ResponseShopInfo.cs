using System;
using Priberen.MobileFramework;

/// <summary>
/// Shop reply holding the current event's details, trades and in-app offers.
/// </summary>
public class ResponseShopInfo : PMFNetResponseData
{
    public bool RunningEvent
    {
        get
        {
            // True only when the title contains non-whitespace, so null, "" and "  " all mean no
            // running event.
            return EventTitle != null && EventTitle.Trim().Length > 0;
        }
    }
    public string EventTitle;
    public string EventDescription;
    public string EventId;
    public string Image;
    public ResponseTrade[] Trades = new ResponseTrade[0];
    public ResponseIAPInfo[] IAPs = new ResponseIAPInfo[0];
}
