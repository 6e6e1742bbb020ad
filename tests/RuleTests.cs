/*
 * Scenario tests that drive the built game through its own singletons, its PlayerPrefs keys and
 * the Harness command runner. They check the rules behind missions, scoring, pet paths,
 * statistics, daily and friend gifts, invites, the shop, the leaderboard, the store and small
 * parsing helpers. Most tests start with Harness.NewGame or Harness.Build, then act through c.Run
 * clicks, waits and frame counts, or set statics and prefs directly before advancing frames with
 * EngineHost. Private members are reached by reflection, so renaming them breaks these tests at
 * run time, and shared statics changed by a test are restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml.Linq;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, through the game's own classes in the built scene.</summary>
public class RuleTests
{
	/// <summary>
	/// First throws when no scene object has the name, so a renamed object fails the test at once.
	/// </summary>
	static GameObject Obj(string name) => EngineHost.SceneObjects.First(g => g.name == name);
	static string Label(string name) => Obj(name).GetComponent<Text>().text;
	/// <summary>
	/// This finds an instance method by name, public or not, and invokes it. A missing name makes
	/// GetMethod return null and the call then throws, and an overloaded name makes GetMethod
	/// ambiguous.
	/// </summary>
	static object Call(object target, string method, params object[] args) =>
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
	/// <summary>
	/// Only direct children are searched, not deeper descendants.
	/// </summary>
	static Transform Child(Transform t, string name) => Enumerable.Range(0, t.childCount).Select(t.GetChild).First(x => x.name == name);
	/// <summary>
	/// The day is formatted with DateTime.ToString in the current culture and used as the day key
	/// passed to ScoreDataManager.
	/// </summary>
	static string Day(int offset) => DateTime.Today.AddDays(offset).ToString();
	/// <summary>
	/// Builds the year;month;day text that the gift timers keep in PlayerPrefs, without zero
	/// padding.
	/// </summary>
	static string PrefDay(DateTime d) => d.Year + ";" + d.Month + ";" + d.Day;

	// ---------------- missions ----------------

	[Fact]
	public void MissionKindFollowsIdRangeAndMissionFileHasEveryKind()
	{
		Harness.NewGame();
		// The ids map to kinds by ranges 1-3, 4-6, 7-10, 11-15, 16-20, 21-22, 23-30, 31-33, 34-36,
		// 37-39, 40-42, 43-44 and 45-49. Ids 0 and 50 lie outside every range, and each range is
		// tested at both ends.
		var cases = new Dictionary<int, TypeMission>
		{
			{ 0, TypeMission.None }, { 1, TypeMission.GetScoreInOneGame }, { 3, TypeMission.GetScoreInOneGame },
			{ 4, TypeMission.GetScoreTotal }, { 6, TypeMission.GetScoreTotal }, { 7, TypeMission.GetPerfectInOneGame },
			{ 10, TypeMission.GetPerfectInOneGame }, { 11, TypeMission.GetPerfectTotal }, { 15, TypeMission.GetPerfectTotal },
			{ 16, TypeMission.GetPerfectStart }, { 20, TypeMission.GetPerfectStart }, { 21, TypeMission.GetPerfectInARow },
			{ 22, TypeMission.GetPerfectInARow }, { 23, TypeMission.PlayNumberGame }, { 30, TypeMission.PlayNumberGame },
			{ 31, TypeMission.Play1GameInTime }, { 33, TypeMission.Play1GameInTime }, { 34, TypeMission.GetAtleastScoreInMoreGame },
			{ 36, TypeMission.GetAtleastScoreInMoreGame }, // 36 is in two ranges: the first wins
			{ 37, TypeMission.PlayMoreGameInSession }, { 39, TypeMission.PlayMoreGameInSession },
			{ 40, TypeMission.PlayMoreTimeInSession }, { 42, TypeMission.PlayMoreTimeInSession },
			{ 43, TypeMission.PlayWithMorePet }, { 44, TypeMission.PlayWithMorePet },
			{ 45, TypeMission.GetAtleastScoreInLesstime }, { 49, TypeMission.GetAtleastScoreInLesstime }, { 50, TypeMission.None },
		};
		// getCurrentTypeMission is private, so it is called through reflection, and the id goes
		// into the message so a failing boundary is named.
		foreach (var c in cases)
			Assert.True(c.Value == (TypeMission)Call(QuestManager.Instance, "getCurrentTypeMission", c.Key), "id " + c.Key);

		// Every id in Mission.xml under streaming assets must fall in some range, and together the
		// ids must cover all 13 kinds other than None.
		var kinds = XElement.Load(Path.Combine(Application.streamingAssetsPath, "Mission.xml")).Elements()
			.Select(e => (TypeMission)Call(QuestManager.Instance, "getCurrentTypeMission", (int)e.Attribute("id"))).ToList();
		Assert.DoesNotContain(TypeMission.None, kinds);
		Assert.Equal(13, kinds.Distinct().Count());
	}

	/// <summary>
	/// Supplies each kind except None as one case of the theory below.
	/// </summary>
	public static IEnumerable<object[]> Kinds => Enum.GetValues(typeof(TypeMission)).Cast<TypeMission>().Where(k => k != TypeMission.None).Select(k => new object[] { k });

	// Puts the counter the kind checks at v (goals are 5; two games for the kinds that also count games).
	static void Reach(TypeMission kind, int v)
	{
		// Clock-based kinds move _startTimePlay back instead of setting a counter. One game uses v
		// seconds plus 0.2, and a session uses v minutes plus 1 second, so the elapsed time is
		// just past v.
		switch (kind)
		{
			case TypeMission.GetScoreInOneGame: Quest._scoreCount = v; break;
			case TypeMission.GetScoreTotal: PlayerPrefs.SetInt("totalScore", v); break;
			case TypeMission.GetPerfectInOneGame: Quest._perfectCount = v; break;
			case TypeMission.GetPerfectTotal: PlayerPrefs.SetInt("totalPerfectCount", v); break;
			case TypeMission.GetPerfectStart: PlayerPrefs.SetInt("perfectInStart", v); break;
			case TypeMission.GetPerfectInARow: Quest._perfectInRow = v; break;
			case TypeMission.PlayNumberGame: PlayerPrefs.SetInt("gamePlayedCount", v); break;
			case TypeMission.Play1GameInTime: Main.Instance._startTimePlay = DateTime.Now.AddSeconds(-v - 0.2); break;
			case TypeMission.GetAtleastScoreInMoreGame:
				// Storing a total of 2*v over two games gives an average of exactly v per game.
				Quest._minScore = v; PlayerPrefs.SetInt("gamePlayedCount", 2); PlayerPrefs.SetInt("totalMinScore", 2 * v); break;
			case TypeMission.PlayMoreGameInSession: Quest._gameCountInASession = v; break;
			case TypeMission.PlayMoreTimeInSession: Main.Instance._startTimePlay = DateTime.Now.AddMinutes(-v).AddSeconds(-1); break;
			case TypeMission.PlayWithMorePet: PlayerPrefs.SetInt("playWithMorePet", v); PlayerPrefs.SetInt("gamePlayedCount", 2); break;
			// The 10 seconds here match the template's _second, so only the score rate varies.
			case TypeMission.GetAtleastScoreInLesstime: Quest._scorePerSescond = v; Quest._second = 10; break;
		}
	}

	[Theory, MemberData(nameof(Kinds))]
	public void EachMissionKindCompletesOnceAtItsGoal(TypeMission kind)
	{
		Harness.NewGame();
		// The round is marked as playing, with objects initialised and the clock just started. The
		// kind and the goals are then written straight into QuestManager's statics instead of
		// being loaded.
		Main.Instance.GameStatus = GameState.Playing;
		Main.Instance.initObj = true;
		Main.Instance._startTimePlay = DateTime.Now;
		QuestManager.typeMission = kind;
		QuestManager.missions = new QuestTemplate
		{
			_id = 1, _scoreCount = 5, _perfectCount = 5, _perfectInRow = 5, _perfectStart = 5, _gamePlayedCount = 5, _timePlayed = 5,
			_minScore = 5, _mingamePlayed = 2, _gameCountInASession = 5, _timePlayInASession = 5, _playWithMorePets = 5,
			_scorePerSescond = 5, _second = 10, _description = "the goal",
		};
		// A value of 1 marks the mission as open, and completion is seen as this flag dropping to
		// 0.
		PlayerPrefs.SetInt("haveQuestUncomplete", 1);
		int points = InitScript.Mission_Complete;

		// At 4 of 5, two frames pass with no point awarded and the mission still open.
		Reach(kind, 4);
		EngineHost.Frames(2);
		Assert.Equal(points, InitScript.Mission_Complete);
		Assert.Equal(1, PlayerPrefs.GetInt("haveQuestUncomplete"));

		// At exactly 5 the mission completes once: Mission_Complete rises by one, the flag clears,
		// and the label shows the template description.
		Reach(kind, 5);
		EngineHost.Frames(3);
		Assert.Equal(points + 1, InitScript.Mission_Complete);
		Assert.Equal(0, PlayerPrefs.GetInt("haveQuestUncomplete"));
		Assert.Equal("Mission '' the goal '' completed", Label("MissionCompletedText"));
	}

	// ---------------- a round: hits, gems, paths ----------------

	// Puts the current candy on the current pet, dx off its middle, and lets the pet eat it and the next pair come.
	static void Hit(float dx)
	{
		var main = Main.Instance;
		var pet = main._currenMonster;
		int score = Main.Score;
		// A pet that has just reached a border turns away on its next Update: place the candy again until it is eaten.
		for (int i = 0; i < 3 && Main.Score == score; i++)
		{
			// Pausing the pet's tween stops it sliding away between placing the candy and the next
			// frame.
			pet.transform.DOPause();
			main._currentCandy.transform.position = pet.transform.position + new Vector3(dx, 0, 0);
			EngineHost.Frame();
		}
		// Forty frames let the pet eat and the next pair arrive, and a different _currenMonster
		// shows that the round moved on.
		EngineHost.Frames(40);
		Assert.NotSame(pet, main._currenMonster);
	}

	[Fact]
	public void PerfectHitsScoreThreeThenOneMoreEachInARowNormalOneAndEveryTenPointsAGem()
	{
		// Scoring traced: the first perfect scores 3, the second in a row 3+1 for a total of 7,
		// and the third 3+2 for 12. A normal hit scores 1 (13) and resets the row, then perfects
		// score 3 (16) and 4 (20).
		var c = Harness.NewGame();
		c.Run("click PlayBtn");
		c.Run("wait 3");
		Assert.NotNull(Main.Instance._currentCandy);
		int gems = InitScript.Gem_Count;

		Hit(0); Assert.Equal(3, Main.Score);
		Hit(0.3f); Assert.Equal(7, Main.Score);   // inside 37.5% of the pet's width: still perfect
		Hit(0); Assert.Equal(12, Main.Score);
		// Crossing 10 on the way to 12 pays one gem.
		Assert.Equal(gems + 1, InitScript.Gem_Count);
		Hit(0.8f); Assert.Equal(13, Main.Score);  // near the edge: normal, the row is broken
		Assert.Equal(0, Main.Instance.perfectCount);
		Hit(0); Assert.Equal(16, Main.Score);
		Assert.Equal(gems + 1, InitScript.Gem_Count);
		Hit(0); Assert.Equal(20, Main.Score);
		// Reaching 20 pays the second gem, while 13 and 16 paid none.
		Assert.Equal(gems + 2, InitScript.Gem_Count);
		Assert.Equal("20", Label("ScoreText"));
		// BEST_SCORE already holds 20 while the round is still running.
		Assert.Equal(20, PlayerPrefs.GetInt("BEST_SCORE"));
	}

	[Fact]
	public void PathsUnlockWithScoreAndNoDiagonalComesFirst()
	{
		Harness.NewGame();
		// A Monster prefab is loaded from Resources, and one frame lets it start before its
		// private methods are called.
		var pet = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Monster/Monster1"))).GetComponent<Monster>();
		EngineHost.Frame();
		// The path family changes every 50 points: horizontal below 50, semicircle at 50-99, oval
		// at 100-149, zigzag at 150-199 and diagonal from 200. Each boundary is tested from both
		// sides.
		var cases = new[] { (0, PathMoveAppear.Horizontal), (49, PathMoveAppear.Horizontal), (50, PathMoveAppear.SemicircleIn), (99, PathMoveAppear.SemicircleIn),
			(100, PathMoveAppear.OvanIn), (149, PathMoveAppear.OvanIn), (150, PathMoveAppear.Zigzag), (199, PathMoveAppear.Zigzag), (200, PathMoveAppear.DiagonalDown), (900, PathMoveAppear.DiagonalDown) };
		foreach (var (score, family) in cases)
		{
			Main.Score = score;
			Assert.True(family == (PathMoveAppear)Call(pet, "ChekPathMoveByScore"), "score " + score);
		}

		// Mid-screen, where every shape fits: the first path after the entry is never a diagonal, later ones can be.
		var startPath = typeof(Monster).GetField("startPath", BindingFlags.Instance | BindingFlags.NonPublic);
		// startPath is a private field that marks the first path after the entry.
		var diagonals = new[] { PathMoveAppear.DiagonalDown, PathMoveAppear.DiagonalUp };
		foreach (bool first in new[] { true, false })
		{
			startPath.SetValue(pet, first);
			// The choice is random, so 300 draws are sampled with DiagonalDown as the highest
			// family. Diagonals never appear when startPath is true, appear at least once
			// otherwise, and None is never returned.
			var picked = Enumerable.Range(0, 300).Select(_ => (PathMoveAppear)Call(pet, "generatePathByPercentAndDistancePos", PathMoveAppear.DiagonalDown, Vector3.zero)).ToList();
			Assert.Equal(!first, picked.Any(diagonals.Contains));
			Assert.DoesNotContain(PathMoveAppear.None, picked);
		}
		// When Horizontal is the highest family allowed, every draw is Horizontal.
		Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal(PathMoveAppear.Horizontal, Call(pet, "generatePathByPercentAndDistancePos", PathMoveAppear.Horizontal, Vector3.zero)));

		// Near the top, with room only below, no path rises.
		var high = new Vector3(0, Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 10)).y - 2, 0);
		// The position is two world units below the screen's top edge, measured at depth 10 from
		// the main camera. From there DiagonalDown can be drawn but DiagonalUp never is.
		var nearTop = Enumerable.Range(0, 300).Select(_ => (PathMoveAppear)Call(pet, "generatePathByPercentAndDistancePos", PathMoveAppear.DiagonalDown, high)).ToList();
		Assert.Contains(PathMoveAppear.DiagonalDown, nearTop);
		Assert.DoesNotContain(PathMoveAppear.DiagonalUp, nearTop);
	}

	// ---------------- statistics ----------------

	[Fact]
	public void ScoreDataKeepsTheSevenDaysEndingToday()
	{
		Harness.Fresh();
		var data = new GameObject("Data", typeof(ScoreDataManager)).GetComponent<ScoreDataManager>();
		EngineHost.StartScene();
		// Four days are stored, at -9, -7, -6 and -1, each keyed by the text from Day.
		data.WriteToXml(Day(-9), 4, 30, 60);
		data.WriteToXml(Day(-7), 1, 50, 50);
		data.WriteToXml(Day(-6), 2, 9, 12);
		data.WriteToXml(Day(-1), 3, 8, 20);

		// Day -9 is nine days before today and counts as old. Seen from day -3 it is only six days
		// back, so nothing qualifies and default(DateTime) comes back.
		Assert.Equal(DateTime.Today.AddDays(-9), data.GetOldDay(Day(0)));
		Assert.Equal(default(DateTime), data.GetOldDay(Day(-3)));   // nothing before day -9
		Assert.False(data.HasCurrentDay(Day(0)));

		// The old day -9 is replaced by an entry for today holding 1, 5 and 5, after which day -7
		// is the oldest stored day.
		data.RemoveCurrentDayXml(Day(-9), Day(0), 1, 5, 5);
		Assert.True(data.HasCurrentDay(Day(0)));
		Assert.False(data.HasCurrentDay(Day(-9)));
		Assert.Equal(DateTime.Today.AddDays(-7), data.GetOldDay(Day(0)));

		// Today's figures are overwritten rather than added: loading gives 2, 7 and 12, not 3, 12
		// and 17.
		data.UpdateCurrenDayXml(Day(0), 2, 7, 12);
		data.LoadTodayDataFromXml(Day(0));
		Assert.Equal((2, 7, 12), (ScoreDataManager.GamesPlayedToDays, ScoreDataManager.BestScoreToDays, ScoreDataManager.TotalScoreToDays));
		data.Load7DaysDataFromXml();   // days -6, -1 and today; day -7 is out
		// The seven-day sums are games 2+3+2 = 7, best max(9, 8, 7) = 9 and total 12+20+12 = 44.
		Assert.Equal((7, 9, 44), (ScoreDataManager.GamesPlayed7Days, ScoreDataManager.BestScore7Days, ScoreDataManager.TotalScore7Days));
		// A day with no entry loads as zeros.
		data.LoadTodayDataFromXml(Day(-2));
		Assert.Equal((0, 0, 0), (ScoreDataManager.GamesPlayedToDays, ScoreDataManager.BestScoreToDays, ScoreDataManager.TotalScoreToDays));
	}

	[Fact]
	public void StatisticsShowAveragesOfTodaySevenDaysAndAllTime()
	{
		Harness.Fresh();
		var data = new GameObject("Data", typeof(ScoreDataManager)).GetComponent<ScoreDataManager>();   // not woken: the scene is built next
		data.WriteToXml(Day(-2), 2, 20, 30);
		data.WriteToXml(Day(0), 3, 4, 6);
		// The component is destroyed before Build so that the scene's own ScoreDataManager reads
		// the two stored days.
		UnityEngine.Object.DestroyImmediate(data.gameObject);
		// All-time figures come from prefs: 100 points over 8 games, with a best of 20.
		PlayerPrefs.SetInt("TOTAL_SCORE", 100);
		PlayerPrefs.SetInt("COUNT_TIME_PLAY", 8);
		PlayerPrefs.SetInt("BEST_SCORE", 20);
		PlayerPrefs.SetInt("PREVIOUS_SCORE", 4);
		Harness.Build();

		// Today has 3 games, best 4 and total 6. Adding day -2's 2 games, best 20 and total 30
		// gives seven-day figures of 5, 20 and 36.
		Assert.Equal("3", Label("GamesPlayedTodayText"));
		Assert.Equal("5", Label("GamesPlayed7DaysText"));
		Assert.Equal("8", Label("GamesPlayedAllTimeText"));
		Assert.Equal("4", Label("BestScoreTodayText"));
		Assert.Equal("20", Label("BestScore7DaysText"));
		Assert.Equal("2", Label("AverageScoreTodayText"));     // 6 / 3
		Assert.Equal("7", Label("AverageScore7DaysText"));     // 36 / 5, not today's 6 / 5
		Assert.Equal("12", Label("AverageScoreAllTimeText"));  // 100 / 8

		// The same figures after a round ends.
		ScoreDataManager.TotalScore7Days = 50; ScoreDataManager.GamesPlayed7Days = 6;
		ScoreDataManager.TotalScoreToDays = 9; ScoreDataManager.GamesPlayedToDays = 4;
		// The event refreshes the labels from the statics just set, using integer division: 50/6 =
		// 8 and 9/4 = 2.
		Main.Instance.PostEvent(EvenID.OnCandyShootFall);
		Assert.Equal("8", Label("AverageScore7DaysText"));
		Assert.Equal("2", Label("AverageScoreTodayText"));
		Assert.Equal("BEST SCORE: 20", Label("BestScoreText"));
	}

	// ---------------- daily gift and send gift ----------------

	[Fact]
	public void DailySpinOpensOnceADay()
	{
		// With no stored gift time, getLastTimeGift returns DateTime's earliest value and the
		// wheel is open.
		var c = Harness.NewGame();
		c.Run("click InboxBtn");
		c.Run("frames 5");
		var daily = DailyGiftController.Instance;
		Assert.Equal(new DateTime(1, 1, 1), daily.getLastTimeGift());
		Assert.True(daily._spinBtn.interactable);
		Assert.Equal("Spin Now!", daily._textTime.text);

		Assert.Equal("", c.Run("click SpinBtn"));
		c.Run("frames 2");
		// Spinning stores tomorrow as year;month;day, disables the button and replaces the text
		// with an h:m:s countdown.
		Assert.Equal(PrefDay(DateTime.Now.AddDays(1)), PlayerPrefs.GetString("DAILY_GIFT_TIME"));
		Assert.Equal(DateTime.Today.AddDays(1), daily.getLastTimeGift());
		Assert.False(daily._spinBtn.interactable);
		Assert.Matches(@"^\d+h:\d+m:\d+s$", daily._textTime.text);

		// A stored day that has begun opens the wheel again.
		PlayerPrefs.SetString("DAILY_GIFT_TIME", PrefDay(DateTime.Today));
		// Toggling the panel off and on makes it read the stored day again.
		daily.gameObject.SetActive(false);
		daily.gameObject.SetActive(true);
		c.Run("frames 1");
		Assert.True(daily._spinBtn.interactable);
	}

	[Fact]
	public void SendGiftRowFollowsTheFriendsStoredDay()
	{
		Harness.NewGame();
		// The row's timer key is the DAILY_SEND_FRIENDGIFT_TIME prefix followed by the friend id
		// given to SetId.
		var row = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/SendGift/SendGiftItem"))).GetComponent<SendGiftItem>();
		PlayerPrefs.SetString("DAILY_SEND_FRIENDGIFT_TIMEf1", PrefDay(DateTime.Now.AddDays(1)));
		row.SetId("f1");
		EngineHost.Frame();
		// A stored day of tomorrow closes the row: it cannot send, the button is disabled and the
		// second state sprite is shown.
		Assert.False(row.canSend);
		Assert.False(row.sendGift.interactable);
		Assert.Same(row.sendGiftBtnState[1], row.sendGift.image.sprite);

		PlayerPrefs.SetString("DAILY_SEND_FRIENDGIFT_TIMEf1", PrefDay(DateTime.Today));
		// Setting checkSendGift to 1 makes the row recheck its stored day on the next frame, and
		// the row clears it to 0.
		PlayerPrefs.SetInt("checkSendGift", 1);
		EngineHost.Frame();
		Assert.True(row.canSend);
		Assert.True(row.sendGift.interactable);
		Assert.Equal(0, PlayerPrefs.GetInt("checkSendGift"));

		// A failed request (logged out) leaves the row open and stores nothing.
		row.SendGift();
		EngineHost.Frames(3);
		Assert.True(row.canSend);
		Assert.Equal(PrefDay(DateTime.Today), PlayerPrefs.GetString("DAILY_SEND_FRIENDGIFT_TIMEf1"));

		// Sending stores tomorrow for that friend and closes the row.
		FBController.FBLoginRead();
		// Logging in first lets the next request succeed.
		EngineHost.Frames(3);
		row.SendGift();
		EngineHost.Frames(3);
		Assert.Equal(PrefDay(DateTime.Now.AddDays(1)), PlayerPrefs.GetString("DAILY_SEND_FRIENDGIFT_TIMEf1"));
		Assert.False(row.canSend);
		Assert.False(row.sendGift.interactable);
	}

	// ---------------- invites ----------------

	[Fact]
	public void InviteRewardsOpenAtTenTwentyFortyEightyAndPayOnce()
	{
		var c = Harness.NewGame();
		// At 20 invites on opening, the thresholds 10 and 20 are open and 40 and 80 are closed.
		PlayerPrefs.SetInt("INVITED_FRIEND", 20);
		c.Run("click InviteBtn");
		c.Run("frames 10");
		var im = UnityEngine.Object.FindObjectOfType<InviteFriendManager>();
		Assert.NotNull(im);
		Func<string> open = () => string.Concat(im.InviteGift.Select(b => b.interactable ? "1" : "0"));
		Assert.Equal("1100", open());   // on opening

		// Each count is applied by posting the invite event. Thresholds 10, 20, 40 and 80 open the
		// four rewards in order, 9 opens none, and the count label follows every change.
		foreach (var (invited, expected) in new[] { (9, "0000"), (10, "1000"), (39, "1100"), (40, "1110"), (80, "1111") })
		{
			PlayerPrefs.SetInt("INVITED_FRIEND", invited);
			im.PostEvent(EvenID.OnUserInvitedFriendSuccessfully);
			Assert.True(expected == open(), invited + " invites: " + open());
			Assert.Equal(invited + " Invited", Label("InvitedCountText"));
		}

		// A reward pays only once: the second click on the 100 reward adds nothing, the 400 reward
		// brings the gain to 500, and the new total is saved to GEM_COUNT.
		int gems = InitScript.Gem_Count;
		c.Run("click InviteReward100Btn");
		c.Run("click InviteReward100Btn");
		Assert.Equal(gems + 100, InitScript.Gem_Count);
		c.Run("click InviteReward400Btn");
		Assert.Equal(gems + 500, InitScript.Gem_Count);
		Assert.Equal(gems + 500, PlayerPrefs.GetInt("GEM_COUNT"));
		// The first reward's third child is shown once it has been claimed, while the second
		// reward's stays hidden.
		Assert.True(im.InviteGift[0].transform.GetChild(2).gameObject.activeSelf);
		Assert.False(im.InviteGift[1].transform.GetChild(2).gameObject.activeSelf);
	}

	// ---------------- shop ----------------

	[Fact]
	public void ShopRefusesTooFewPointsAndPriceZeroBuysAndSelects()
	{
		var c = Harness.NewGame();
		c.Run("click ShopBtn");
		c.Run("frames 5");
		var shop = UnityEngine.Object.FindObjectOfType<CandyAndPetShopManager>();
		var candies = CandyDataManager.Instance;
		// Candies cost mission points, held in Mission_Complete, while pets cost gems.
		InitScript.Mission_Complete = 3;

		c.Run("click Candy6");                 // price 10
		c.Run("click AcceptBuyCandyBtn");
		c.Run("frames 2");
		// Three points cannot pay 10, so nothing is spent, the candy stays unowned and a notice
		// appears.
		Assert.Equal(3, InitScript.Mission_Complete);
		Assert.False(candies.CheckStatusOfCandy("Candy6"));
		Assert.Equal("Not enough mission point to buy this item !!", Label("NotificationText"));
		c.Run("click CancelBuyCandyBtn");
		c.Run("wait 1");

		c.Run("click Candy2");                 // price 2
		c.Run("click AcceptBuyCandyBtn");
		// Paying 2 of 3 leaves 1 and makes Candy2 owned, but the purchase does not change the
		// selected candy.
		Assert.Equal(1, InitScript.Mission_Complete);
		Assert.True(candies.CheckStatusOfCandy("Candy2"));
		Assert.Equal("Candy1", candies.GetCurrentSelectCandy());
		Obj("NotificationText").GetComponent<Text>().text = "";
		shop.AcceptBuy();                      // nothing waits now: price 0 is refused
		Assert.Equal(1, InitScript.Mission_Complete);
		Assert.Equal("Not enough mission point to buy this item !!", Label("NotificationText"));

		c.Run("wait 1");
		c.Run("click Candy2");                 // owned: selected
		Assert.Equal("Candy2", candies.GetCurrentSelectCandy());
		Assert.False(candies.CheckSelectOfCandy("Candy1"));
		// Selecting a candy also switches the effect read for it, here Break2, and sets its button
		// text to Select.
		Assert.Equal("Break2", candies.GetCurrentEffect(candies.GetCurrentSelectCandy()));
		Assert.Equal("Select", Obj("Candy2").transform.GetChild(1).GetChild(0).GetComponent<Text>().text);

		// Pets cost gems.
		InitScript.Gem_Count = 49;
		c.Run("click PetTabBtn");
		c.Run("click Monster2");               // price 50
		c.Run("click AcceptBuyPetBtn");
		// 49 gems is one short of the price of 50, so nothing is bought. At exactly 50 the
		// purchase goes through and leaves 0 gems.
		Assert.False(MonsterDataManager.Instance.CheckStatusOfMonster("Monster2"));
		c.Run("click CancelBuyPetBtn");
		c.Run("wait 1");
		InitScript.Gem_Count = 50;
		c.Run("click Monster2");
		c.Run("click AcceptBuyPetBtn");
		Assert.Equal(0, InitScript.Gem_Count);
		Assert.True(MonsterDataManager.Instance.CheckStatusOfMonster("Monster2"));
		c.Run("wait 1");
		c.Run("click Monster2");
		Assert.Equal("Monster2", MonsterDataManager.Instance.GetCurrentSelectMonster());
	}

	// ---------------- leaderboard ----------------

	[Fact]
	public void LeaderboardListsTopRowsAndThePlayersOwnRow()
	{
		Harness.Fresh();
		// The player's row is matched by device identifier. The seed gives the player 60 points
		// against eleven others scoring 100 to 110, so the player ranks 12th.
		string me = SystemInfo.deviceUniqueIdentifier;
		var seed = Enumerable.Range(0, 11).Select(i => "{\"id\":\"p" + i + "\",\"name\":\"P" + i + "\",\"score\":" + (100 + i) + "}").ToList();
		seed.Add("{\"id\":\"" + me + "\",\"name\":\"Me\",\"score\":60}");
		string seedFile = Path.Combine(Application.persistentDataPath, "seed.json");
		File.WriteAllText(seedFile, "[" + string.Join(",", seed) + "]");
		// Binding to port 0 asks the OS for a free port, which is read and released so the local
		// server can take it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		// LeaderboardServer serves the seed file at that url until it is stopped.
		var server = new LeaderboardServer(url, seedFile);
		server.Start();
		try
		{
			HTTPControllerScript.url = url;
			PlayerPrefs.SetInt("BEST_SCORE", 40);
			// The stored best of 40 is below the server's 60, so the server value replaces it and
			// is saved.
			var c = Harness.Build();
			c.Run("click LeaderboardBtn");
			c.Run("frames 10");
			var board = UnityEngine.Object.FindObjectOfType<GlobalLBManager>();
			Assert.Equal("12", board._meRankText.text);
			Assert.Equal("Guest", board._meNameText.text);   // the name just submitted
			Assert.Equal("60", board._meScoreText.text);
			Assert.Equal(60, PlayerPrefs.GetInt("BEST_SCORE"));   // raised from the server
			// Only ranks 1 to 10 fill the grid, highest first, with P10 at 110 on top and P1 at
			// 101 last. P0 and the player fall outside it.
			Assert.Equal(10, board._grid.childCount);             // ranks 1 to 10
			Assert.Equal("P10", Child(board._grid.GetChild(0), "PlayerName").GetComponent<Text>().text);
			Assert.Equal("P1", Child(board._grid.GetChild(9), "PlayerName").GetComponent<Text>().text);

			// A reply without the player's row leaves the own row empty and the best score alone.
			board._meRankText.text = board._meNameText.text = board._meScoreText.text = "";
			PlayerPrefs.SetInt("BEST_SCORE", 40);
			// The false argument yields a reply without the player's row, as the check on data
			// confirms.
			board.StartCoroutine(HTTPControllerScript.getTopScore(false));
			c.Run("frames 3");
			Assert.DoesNotContain("\"me\":true", HTTPControllerScript.data);
			Assert.Equal("", board._meRankText.text + board._meNameText.text + board._meScoreText.text);
			Assert.Equal(40, PlayerPrefs.GetInt("BEST_SCORE"));
			Assert.Equal(10, board._grid.childCount);
		}
		finally
		{
			// The server is stopped and the shared url restored even when an assertion fails.
			server.Stop();
			HTTPControllerScript.url = Harness.ServerUrl;
		}
	}

	// ---------------- friend gifts ----------------

	[Fact]
	public void AcceptedGiftPaysTenAndTheListClosesItsGap()
	{
		var c = Harness.NewGame();
		c.Run("click InboxBtn");
		c.Run("click FriendGiftTabBtn");
		c.Run("wait 1");
		// Collects the visible sender names in scene order, and an empty list joins to an empty
		// string.
		Func<string> names = () => string.Join(",", EngineHost.SceneObjects.Where(g => g.name == "SenderName" && g.activeInHierarchy).Select(g => g.GetComponent<Text>().text));
		Assert.Equal("Ana Adams,Cara Clark,Gina Green", names());
		Assert.False(Obj("NoGiftWarning").activeSelf);
		int gems = InitScript.Gem_Count;

		// The #2 suffix targets the second visible accept button. Each accepted gift pays 10 gems
		// and removes its row, so the rows after it move up.
		c.Run("click AcceptGiftBtn#2");
		c.Run("frames 3");
		Assert.Equal("Ana Adams,Gina Green", names());
		Assert.Equal(gems + 10, InitScript.Gem_Count);

		// Accepting the new second row and then the first empties the list, paying 30 gems in all
		// and showing the no-gift warning.
		c.Run("click AcceptGiftBtn#2");
		c.Run("frames 3");
		c.Run("click AcceptGiftBtn#1");
		c.Run("frames 3");
		Assert.Equal("", names());
		Assert.Equal(gems + 30, InitScript.Gem_Count);
		Assert.True(Obj("NoGiftWarning").activeSelf);
	}

	// ---------------- store ----------------

	[Fact]
	public void StorePaysNothingUnlessTheTestPays()
	{
		var c = Harness.NewGame();
		c.Run("click GemShopBtn");
		c.Run("frames 3");
		int gems = InitScript.Gem_Count;
		// Without the test payment switch, buying pays nothing and idPack stays 0.
		c.Run("click BuyPack3Btn");
		c.Run("frames 3");
		Assert.Equal(gems, InitScript.Gem_Count);
		Assert.Equal(0, TreasureManager.idPack);
		try
		{
			// testPays is static, so the finally block resets it for other tests.
			OnePF.OpenIAB.testPays = true;
			c.Run("click BuyPack3Btn");
			c.Run("frames 3");
			// Pack 3 adds 1100 gems, saved to GEM_COUNT, and idPack is back to 0 afterwards.
			Assert.Equal(gems + 1100, InitScript.Gem_Count);
			Assert.Equal(gems + 1100, PlayerPrefs.GetInt("GEM_COUNT"));
			Assert.Equal(0, TreasureManager.idPack);
		}
		finally { OnePF.OpenIAB.testPays = false; }
	}

	// ---------------- small rules ----------------

	[Fact]
	public void RequestAgeShowsDaysHoursAndMinutesOrSeconds()
	{
		// Formats a UTC time that lies the given span in the past as yyyy-MM-ddTHH:mm:ss with a
		// +0000 offset, the form CheckTime parses.
		Func<TimeSpan, string> age = ago => FBController.CheckTime(DateTime.UtcNow.Subtract(ago).ToString("yyyy-MM-dd'T'HH:mm:ss") + "+0000");
		// With days present, days, hours and minutes all show. Without days or hours only minutes
		// show, and seconds are dropped.
		Assert.Equal("2d3h5m ago", age(new TimeSpan(2, 3, 5, 10)));
		Assert.Equal("5m ago", age(new TimeSpan(0, 0, 5, 10)));
		// A whole day with no hours or minutes shows seconds after the day, and the pattern
		// accepts 40 or 41 in case a second passes during the call.
		Assert.Matches("^1d4[01]s ago$", age(new TimeSpan(1, 0, 0, 40)));
	}

	[Fact]
	public void JsonMissingKeysGiveEmptyNodesThatChain()
	{
		// Indexing a missing key, a string value or an out-of-range array index yields an empty
		// node that can be indexed further.
		var node = JSON.Parse("{\"data\":[{\"name\":\"Ana\"}],\"picture\":\"x\"}");
		var missing = node["picture"]["data"]["url"];
		Assert.Equal("", missing.Value);
		Assert.Equal(0, missing.Count);
		Assert.Equal(0, missing.AsInt);
		Assert.False(missing.AsBool);
		Assert.Equal("", node["paging"]["cursors"]["after"].Value);
		Assert.Equal("", node["data"][3]["name"].Value);
		Assert.Equal("", node["data"][0]["id"].Value);
		// AsArray on a missing node gives an empty array, and on an object it gives a count of 0.
		Assert.Empty(node["nothing"].AsArray.Childs);
		Assert.Equal(0, node["data"][0].AsArray.Count);   // an object is not an array
	}
}
