/*
 * Server response holding an ad cooldown length in seconds; zero or less means none.
 */
using Priberen.MobileFramework;

public class NetResponseCooldown: PMFNetResponseData {

    public int CoolDownDuration;

    public NetResponseCooldown() {}
}
