// Stands in for plug-ins whose namespaces the game's scripts import but take no type from: each namespace only
// exists, with one internal placeholder type as C# needs.
namespace DarkTonic.MasterAudio { internal static class Placeholder { } }
namespace Keiwando.BigInteger { internal static class Placeholder { } }
namespace TAdvanced.Serialization { internal static class Placeholder { } }
namespace CielaSpike { internal static class Placeholder { } }
