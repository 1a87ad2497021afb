/*
 * Builds music asset paths at compile time from the shared Path, a per-class Subfolder and a file
 * name, for example "Sounds/Music/Worldmap/Soundtrack_Main_Theme".
 */
namespace HP
{
    public class Music
    {
        public const string Path = "Sounds/Music/";

        public class Worldmap
        {
            const string Subfolder = "Worldmap/";

            public const string SoundtrackMainTheme = Path + Subfolder + "Soundtrack_Main_Theme";
        }

        public class Maingame
        {
            const string Subfolder = "Maingame/";

            public const string SoundtrackHumphreydale = Path + Subfolder + "Soundtrack_Humphreydale";
            public const string SoundtrackDirtyDowntown = Path + Subfolder + "Soundtrack_Dirty_Downtown";
            public const string SoundtrackGranbury = Path + Subfolder + "Soundtrack_Granbury";
            public const string SoundtrackCapitalCity = Path + Subfolder + "Soundtrack_Capital_City";
            public const string SoundtrackSwitzerland = Path + Subfolder + "Soundtrack_Switzerland";
            public const string SoundtrackSplashtime = Path + Subfolder + "Soundtrack_Splashtime";
            public const string FevertimeAmbient = Path + Subfolder + "Fevertime_Ambient";

            /// <summary>
            /// Holds five area soundtracks in a fixed order and leaves out Splashtime and
            /// FevertimeAmbient. Readonly fixes only the array reference, so its elements can still
            /// be overwritten. A new area track must be added here as well as declared above.
            /// </summary>
            public static readonly string[] Soundtrack = new string[] { SoundtrackHumphreydale, SoundtrackDirtyDowntown, SoundtrackGranbury, SoundtrackCapitalCity, SoundtrackSwitzerland };
        }
    }
}
