/*
 * Gathers sound effect asset paths in nested classes, one per screen or area. Each path joins the
 * shared SFX.Path, that class's own private Subfolder and a file name at compile time, so
 * Debrief.DuckRise becomes "Sounds/SFX/Debrief/Duck_Rise". Where there are several numbered
 * variants, a static readonly array lists them in order so a caller can pick one by index. A few
 * float constants sit beside the paths as tuning values and are not paths.
 */
namespace HP
{
    public class SFX
    {
        /// <summary>
        /// Root of every path below, so changing it moves all SFX constants at once. It must keep
        /// its trailing slash because each subfolder is appended to it directly.
        /// </summary>
        public const string Path = "Sounds/SFX/";

        /// <summary>
        /// Subfolder is private to each nested class, so every class can reuse the same name with
        /// its own folder. The constants reach the outer Path because a nested class can use
        /// members of its enclosing class.
        /// </summary>
        public class Debrief
        {
	        const string Subfolder = "Debrief/";
	        /// <summary>
	        /// Three duck cues and two event cues, all under Sounds/SFX/Debrief/.
	        /// </summary>
	        public const string DuckAddToLevel = Path + Subfolder + "Duck_Add_To_Level";
	        public const string DuckRise = Path + Subfolder + "Duck_Rise";
	        public const string DuckSwim = Path + Subfolder + "Duck_Swim";
            public const string EventKnockOut = Path + Subfolder + "Event_Knock_Out";
	        public const string EventNewHighscore = Path + Subfolder + "Event_New_Highscore";
        }

        /// <summary>
        /// Two social energy sounds under Friendlist/, with no variant array.
        /// </summary>
        public class Friendlist
        {
	        const string Subfolder = "Friendlist/";
	        /// <summary>
	        /// For example, the send cue resolves to "Sounds/SFX/Friendlist/Social_Energy_Send".
	        /// </summary>
	        public const string SocialEnergyRequest = Path + Subfolder + "Social_Energy_Request";
	        public const string SocialEnergySend = Path + Subfolder + "Social_Energy_Send";
        }
        
        /// <summary>
        /// Paths under General/ for event, message, resource and UI sounds. Each is a single file
        /// with no variant list.
        /// </summary>
        public class General
        {
	        const string Subfolder = "General/";
	        public const string EventDailyChallengeWon = Path + Subfolder + "Event_Daily_Challenge_Won";
	        public const string EventGetReward = Path + Subfolder + "Event_Get_Reward";
	        public const string EventTournamentOver= Path + Subfolder + "Event_Tournament_Over";
	        public const string EventTournamentWon = Path + Subfolder + "Event_Tournament_Won";
	        public const string MessageAcceptItem = Path + Subfolder + "Message_Accept_Item";
	        public const string MessageNotification = Path + Subfolder + "Message_Notification";
	        /// <summary>
	        /// Resource cues for hard buy, soft buy, life buy and life recover.
	        /// </summary>
	        public const string RessourceHardBuy = Path + Subfolder + "Ressource_Hard_Buy";            
            public const string RessourceLifeBuy = Path + Subfolder + "Ressource_Life_Buy";
	        public const string RessourceLifeRecover = Path + Subfolder + "Ressource_Life_Recover";
	        public const string RessourceSoftBuy = Path + Subfolder + "Ressource_Soft_Buy";
	        public const string UIButtonClick = Path + Subfolder + "UI_Button_Click";
	        public const string UIButtonDisabled = Path + Subfolder + "UI_Button_Disabled";
	        /// <summary>
	        /// Dialog open and close cues, kept beside the button click and disabled cues above.
	        /// </summary>
	        public const string UIDialogClose = Path + Subfolder + "UI_Dialog_Close";
	        public const string UIDialogOpen = Path + Subfolder + "UI_Dialog_Open";
        }

        /// <summary>
        /// Paths under Itemshop/. Code refers to them by member name, but only the string value
        /// decides which file is used.
        /// </summary>
        public class Itemshop
        {
	        const string Subfolder = "Itemshop/";
	        public const string ItemBuy = Path + Subfolder + "Item_Buy";
	        public const string ItemSell = Path + Subfolder + "Item_Sell";
	        public const string StartMaingame = Path + Subfolder + "Item_Sell";
        }

        /// <summary>
        /// The largest group, all under Maingame/. It holds battle voice, bubble, combo block,
        /// item, special block and mode sounds, plus two float tuning values.
        /// </summary>
        public class Maingame
        {
	        const string Subfolder = "Maingame/";

