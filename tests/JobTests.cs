/*
 * Drives the game end to end through text commands on a Commands object (click, frames, wait,
 * slide, type, key), then checks scene objects, log lines, static game state and PlayerPrefs. Each
 * test starts from Harness.Fresh, Harness.Build or Harness.NewGame; where saved values matter,
 * they are written with PlayerPrefs before Build so the built scene starts from them. Time moves
 * only through commands, so the waits and frame counts between clicks decide what each check sees.
 * The small helpers look objects up by name across EngineHost.SceneObjects.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job the game offers, driven as a user would through the start's commands.</summary>
public class JobTests
{
	/// <summary>
	/// Takes the first match by name, active or not; throws InvalidOperationException when no
	/// object has the name, so a misspelt name fails the test at once.
	/// </summary>
	static GameObject Find(string name) => EngineHost.SceneObjects.First(g => g.name == name);
	/// <summary>
	/// True if any object of that name is active in the hierarchy, so an inactive object with the
	/// same name cannot make it false.
	/// </summary>
	static bool Active(string name) => EngineHost.SceneObjects.Any(g => g.name == name && g.activeInHierarchy);
	static string Label(string name) => Find(name).GetComponent<Text>().text;
	static string Sprite(string name) => Find(name).GetComponent<Image>().sprite.name;
	static bool Playing(string name, string clip) => Find(name).GetComponent<Animation>().IsPlaying(clip);
	/// <summary>
	/// Collects T from active objects only, in SceneObjects order, dropping objects without T; the
	/// tests index rows and compare name lists in that order.
	/// </summary>
	static T[] Rows<T>() where T : Component => EngineHost.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(r => r != null).ToArray();

	/// <summary>
	/// Run answers an empty string on success and a message such as "X is not interactable"
	/// otherwise; other tests compare those messages directly.
	/// </summary>
	static void Click(Commands c, string name) => Assert.Equal("", c.Run("click " + name));

	/// <summary>
	/// Exact whole-line match, unlike the StartsWith checks used elsewhere.
	/// </summary>
	static bool Logged(string line) => EngineHost.LogLines.Contains(line);

	[Fact]
	public void StartShowsSavedStatsGuestAndResumedMission()
	{
		Harness.Fresh();
		// Written before the first Build so the start screen reads them: 9 for the best score, and
		// TOTAL_SCORE 20 over COUNT_TIME_PLAY 4 games for the all-time average.
		foreach (var (key, value) in new[] { ("GEM_COUNT", 7), ("MISSION_COUNT", 2), ("INVITED_FRIEND", 3), ("BEST_SCORE", 9), ("PREVIOUS_SCORE", 4),
			("COUNT_TIME_PLAY", 4), ("TOTAL_SCORE", 20), ("haveQuestUncomplete", 1), ("currentMissionID", 21) })
			PlayerPrefs.SetInt(key, value);
		Harness.Build();
		// Records one day of stats, and the scene is then rebuilt so the statistics panel reads
		// what was written. The expected averages fit total over games: 12 / 2 = 6 for today and
		// the last 7 days, and 20 / 4 = 5 all time, while the best reads 8 for the day and 9
		// overall from BEST_SCORE.
		ScoreDataManager.Instance.WriteToXml(DateTime.Today.ToString(), 2, 8, 12);
		EngineHost.Reset();
		Harness.Build();

		Assert.True(Playing("Title", "TitleDisplay"));
		Assert.Equal(new[] { "7", "2", "3 Invited", "9" }, new[] { "GemCountText", "MissionPointText", "InvitedCountText", "BestScoreText" }.Select(Label));
		Assert.Equal(new[] { "2", "2", "4", "8", "8", "9", "6", "6", "5" }, new[] { "GamesPlayedTodayText", "GamesPlayed7DaysText", "GamesPlayedAllTimeText",
			"BestScoreTodayText", "BestScore7DaysText", "BestScoreAllTimeText", "AverageScoreTodayText", "AverageScore7DaysText", "AverageScoreAllTimeText" }.Select(Label));
		// No name was saved, so a start leaves "Guest" as the username.
		Assert.Equal("Guest", PlayerPrefs.GetString("username"));
		// With haveQuestUncomplete set to 1, the saved mission 21 is resumed rather than a new one
		// being picked.
		Assert.Equal(21, QuestManager.missions._id);
		Assert.Equal(TypeMission.GetPerfectInARow, QuestManager.typeMission);

		// A second copy destroys itself and leaves the first as Instance.
		var first = ManageUI.Instance;
		new GameObject("SecondUI", typeof(ManageUI));
		EngineHost.Frame();
		Assert.Same(first, ManageUI.Instance);
	}

	[Fact]
	public void MenuArrowsMovePagesAndHideAtEnds()
	{
		var c = Harness.NewGame();
		// The menu opens on page 1 of pages 0..2, so one right click reaches the last page and
		// hides the right arrow; two left clicks then reach page 0 and hide the left arrow
		// instead.
		Click(c, "ArrowRightBtn");
		Assert.Equal(2, Find("PageScroll").GetComponent<PageControl>().currentPage);
		Assert.False(Active("ArrowRightBtn"));
		Assert.True(Playing("StatisticsTitle", "statistictextDisplay"));
		Assert.True(Playing("GamesPlayedPanel", "gameplayedPanelDisplay"));
		Click(c, "ArrowLeftBtn");
		Click(c, "ArrowLeftBtn");
		Assert.Equal(0, Find("PageScroll").GetComponent<PageControl>().currentPage);
		Assert.False(Active("ArrowLeftBtn"));
		Assert.True(Active("ArrowRightBtn"));
		Assert.True(Playing("MoreGamesText", "milevanTextDisplay"));
		Assert.True(Playing("PlayNowBtn", "buttonDisplay"));
	}

	[Fact]
	public void ButtonPanelOpensAndClosesWithArrowAndBanner()
	{
		var c = Harness.NewGame();
		c.Run("frames 88");   // the play button's intro has just ended: the tap is not lost
		Click(c, "ButtonPanelToggleBtn");
		Assert.True(Playing("ButtonPanel", "ButtonPanelDisplay"));
		Assert.Equal("arrow_close_panel", Sprite("ButtonPanelToggleBtn"));
		// Last throws if no line starts with "Ads:", so this also checks that the banner change
		// was logged at all.
		Assert.Equal("Ads: banner hidden", EngineHost.LogLines.Last(l => l.StartsWith("Ads:")));
		c.Run("wait 1");
		Click(c, "ButtonPanelToggleBtn");
		Assert.True(Playing("ButtonPanel", "ButtonPanelHide"));
		Assert.Equal("arrow_open_panel", Sprite("ButtonPanelToggleBtn"));
		Assert.Equal("Ads: banner shown", EngineHost.LogLines.Last(l => l.StartsWith("Ads:")));
	}

	[Fact]
	public void RoundHitScoresAndMissReturnsToMenu()
	{
		var c = Harness.NewGame();
		Harness.StartRound(c);
		// Score trace: a perfect gives 3, a second perfect in a row adds 4 for 7, an edge hit adds
		// 1 for 8, and a perfect starting a new row adds 3 again for 11.
		Harness.Shoot(c, "perfect");
		Assert.Equal(3, Main.Score);
		Assert.True(Active("PerfectPopup"));
		Harness.Shoot(c, "perfect");
		Assert.Equal(7, Main.Score);
		Assert.True(Find("ComboDigit1").activeSelf);
		Harness.Shoot(c, "edge");
		Assert.Equal(8, Main.Score);
		Assert.Equal("8", Label("ScoreText"));
		Harness.Shoot(c, "perfect");   // a new row of perfects hides the last combo's digits
		Assert.False(Find("ComboDigit1").activeSelf);
		// A miss ends the round; half a second later the game is back in MainPlay, with 11 saved
		// as both the previous and the best score.
		Harness.Shoot(c, "miss");
		c.Run("wait 0.5");
		Assert.Equal(GameState.MainPlay, Main.Instance.GameStatus);
		Assert.Equal(11, PlayerPrefs.GetInt("PREVIOUS_SCORE"));
		Assert.Equal(11, PlayerPrefs.GetInt("BEST_SCORE"));
		Assert.Equal("BEST SCORE: 11", Label("BestScoreText"));
		Assert.Equal("1", Label("GamesPlayedTodayText"));
		Assert.Equal("11", Label("BestScore7DaysText"));
		Assert.True(Active("LeaderboardPanel"));
		// The server is asked for the top list with this device's id, and the row marked as me
		// must carry 11.
		Assert.Contains("\"score\":\"11\",\"me\":true", Harness.Server("top?me=" + SystemInfo.deviceUniqueIdentifier));
	}

	[Fact]
	public void MetMissionGivesPointAndNextPlayPicksNewMission()
	{
		Harness.Fresh();
		// Mission 16 needs one unit of progress, as the 0 / 1 label shows, so a single perfect
		// shot completes it.
		PlayerPrefs.SetInt("haveQuestUncomplete", 1);
		PlayerPrefs.SetInt("currentMissionID", 16);
		var c = Harness.Build();
		Harness.StartRound(c);
		Assert.Equal("0 / 1", Label("MissionProgressText"));
		Click(c, "MissionProgressBtn");
		Assert.Equal("progress_hidden", Sprite("MissionProgressBtn"));
		Harness.Shoot(c, "perfect");
		// Two frames let the completion register before MISSION_COUNT and the panel are checked.
		c.Run("frames 2");
		Assert.Equal(1, PlayerPrefs.GetInt("MISSION_COUNT"));
		Assert.Equal("1", Label("MissionPointPlayText"));
		Assert.True(Active("MissionCompletedPanel"));
		Assert.Equal("1 / 1", Label("MissionCompletedProgress"));
		Assert.Equal(0, PlayerPrefs.GetInt("haveQuestUncomplete"));
		Harness.Shoot(c, "miss");
		c.Run("wait 1.5");
		// Kept so the test can check that pressing Play after the finished mission swaps in a new
		// missions object and sets haveQuestUncomplete back to 1.
		var old = QuestManager.missions;
		Click(c, "CloseLeaderboardBtn");
		c.Run("frames 3");
		Click(c, "PlayBtn");
		Assert.NotSame(old, QuestManager.missions);
		Assert.Equal(1, PlayerPrefs.GetInt("haveQuestUncomplete"));
	}

	[Fact]
	public void TutorialRoundCountsNothingTowardsMissions()
	{
		Harness.Fresh();
		PlayerPrefs.SetInt("haveQuestUncomplete", 1);
		PlayerPrefs.SetInt("currentMissionID", 16);
		var c = Harness.Build();
		Click(c, "SettingBtn");
		Click(c, "TutorialBtn");
		Assert.True(Active("TutorialText"));
		// The tutorial round still scores 3 for a perfect, but afterwards none of the mission
		// counters has moved from 0 and HowToPlay is off again.
		Harness.Shoot(c, "perfect");
		Assert.Equal(3, Main.Score);
		Harness.Shoot(c, "miss");
		c.Run("wait 0.5");
		Assert.Equal(GameState.MainPlay, Main.Instance.GameStatus);
		Assert.False(Main.Instance.HowToPlay);
		Assert.False(Active("TutorialText"));
		Assert.Equal(0, PlayerPrefs.GetInt("perfectInStart"));
		Assert.Equal(0, PlayerPrefs.GetInt("totalPerfectCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("MISSION_COUNT"));
	}

	[Fact]
	public void PauseFreezesTogglesSoundRestartsAndGoesBack()
	{
		var c = Harness.NewGame();
		Harness.StartRound(c);
		Click(c, "PauseBtn");
		// timeScale 0 must freeze the pet: its position after a second of waiting equals the one
		// read before.
		Assert.Equal(0, Time.timeScale);
		var pet = Main.Instance._currenMonster.transform.position;
		c.Run("wait 1");
		Assert.Equal(pet, Main.Instance._currenMonster.transform.position);
		Click(c, "PauseSoundBtn");
		Assert.True(SoundBase.Instance._soundBase.mute);
		Assert.Equal("sound_off", Sprite("PauseSoundBtn"));
		Click(c, "ResumeBtn");
		c.Run("wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("PausePanel"));

		Click(c, "PauseBtn");
		c.Run("wait 0.6");
		// RestartBtn only opens a confirmation; ConfirmRestartBtn does the restart, setting
		// timeScale back to 1 and counting a second game in COUNT_TIME_PLAY.
		Click(c, "RestartBtn");
		c.Run("wait 0.6");
		Click(c, "ConfirmRestartBtn");
		Assert.Equal(1, Time.timeScale);
		c.Run("frames 2");
		// Two frames after the restart the old pet is gone; three seconds later a new round has
		// been set up with a fresh pet.
		Assert.False(Main.Instance._currenMonster);
		Assert.Equal(2, PlayerPrefs.GetInt("COUNT_TIME_PLAY"));
		c.Run("wait 3");
		Assert.True(Main.Instance.initObj);
		Assert.True(Main.Instance._currenMonster);

		Click(c, "PauseBtn");
		c.Run("wait 0.6");
		Click(c, "BackToMenuBtn");
		c.Run("wait 0.6");
		Click(c, "ConfirmBackBtn");
		c.Run("frames 2");
		Assert.Equal(GameState.MainPlay, Main.Instance.GameStatus);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Active("PlayBtn"));
	}

	[Fact]
	public void CandyBoughtWithMissionPointsIsSelectedAndUsed()
	{
		Harness.Fresh();
		PlayerPrefs.SetInt("MISSION_COUNT", 3);
		var c = Harness.Build();
		Click(c, "ShopBtn");
		// Child 1, then child 0, of each candy holds its label; before buying it shows the price
		// 2, so 3 mission points leave 1.
		Assert.Equal("2", Find("Candy2").transform.GetChild(1).GetChild(0).GetComponent<Text>().text);
		Click(c, "Candy2");
		Assert.True(Active("CandyBuyConfirm"));
		Click(c, "AcceptBuyCandyBtn");
		Assert.Equal(1, InitScript.Mission_Complete);
		Assert.Equal("1", Label("MissionPointText"));
		// Clicking a candy that is already owned selects it: its label reads "Select" and child 1
		// of Candy1 goes inactive.
		Click(c, "Candy2");
		Assert.Equal("Select", Find("Candy2").transform.GetChild(1).GetChild(0).GetComponent<Text>().text);
		Assert.False(Find("Candy1").transform.GetChild(1).gameObject.activeSelf);
		Click(c, "CloseShopBtn");
		c.Run("frames 3");
		Harness.StartRound(c);
		Assert.StartsWith("Candy2", Main.Instance._currentCandy.name);
		Harness.Shoot(c, "perfect");
		c.Run("frames 10");
		// A perfect hit with Candy2 leaves a Break2 clone in the scene after ten frames.
		Assert.Contains(EngineHost.SceneObjects, g => g.name == "Break2(Clone)");
	}

	[Fact]
	public void PetBoughtWithGemsFliesNextRoundAndCountsAsNew()
	{
		Harness.Fresh();
		PlayerPrefs.SetInt("GEM_COUNT", 60);
		PlayerPrefs.SetInt("haveQuestUncomplete", 1);
		PlayerPrefs.SetInt("currentMissionID", 43);
		// LIST_MONSTER is a space-separated list with a trailing space, and buying Monster2 must
		// append "Monster2 ".
		PlayerPrefs.SetString("LIST_MONSTER", "Monster1 ");
		var c = Harness.Build();
		Click(c, "ShopBtn");
		Click(c, "PetTabBtn");
		// Previous from the first pet page wraps round to PetPage2, and Next comes back to
		// PetPage1.
		Click(c, "PreviousPetPageBtn");
		Assert.True(Active("PetPage2"));
		Assert.False(Active("PetPage1"));
		Click(c, "NextPetPageBtn");
		Assert.True(Active("PetPage1"));
		Click(c, "Monster2");
		Click(c, "AcceptBuyPetBtn");
		// 60 gems less the price leave 10, so Monster2 costs 50.
		Assert.Equal(10, InitScript.Gem_Count);
		Assert.Equal("10", Label("GemCountText"));
		Click(c, "Monster2");
		Click(c, "CloseShopBtn");
		c.Run("frames 3");
		Harness.StartRound(c);
		Assert.StartsWith("Monster2", Main.Instance._currenMonster.name);
		// The round played with the newly bought pet sets playWithMorePet to 1 for the resumed
		// mission 43.
		Assert.Equal(1, PlayerPrefs.GetInt("playWithMorePet"));
		Assert.Equal("Monster1 Monster2 ", PlayerPrefs.GetString("LIST_MONSTER"));
	}

	[Fact]
	public void DailySpinAddsTheSlotsGemsOncePerDay()
	{
		var c = Harness.NewGame();
		Click(c, "InboxBtn");
		Assert.Equal("Spin Now!", Label("SpinTimeText"));
		Click(c, "SpinBtn");
		c.Run("wait 12");
		var wheel = Find("Wheel").GetComponent<SpinWheel>();
		// The wheel has 12 slots of 30 degrees, and the slot is found from the stopped angle. For
		// z = 100: (100 + 15) / 30 ≈ 3.83, which rounds to slot 4. For z = 350: 365 / 30 ≈ 12.17,
		// which rounds to 12, and % 12 gives slot 0.
		int slot = (int)Math.Round((Find("Wheel").transform.eulerAngles.z % 360 + 15) / 30) % 12;
		Assert.Equal(wheel.prize[slot], InitScript.Gem_Count);
		Assert.Equal(InitScript.Gem_Count.ToString(), Label("GemCountText"));
		Assert.Equal("SpinBtn is not interactable", c.Run("click SpinBtn"));
		Assert.Matches(@"^\d+h:\d+m:\d+s$", Label("SpinTimeText"));
		var tomorrow = DateTime.Now.AddDays(1);
		// The next gift time is saved as tomorrow's year;month;day, built from DateTime's int
		// fields, so there are no leading zeros.
		Assert.Equal(tomorrow.Year + ";" + tomorrow.Month + ";" + tomorrow.Day, PlayerPrefs.GetString("DAILY_GIFT_TIME"));

		// With the panel left open, the wheel opens again once the gift time has passed.
		ManageUI._myTimeForGift = DateTime.Now.AddMilliseconds(20);
		System.Threading.Thread.Sleep(50);
		c.Run("frames 1");
		Assert.Equal("Spin Now!", Label("SpinTimeText"));
		Assert.True(Find("SpinBtn").GetComponent<Button>().interactable);
	}

	[Fact]
	public void InboxTabsSlideInAndOut()
	{
		var c = Harness.NewGame();
		Click(c, "InboxBtn");
		Click(c, "FriendGiftTabBtn");
		// The test waits 0.6 s for the slide to finish; afterwards the new panel sits at x = 0 and
		// the old one is inactive.
		c.Run("wait 0.6");
		Assert.True(Active("FriendGiftPanel"));
		Assert.Equal(0, Find("FriendGiftPanel").transform.localPosition.x);
		Assert.False(Active("DailyGiftPanel"));
		Assert.Equal("friend_gift_tab_on", Find("FriendGiftTabBtn").transform.GetChild(0).GetComponent<Image>().sprite.name);
		Click(c, "SendGiftTabBtn");
		c.Run("wait 0.6");
		Assert.True(Active("SendGiftPanel"));
		Assert.False(Active("FriendGiftPanel"));
		Click(c, "DailyGiftTabBtn");
		c.Run("wait 0.6");
		Assert.True(Active("DailyGiftPanel"));
		Assert.False(Active("SendGiftPanel"));
		Assert.Equal("daily_tab_on", Find("DailyGiftTabBtn").transform.GetChild(0).GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void FriendGiftAcceptAddsGemsAndClosesTheGap()
	{
		var c = Harness.NewGame();
		Click(c, "InboxBtn");
		Click(c, "FriendGiftTabBtn");
		c.Run("wait 0.6");
		var rows = Rows<FriendGiftItem>();
		Assert.Equal(new[] { "Ana Adams", "Cara Clark", "Gina Green" }, rows.Select(r => r.namePro.text));
		Assert.StartsWith("Send a gift for you ( ", rows[0].messageInbox.text);
		Assert.False(Active("NoGiftWarning"));
		// The #1 suffix picks the first row's button. Accepting gives 10 gems and removes both
		// that row and its request.
		Click(c, "AcceptGiftBtn#1");
		c.Run("frames 2");
		Assert.Equal(10, InitScript.Gem_Count);
		Assert.Equal(new[] { "Cara Clark", "Gina Green" }, Rows<FriendGiftItem>().Select(r => r.namePro.text));
		Assert.DoesNotContain("Ana Adams", FriendRequests());
	}

	static string FriendRequests()
	{
		string raw = null;
		Facebook.Unity.FB.API("/me/apprequests", Facebook.Unity.HttpMethod.GET, r => raw = r.RawResult);
		EngineHost.Frame();
		return raw;
	}

	[Fact]
	public void SendGiftListsFriendsAndSendsOncePerDay()
	{
		var c = Harness.NewGame();
		Click(c, "InboxBtn");
		Click(c, "SendGiftTabBtn");
		c.Run("wait 0.6");
		var rows = Rows<SendGiftItem>();
		Assert.Equal(25, rows.Length);
		Assert.Equal("Ana Adams", rows[0].nameProf.text);
		// After one send, that row's button is locked and shows the send_gift_off sprite, while
		// the next row's button still answers with an empty string.
		Click(c, "SendGiftBtn#1");
		c.Run("frames 2");
		Assert.Equal("SendGiftBtn is not interactable", c.Run("click SendGiftBtn#1"));
		Assert.Equal("send_gift_off", rows[0].sendGift.image.sprite.name);
		Assert.Equal("", c.Run("click SendGiftBtn#2"));
		var tomorrow = DateTime.Now.AddDays(1);
		// The lock is kept under a per-friend DAILY_SEND_FRIENDGIFT_TIME key, set to tomorrow's
		// year;month;day.
		Assert.Equal(tomorrow.Year + ";" + tomorrow.Month + ";" + tomorrow.Day, PlayerPrefs.GetString("DAILY_SEND_FRIENDGIFT_TIME100000000000101"));
	}

	[Fact]
	public void InviteRaisesCountAndRewardPaysOnce()
	{
		Harness.Fresh();
		// Starting at 9 invites, one more reaches 10, which unlocks the 100-gem reward but not the
		// 200-gem one.
		PlayerPrefs.SetInt("INVITED_FRIEND", 9);
		var c = Harness.Build();
		Click(c, "InviteBtn");
		c.Run("frames 3");
		Assert.True(Active("InvitePanel"));
		Assert.Equal("Hugo Nash", Rows<FriendItem>()[0].nameProfile.text);
		Assert.Equal("InviteReward100Btn is not interactable", c.Run("click InviteReward100Btn"));
		Click(c, "InviteFriendBtn#1");
		c.Run("frames 2");
		Assert.Equal("10 Invited", Label("InvitedCountText"));
		Click(c, "InviteReward100Btn");
		Assert.Equal(100, InitScript.Gem_Count);
		Assert.True(Find("InviteReward100Btn").transform.GetChild(2).gameObject.activeSelf);
		// A second claim pays nothing: the saved gems stay at 100, while the first claim turned
		// child 2 of the button active.
		Click(c, "InviteReward100Btn");
		Assert.Equal(100, PlayerPrefs.GetInt("GEM_COUNT"));
		Assert.Equal("InviteReward200Btn is not interactable", c.Run("click InviteReward200Btn"));

		// Reopened, the rows hold the next page; an invite goes to the row's friend alone.
		Click(c, "CloseInviteBtn");
		c.Run("frames 3");
		Click(c, "InviteBtn");
		c.Run("frames 3");
		// The reopened panel shows a further page of 5 rows, and the request logged for its first
		// row names a single recipient.
		Assert.Equal(5, Rows<FriendItem>().Length);
		Click(c, "InviteFriendBtn#1");
		c.Run("frames 2");
		Assert.EndsWith("\"to\":[\"AVinvite026\"]}", EngineHost.LogLines.Last(l => l.StartsWith("FB: app request")));
	}

	[Fact]
	public void GlobalLeaderboardListsTopRowsAndRaisesSavedBest()
	{
		Harness.Fresh();
		// Four scores go to the server before the build, the player's own under this device's id.
		// Ranks 1 to 3 get gold, silver and bronze rows and rank 4 a plain one, and the saved best
		// is raised to the server's 500000.
		foreach (var (id, name, score) in new[] { ("world-a", "Ann", "900000"), ("world-b", "Bob", "800000"), ("world-c", "Cid", "700000"),
			(SystemInfo.deviceUniqueIdentifier, "Guest", "500000") })
			Harness.Server("submit", ("id", id), ("name", name), ("score", score));
		var c = Harness.Build();
		Click(c, "LeaderboardBtn");
		c.Run("frames 3");
		var rows = Rows<GlobalLBItem>();
		Assert.Equal(new[] { "Ann", "Bob", "Cid", "Guest" }, rows.Take(4).Select(r => r._nameText.text));
		Assert.Equal(new[] { "gold_row", "silver_row", "bronze_row", "plain_row" }, rows.Take(4).Select(r => r.GetComponent<Image>().sprite.name));
		Assert.Equal(new[] { "4", "Guest", "500000" }, new[] { "MyWorldRank", "MyWorldName", "MyWorldScore" }.Select(Label));
		Assert.Equal(500000, PlayerPrefs.GetInt("BEST_SCORE"));
	}

	[Fact]
	public void FriendLeaderboardLogsInAndRanksFriends()
	{
		Harness.Fresh();
		// Every friend has a score: more than the board's 25 rows.
		var graph = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "graph.json")));
		// ??= gives a score of 1 only to friends who have none, so every friend gets a score and
		// the list outgrows the board's 25 rows.
		foreach (var friend in graph["friends"].AsArray()) graph["scores"][(string)friend["id"]] ??= 1;
		string file = System.IO.Path.Combine(Application.persistentDataPath, "graph.json");
		System.IO.File.WriteAllText(file, graph.ToJsonString());
		// The variable is set only for the FB.Init call and cleared right after it.
		Environment.SetEnvironmentVariable("FB_GRAPH_FILE", file);
		Facebook.Unity.FB.Init();
		Environment.SetEnvironmentVariable("FB_GRAPH_FILE", null);
		var c = Harness.Build();
		Click(c, "LeaderboardBtn");
		Click(c, "FriendsTabBtn");
		Click(c, "FriendsTabBtn");   // a second tap during the switch
		c.Run("wait 0.6");
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		Assert.True(Active("FriendsBoard"));
		Assert.False(Active("WorldBoard"));
		Assert.Equal("friends_tab_on", Find("FriendsTabBtn").transform.GetChild(0).GetComponent<Image>().sprite.name);
		var rows = Rows<FriendLBItem>();
		// Rows are sorted by score, highest first: 120, 87, 63.
		Assert.Equal(new[] { "Cara Clark", "Ana Adams", "Mia Moore" }, rows.Take(3).Select(r => r._nameText.text));
		Assert.Equal(new[] { "120", "87", "63" }, rows.Take(3).Select(r => r._scoreText.text));
		Assert.Equal("gold_row", rows[0].GetComponent<Image>().sprite.name);
		Assert.Equal(25, rows.Length);
		Assert.Equal("Sam Player", Label("MyFriendsName"));
		Click(c, "WorldTabBtn");
		c.Run("wait 0.6");
		Assert.True(Active("WorldBoard"));
		Assert.False(Active("FriendsBoard"));
	}

	[Fact]
	public void SoundSettingsApplyCloseAndComeBackAtStart()
	{
		var c = Harness.NewGame();
		Click(c, "SettingBtn");
		Click(c, "SoundSettingBtn");
		Assert.Equal("", c.Run("slide SoundSlider 0.3"));
		Assert.Equal(0.3f, SoundBase.Instance._soundBase.volume, 3);
		// Changes take effect at once but are saved only by Apply: the 0.8 volume and the unmute
		// made after it are dropped by Close, which returns to the saved 0.3 with the music muted.
		Click(c, "MusicOnOffBtn");
		Assert.True(MusicBase.Instance._musicBase.mute);
		Click(c, "ApplySoundBtn");
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("soundVolume"), 3);
		Assert.Equal(1, PlayerPrefs.GetInt("muteMusic"));
		c.Run("slide SoundSlider 0.8");
		Click(c, "MusicOnOffBtn");
		Click(c, "CloseSoundBtn");
		Assert.Equal(0.3f, SoundBase.Instance._soundBase.volume, 3);
		Assert.True(MusicBase.Instance._musicBase.mute);
		// A reset and rebuild show that the saved settings are read back at start, including the
		// slider at 0.3.
		EngineHost.Reset();
		c = Harness.Build();
		Click(c, "SettingBtn");
		Assert.Equal(0.3f, SoundBase.Instance._soundBase.volume, 3);
		Assert.True(MusicBase.Instance._musicBase.mute);
		Assert.Equal(0.3f, Find("SoundSlider").GetComponent<Slider>().value, 3);
	}

	[Fact]
	public void NameIsSavedAndSentAgain()
	{
		var c = Harness.NewGame();
		PlayerPrefs.SetInt("BEST_SCORE", 6);
		Click(c, "SettingBtn");
		Click(c, "NameSettingBtn");
		Assert.Equal("", c.Run("type NameInput Zed Quill"));
		// Apply saves the typed name as the username and shows a notice, and the server's record
		// for this device then carries the new name.
		Click(c, "ApplyNameBtn");
		c.Run("frames 2");
		Assert.Equal("Zed Quill", PlayerPrefs.GetString("username"));
		Assert.Equal("Change Name Successfully", Label("NotificationText"));
		Assert.Contains("\"name\":\"Zed Quill\"", Harness.Server("top?me=" + SystemInfo.deviceUniqueIdentifier));
	}

	[Fact]
	public void SocialLoginTakesNameGivesFirstGemsAndLogsOut()
	{
		var c = Harness.NewGame();
		Click(c, "SettingBtn");
		Click(c, "SettingLoginFbBtn");
		c.Run("frames 3");
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		Assert.Equal("Sam Player", PlayerPrefs.GetString("username"));
		Assert.Equal("Sam Player", Find("NameInput").GetComponent<InputField>().text);
		// Only the first login pays 50 gems: after a logout and a second login the count is still
		// 50, and logging out leaves the name in place.
		Assert.Equal(50, InitScript.Gem_Count);
		Assert.Equal("logged_in_fb", Sprite("SettingLoginFbBtn"));
		Click(c, "SettingLoginFbBtn");
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
		Assert.Equal("login_fb", Sprite("SettingLoginFbBtn"));
		Assert.Equal("Sam Player", Find("NameInput").GetComponent<InputField>().text);
		Click(c, "SettingLoginFbBtn");
		c.Run("frames 3");
		Assert.Equal(50, InitScript.Gem_Count);
	}

	[Fact]
	public void TreasurePacksNeedPaymentAndVideoGivesGems()
	{
		var c = Harness.NewGame();
		Click(c, "GemShopBtn");
		Click(c, "WatchVideoBtn");
		c.Run("frames 2");
		// A watched video pays 20 gems, while the first try at pack 2 is logged as unpaid and adds
		// nothing.
		Assert.Equal(20, InitScript.Gem_Count);
		Click(c, "BuyPack2Btn");
		c.Run("frames 3");
		Assert.True(Logged("OpenIAB: purchase 2_coins not paid"));
		Assert.Equal(20, InitScript.Gem_Count);
		// Once payments succeed, pack 2 adds 525 (545 - 20) and pack 4 adds 1725 (2270 - 545).
		OnePF.OpenIAB.testPays = true;
		Click(c, "BuyPack2Btn");
		c.Run("frames 3");
		Assert.Equal(545, InitScript.Gem_Count);
		Assert.Equal(545, PlayerPrefs.GetInt("GEM_COUNT"));
		Click(c, "BuyPack4Btn");
		c.Run("frames 3");
		Assert.Equal(2270, InitScript.Gem_Count);
	}

	[Fact]
	public void EscapeDuringRoundAsksToQuit()
	{
		var c = Harness.NewGame();
		// Escape on the menu does nothing; during a round it opens QuitPanel, which can be closed
		// again, and only QuitBtn sets QuitRequested.
		c.Run("key Escape");
		Assert.False(Active("QuitPanel"));
		Harness.StartRound(c);
		c.Run("key Escape");
		Assert.True(Active("QuitPanel"));
		Click(c, "CloseQuitBtn");
		c.Run("frames 3");
		Assert.False(Active("QuitPanel"));
		Assert.False(EngineHost.QuitRequested);
		c.Run("key Escape");
		Click(c, "QuitBtn");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void RemoveAdsPanelAndSavedFlagBlocksItsButton()
	{
		var c = Harness.NewGame();
		Click(c, "RemoveAdsBtn");
		Assert.True(Active("RemoveAdsPanel"));
		Click(c, "CloseRemoveAdsBtn");
		c.Run("frames 3");
		Assert.False(Active("RemoveAdsPanel"));
		Assert.True(Active("PageScroll"));
		// The flag is set straight in PlayerPrefs; one frame later the button is no longer
		// interactable.
		PlayerPrefs.SetInt("REMOVE_ADS", 1);
		c.Run("frames 1");
		Assert.Equal("RemoveAdsBtn is not interactable", c.Run("click RemoveAdsBtn"));
	}

	[Fact]
	public void ShareRateAndMailReachTheirServices()
	{
		var c = Harness.NewGame();
		Click(c, "ShareBtn");
		// Each service is checked only through the line it writes to EngineHost's log.
		Assert.Contains(EngineHost.LogLines, l => l.StartsWith("Share: ") && l.EndsWith(" | https://play.google.com/store/apps/details?id=com.example.game"));
		Click(c, "RateBtn");
		Assert.True(Logged("OpenURL market://details?id=number.puzzle.electric"));
		Click(c, "SettingBtn");
		Click(c, "MailBtn");
		Assert.True(Logged("OpenURL mailto:support@studio.example"));
	}

	[Fact]
	public void PostedNoticeShowsItsTextThenHides()
	{
		var c = Harness.NewGame();
		Click(c, "ShopBtn");
		// A new game has too few mission points for Candy6, so accepting the purchase posts the
		// notice, which is gone after 2 s.
		Click(c, "Candy6");
		Click(c, "AcceptBuyCandyBtn");
		Assert.True(Active("NotificationPanel"));
		Assert.Equal("Not enough mission point to buy this item !!", Label("NotificationText"));
		c.Run("wait 2");
		Assert.False(Active("NotificationPanel"));
	}

	[Fact]
	public void ResetClearsEverySavedValue()
	{
		var c = Harness.NewGame();
		PlayerPrefs.SetInt("GEM_COUNT", 5);
		Assert.NotEmpty(PlayerPrefs.All);
		Click(c, "SettingBtn");
		Click(c, "ResetDataBtn");
		Assert.Empty(PlayerPrefs.All);
		// Setting the same data path again must still give no values, so the clear holds beyond
		// the values kept in memory.
		EngineHost.SetDataPath(Application.persistentDataPath);
		Assert.Empty(PlayerPrefs.All);
	}
}
