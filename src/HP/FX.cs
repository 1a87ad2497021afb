/*
 * Effect prefab paths, joined from a folder prefix at compile time.
 */
namespace HP
{
    public class FX
    {
        public class Worldmap
        {
            const string Prefix = "MenuWorldmap/FX/";
            public const string LevelUnlock = Prefix + "FX_Worldmap_LevelUnlock";
        }
    }
}