	        public const string AvatarLowLife = Path + Subfolder + "Life_Low";
	        /// <summary>
	        /// Three numbered variants, also gathered into BattleDamageiconsFly just below. A
	        /// fourth file needs both a new constant and a new array entry.
	        /// </summary>
	        public const string BattleDamageiconsFly1 = Path + Subfolder + "Battle_Damageicons_Fly1";
	        public const string BattleDamageiconsFly2 = Path + Subfolder + "Battle_Damageicons_Fly2";
	        public const string BattleDamageiconsFly3 = Path + Subfolder + "Battle_Damageicons_Fly3";
			/// <summary>
			/// Static readonly fixes the array reference, not its contents. Any code can still
			/// replace an element, and that changes the sound for every later reader.
			/// </summary>
			public static readonly string[] BattleDamageiconsFly = new string[] { BattleDamageiconsFly1, BattleDamageiconsFly2, BattleDamageiconsFly3};
            /// <summary>
            /// Six enemy attack variants, numbered 1 to 6 and listed in that order in
            /// BattleEnemyAttack, so index 0 is Attack1.
            /// </summary>
            public const string BattleEnemyAttack1 = Path + Subfolder + "Battle_Enemy_Attack1";
	        public const string BattleEnemyAttack2 = Path + Subfolder + "Battle_Enemy_Attack2";
	        public const string BattleEnemyAttack3 = Path + Subfolder + "Battle_Enemy_Attack3";
            public const string BattleEnemyAttack4 = Path + Subfolder + "Battle_Enemy_Attack4";
            public const string BattleEnemyAttack5 = Path + Subfolder + "Battle_Enemy_Attack5";
            public const string BattleEnemyAttack6 = Path + Subfolder + "Battle_Enemy_Attack6";
			public static readonly string[] BattleEnemyAttack = new string[] { BattleEnemyAttack1, BattleEnemyAttack2, BattleEnemyAttack3, BattleEnemyAttack4, BattleEnemyAttack5, BattleEnemyAttack6};
            /// <summary>
            /// Each voice set (Female, Kid, Male) has the same layout: one Die, one Dodge1, six
            /// critical hits and six normal hits. Only the two hit groups have arrays.
            /// </summary>
            public const string BattleFemaleDie = Path + Subfolder + "Battle_Female_Die";
	        public const string BattleFemaleDodge1 = Path + Subfolder + "Battle_Female_Dodge1";
	        public const string BattleFemaleHitCritical1 = Path + Subfolder + "Battle_Female_Hit_Critical1";
	        public const string BattleFemaleHitCritical2 = Path + Subfolder + "Battle_Female_Hit_Critical2";
	        public const string BattleFemaleHitCritical3 = Path + Subfolder + "Battle_Female_Hit_Critical3";
	        public const string BattleFemaleHitCritical4 = Path + Subfolder + "Battle_Female_Hit_Critical4";
	        public const string BattleFemaleHitCritical5 = Path + Subfolder + "Battle_Female_Hit_Critical5";
	        public const string BattleFemaleHitCritical6 = Path + Subfolder + "Battle_Female_Hit_Critical6";
			/// <summary>
			/// Array order follows the numbering, so index 0 is Critical1 and index 5 is Critical6.
			/// </summary>
			public static readonly string[] BattleFemaleHitCritical = new string[] { BattleFemaleHitCritical1, BattleFemaleHitCritical2, BattleFemaleHitCritical3, BattleFemaleHitCritical4, BattleFemaleHitCritical5, BattleFemaleHitCritical6};
	        public const string BattleFemaleHit1 = Path + Subfolder + "Battle_Female_Hit1";
	        public const string BattleFemaleHit2 = Path + Subfolder + "Battle_Female_Hit2";
	        public const string BattleFemaleHit3 = Path + Subfolder + "Battle_Female_Hit3";
	        public const string BattleFemaleHit4 = Path + Subfolder + "Battle_Female_Hit4";
	        public const string BattleFemaleHit5 = Path + Subfolder + "Battle_Female_Hit5";
	        public const string BattleFemaleHit6 = Path + Subfolder + "Battle_Female_Hit6";
			public static readonly string[] BattleFemaleHit = new string[] { BattleFemaleHit1, BattleFemaleHit2, BattleFemaleHit3, BattleFemaleHit4, BattleFemaleHit5, BattleFemaleHit6};
	        /// <summary>
	        /// Kid voice set, laid out like the Female set above, so the same index picks the same
	        /// variant number.
	        /// </summary>
	        public const string BattleKidDie = Path + Subfolder + "Battle_Kid_Die";
	        public const string BattleKidDodge1 = Path + Subfolder + "Battle_Kid_Dodge1";
	        public const string BattleKidHitCritical1 = Path + Subfolder + "Battle_Kid_Hit_Critical1";
	        public const string BattleKidHitCritical2 = Path + Subfolder + "Battle_Kid_Hit_Critical2";
	        public const string BattleKidHitCritical3 = Path + Subfolder + "Battle_Kid_Hit_Critical3";
	        public const string BattleKidHitCritical4 = Path + Subfolder + "Battle_Kid_Hit_Critical4";
	        public const string BattleKidHitCritical5 = Path + Subfolder + "Battle_Kid_Hit_Critical5";
	        public const string BattleKidHitCritical6 = Path + Subfolder + "Battle_Kid_Hit_Critical6";
			public static readonly string[] BattleKidHitCritical = new string[] { BattleKidHitCritical1, BattleKidHitCritical2, BattleKidHitCritical3, BattleKidHitCritical4, BattleKidHitCritical5, BattleKidHitCritical6};
	        public const string BattleKidHit1 = Path + Subfolder + "Battle_Kid_Hit1";
	        public const string BattleKidHit2 = Path + Subfolder + "Battle_Kid_Hit2";
	        public const string BattleKidHit3 = Path + Subfolder + "Battle_Kid_Hit3";
	        public const string BattleKidHit4 = Path + Subfolder + "Battle_Kid_Hit4";
	        public const string BattleKidHit5 = Path + Subfolder + "Battle_Kid_Hit5";
	        public const string BattleKidHit6 = Path + Subfolder + "Battle_Kid_Hit6";
			public static readonly string[] BattleKidHit = new string[] { BattleKidHit1, BattleKidHit2, BattleKidHit3, BattleKidHit4, BattleKidHit5, BattleKidHit6};
	        /// <summary>
	        /// Male voice set with the same six-plus-six layout, so the three sets share their
	        /// index ranges.
	        /// </summary>
	        public const string BattleMaleDie = Path + Subfolder + "Battle_Male_Die";
	        public const string BattleMaleDodge1 = Path + Subfolder + "Battle_Male_Dodge1";
	        public const string BattleMaleHitCritical1 = Path + Subfolder + "Battle_Male_Hit_Critical1";
	        public const string BattleMaleHitCritical2 = Path + Subfolder + "Battle_Male_Hit_Critical2";
	        public const string BattleMaleHitCritical3 = Path + Subfolder + "Battle_Male_Hit_Critical3";
	        public const string BattleMaleHitCritical4 = Path + Subfolder + "Battle_Male_Hit_Critical4";
	        public const string BattleMaleHitCritical5 = Path + Subfolder + "Battle_Male_Hit_Critical5";
	        public const string BattleMaleHitCritical6 = Path + Subfolder + "Battle_Male_Hit_Critical6";
			public static readonly string[] BattleMaleHitCritical = new string[] { BattleMaleHitCritical1, BattleMaleHitCritical2, BattleMaleHitCritical3, BattleMaleHitCritical4, BattleMaleHitCritical5, BattleMaleHitCritical6};
	        public const string BattleMaleHit1 = Path + Subfolder + "Battle_Male_Hit1";
	        public const string BattleMaleHit2 = Path + Subfolder + "Battle_Male_Hit2";
	        public const string BattleMaleHit3 = Path + Subfolder + "Battle_Male_Hit3";
	        public const string BattleMaleHit4 = Path + Subfolder + "Battle_Male_Hit4";
	        public const string BattleMaleHit5 = Path + Subfolder + "Battle_Male_Hit5";
	        public const string BattleMaleHit6 = Path + Subfolder + "Battle_Male_Hit6";
			public static readonly string[] BattleMaleHit = new string[] { BattleMaleHit1, BattleMaleHit2, BattleMaleHit3, BattleMaleHit4, BattleMaleHit5, BattleMaleHit6};
	        /// <summary>
	        /// Four single-file bubble sounds. BubbleTap sits next to the float constant that
	        /// follows.
	        /// </summary>
	        public const string BubbleBurst = Path + Subfolder + "Bubble_Burst";
	        public const string BubbleFall = Path + Subfolder + "Bubble_Fall";
	        public const string BubbleSpawn = Path + Subfolder + "Bubble_Spawn";
	        public const string BubbleTap = Path + Subfolder + "Bubble_Tap";
	        /// <summary>
	        /// A float tuning value, not a path, kept beside BubbleTap. Its effect and units are
	        /// decided by the code that reads it.
	        /// </summary>
	        public const float BubbleTapPitchStrength = 0.05f;
	        /// <summary>
	        /// Combo block paths come as an Activate, a Spawn and a Tap sound per creature; only
	        /// the shark adds swim variants.
	        /// </summary>
	        public const string ComboblockBlowfishActivate = Path + Subfolder + "Comboblock_Blowfish_Activate";
	        public const string ComboblockBlowfishSpawn = Path + Subfolder + "Comboblock_Blowfish_Spawn";
	        public const string ComboblockBlowfishTap = Path + Subfolder + "Comboblock_Blowfish_Tap";
            public const string ComboblockPlugfishActivate = Path + Subfolder + "Comboblock_Plugfish_Activate";
	        public const string ComboblockPlugfishSpawn = Path + Subfolder + "Comboblock_Plugfish_Spawn";
	        public const string ComboblockPlugfishTap = Path + Subfolder + "Comboblock_Plugfish_Tap";
	        public const string ComboblockSharkActivate = Path + Subfolder + "Comboblock_Shark_Activate";
	        public const string ComboblockSharkSwim1 = Path + Subfolder + "Comboblock_Shark_Swim1";
	        public const string ComboblockSharkSwim2 = Path + Subfolder + "Comboblock_Shark_Swim2";
	        public const string ComboblockSharkSwim3 = Path + Subfolder + "Comboblock_Shark_Swim3";
			/// <summary>
			/// Three shark swim variants in numbered order. This is the only combo block sound with
			/// an array.
			/// </summary>
			public static readonly string[] ComboblockSharkSwim = new string[] { ComboblockSharkSwim1, ComboblockSharkSwim2, ComboblockSharkSwim3};
            public const string ComboblockSharkSpawn = Path + Subfolder + "Comboblock_Shark_Spawn";
	        public const string ComboblockSharkTap = Path + Subfolder + "Comboblock_Shark_Tap";
	        /// <summary>
	        /// Fevertime start and end cues. The ambient loop is Music.Maingame.FevertimeAmbient,
	        /// under the music root instead.
	        /// </summary>
	        public const string FevertimeActivate = Path + Subfolder + "Fevertime_Activate";
	        public const string FevertimeEnd = Path + Subfolder + "Fevertime_End";
	        /// <summary>
	        /// Item sounds for missile launch, missile explosion and activation, each a single file
	        /// with no variant array.
	        /// </summary>
	        public const string ItemColorkillerMissileExplode = Path + Subfolder + "Item_Colorkiller_Missile_Explode";
	        public const string ItemColorkillerMissileLaunch = Path + Subfolder + "Item_Colorkiller_Missile_Launch";
	        public const string ItemDodgeActivate = Path + Subfolder + "Item_Dodge_Activate";
	        public const string ItemWhistleActivate = Path + Subfolder + "Item_Whistle_Activate";
	        public const string ItemblockCriticaldamageBubbleburst = Path + Subfolder + "Itemblock_Criticaldamage_Lightning";
	        public const string ItemblockCriticaldamageLightning = Path + Subfolder + "Itemblock_Criticaldamage_Lightning";
	        public const string ItemblockCrticaldamageBubbletap = Path + Subfolder + "Itemblock_Crticaldamage_Bubbletap";
	        public const string ItemblockCrticaldamageTap = Path + Subfolder + "Itemblock_Criticaldamage_Tap";
	        /// <summary>
	        /// Prism item block sounds, split into an activation cue and a tap cue.
	        /// </summary>
	        public const string ItemblockPrismActivate = Path + Subfolder + "Itemblock_Prism_Activate";
	        public const string ItemblockPrismTap = Path + Subfolder + "Itemblock_Prism_Tap";
	        public const string LifeLow = Path + Subfolder + "Life_Low";
	        /// <summary>
	        /// Countdown and level result cues, each a single file.
	        /// </summary>
	        public const string MaingameCountdownStart = Path + Subfolder + "Maingame_Countdown_Start";
	        public const string MaingameLevelLost = Path + Subfolder + "Maingame_Level_Lost";
	        public const string MaingameLevelWon = Path + Subfolder + "Maingame_Level_Won";
	        /// <summary>
	        /// Sidekick cues for activation, attack and reactivation. The equip and hire sounds are
	        /// in Sidekickshop instead.
	        /// </summary>
	        public const string SidekickActivate = Path + Subfolder + "Sidekick_Activate";
	        public const string SidekickAttack = Path + Subfolder + "Sidekick_Attack";
	        public const string SidekickReactivate = Path + Subfolder + "Sidekick_Reactivate";
	        /// <summary>
	        /// Special block paths: the atomic barrel has damage and sink sounds, ice and plating
	        /// have break sounds, the killer block has die and duplicate sounds, and the polluted
	        /// cell has activate and spawn sounds.
	        /// </summary>
	        public const string SpecialblockAtomicbarrelDealdamage = Path + Subfolder + "Specialblock_Atomicbarrel_Dealdamage";
	        public const string SpecialblockAtomicbarrelSink = Path + Subfolder + "Specialblock_Atomicbarrel_Sink";
	        public const string SpecialblockIceBreak = Path + Subfolder + "Specialblock_Ice_Break";
	        public const string SpecialblockKillerblockDie = Path + Subfolder + "Specialblock_Killerblock_Die";
	        public const string SpecialblockKillerblockDuplicate = Path + Subfolder + "Specialblock_Killerblock_Duplicate";
	        public const string SpecialblockPlatingBreak = Path + Subfolder + "Specialblock_Plating_Break";
	        public const string SpecialblocksPollutedcellActivate = Path + Subfolder + "Specialblocks_Pollutedcell_Activate";
	        public const string SpecialblocksPollutedcellSpawn = Path + Subfolder + "Specialblocks_Pollutedcell_Spawn";
	        /// <summary>
	        /// Splashtime activation and start cues. Its soundtrack is
	        /// Music.Maingame.SoundtrackSplashtime, which is not part of Music.Maingame.Soundtrack.
	        /// </summary>
	        public const string SplashtimeActivate = Path + Subfolder + "Splashtime_Activate";
	        public const string SplashtimeStart = Path + Subfolder + "Splashtime_Start";
	        /// <summary>
	        /// A float tuning value, not a path. Its effect is decided by the code that reads it.
	        /// </summary>
	        public const float EnemyHitSFXInterval = 0.5f;
        }

