/*
 * Request body for the ad_reward call, carrying the ad type's enum name and a fixed platform
 * string.
 */
using Priberen.MobileFramework;

public class NetRequestAdData : PMFNetRequestData
{
    public string AdType;
    public string Platform;

    public NetRequestAdData()
    {
    }

    public static NetRequestAdData Create(AdTypes adType)
    {
        return new NetRequestAdData { AdType = adType.ToString(), Platform = "android" };
    }

}
