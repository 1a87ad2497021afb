using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Priberen.MobileFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The area gate's unlock and the challenge, played from the start: the start's scenes and commands, the server stand-in in-process.
/// </summary>
public sealed class AreaUnlockAndChallengeJobsTests : StartedGame
{
	[Fact]
	public void TheLockedLevelBehindTheFirstAreaGateOffersTheUnlockTrade()
	{
		WorldMap();
		// levels 1..20 won with one duck each (20 experience, the gate to level 21 asks 45)
		for (int level = 1; level <= 20; level++)
			Assert.True((bool)Post("finishGame", new { Level = level, Ducks = 1, Score = 100 })["Success"]);
		WorldMap();
		Until(() => Application.loadedLevelName == HP.Scenes.WorldMap);
		Assert.Equal(20, ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel);
		// level 20 scrolls the map to it (its info box opens: closed with the back key); level 21 sits above it
		Run("frames 30", "touch 1072 630", "frames 60", "key Escape", "frames 30");
		string shown = Run("touch 208 90", "frames 30", "show");
		Assert.True(AdditiveUI.IsUIOpen(HP.Scenes.PopupAreaUnlock), shown);
		Run("click ButtonUnlock");
		Until(() => ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == 21);
		Run("frames 30");
		Assert.False(AdditiveUI.IsUIOpen(HP.Scenes.PopupAreaUnlock));
		// the map shows level 21 open at once (under the area's reward popup), and it starts from its info box
		Assert.Contains("21 Unlocked", Run("show"));
		Run("click ButtonClose", "frames 30", "touch 208 90", "frames 60", "click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		Assert.Equal(21, ClientHandler.Instance.MainGameClient.LevelToLoad);
	}

	[Fact]
	public void AtLevel8TheChallengeIsExplained_ThenAWonLevelMovesItsProgress()
	{
		// a new guest at level 8 until the server's random challenge tracks the points a quick win makes
		int guest = 0;
		do
		{
			data = Path.Combine(root, (guest++).ToString());
			ReachLevel(8);
		}
		while (guest < 40 && (string)Post("getChallenge", null)["Data"]["getChallenge"]["TrackedMetric"] != "PointsAchieved");
		// level 1 was won before the challenge's tutorial: not counted
		Assert.Equal(0, (int)Post("getChallenge", null)["Data"]["getChallenge"]["Progress"]);
		// the friend list's tutorial comes first; the next run explains the challenge, closed with a tap
		Run("frames 90", "click ButtonFriends", "frames 30", "touch 10 10", "frames 5");
		Boot();
		Until(() => Ready && Application.loadedLevelName == HP.Scenes.WorldMap);
		Assert.Contains("Text: Challenge_Tooltip", Run("frames 30", "show"));
		Run("touch 10 10", "frames 5", "touch 640 270", "frames 30", "click ButtonPlay");
		Until(() => Application.loadedLevelName == "GameMain" && !Galvomex.LoadSceneHelper.Instance.Loading);
		Run("frames 30", "key Return");
		JToken challenge = null;
		Until(() => (int)(challenge = Post("getChallenge", null)["Data"]["getChallenge"])["Progress"] > 0);
		Assert.Equal(Math.Min((int)challenge["Goal"], ScoreHandler.Instance.Score), (int)challenge["Progress"]);
		Run("frames 200", "click ButtonLeft");
		Until(() => Application.loadedLevelName == HP.Scenes.WorldMap && !Galvomex.LoadSceneHelper.Instance.Loading);
		Assert.Equal((int)challenge["Progress"], ClientHandler.Instance.Challenge.CurrentChallenge.Progress);
	}

}