        /// <summary>
        /// Sidekick shop paths under Sidekickshop/, covering equip, unequip, the friend timer and
        /// two hire steps.
        /// </summary>
        public class Sidekickshop
        {
	        const string Subfolder = "Sidekickshop/";
	        public const string SidekickEquip = Path + Subfolder + "Sidekick_Equip";
	        public const string SidekickFriendTimer = Path + Subfolder + "Sidekick_Friend_Timer";
	        public const string SidekickHireStandardDice = Path + Subfolder + "Sidekick_Hire_Standard_Dice";
	        public const string SidekickHireStandardSpawn = Path + Subfolder + "Sidekick_Hire_Standard_Spawn";
	        public const string SidekickUnequip = Path + Subfolder + "Sidekick_Unequip";
        }

        /// <summary>
        /// World map paths: one ambient loop per area, an unlock cue, a path cue and a float.
        /// </summary>
        public class Worldmap
        {
            const string Subfolder = "Worldmap/";
	        public const string AmbientCapitalCity = Path + Subfolder + "Ambient_Capital_City";
	        public const string AmbientDirtyDowntown = Path + Subfolder + "Ambient_Dirty_Downtown";
	        public const string AmbientGranbury = Path + Subfolder + "Ambient_Granbury";
	        public const string AmbientHumphreydale = Path + Subfolder + "Ambient_Humphreydale";
	        public const string AmbientSwitzerland = Path + Subfolder + "Ambient_Switzerland";
			/// <summary>
			/// Lists the areas as Humphreydale, DirtyDowntown, Granbury, CapitalCity, Switzerland,
			/// not in the alphabetical order of the declarations above. This matches
			/// Music.Maingame.Soundtrack, so the same index names the same area in both arrays.
			/// </summary>
			public static readonly string[] AmbientAreas = new string[] { AmbientHumphreydale, AmbientDirtyDowntown, AmbientGranbury, AmbientCapitalCity, AmbientSwitzerland};
            public const string UnlockLevel = Path + Subfolder + "Unlock_Level";
	        public const string AddPath = Path + Subfolder + "Path_Add";
            /// <summary>
            /// A float setting, not a path. It is never concatenated, so changing it renames no
            /// file.
            /// </summary>
            public const float AmbientVolume = 1f;
        }
    }
}
