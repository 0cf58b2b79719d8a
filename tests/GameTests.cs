using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// the game as the example starts it, each test in a fresh working directory
public class SceneTest : IDisposable
{
	/// <summary>
	/// The prefix gets a new unique directory for each test object.
	/// </summary>
	protected readonly string directory = Directory.CreateTempSubdirectory("coinpusher").FullName;
	protected readonly StringWriter log = new StringWriter();
	protected dozer game;
	/// <summary>
	/// One test switches to a German culture; Dispose puts back the one found here.
	/// </summary>
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	public SceneTest()
	{
		// Set before Game.Load, so the PlayerPrefs file is read and written in this empty
		// directory.
		Directory.SetCurrentDirectory(directory);
		Console.SetError(log);
		game = Game.Load();
	}

	public void Dispose()
	{
		CultureInfo.CurrentCulture = culture;
		// Steps out of the directory before deleting it, since Windows does not delete the current
		// directory.
		Directory.SetCurrentDirectory(Path.GetTempPath());
		Directory.Delete(directory, true);
	}

	protected static void Do(params string[] commands)
	{
		// A command that does not succeed answers with text, which Assert.Equal then shows in the
		// failure.
		foreach (var command in commands)
			Assert.Equal("", Game.Command(command));
	}

	// through the tutorial to the short instructions
	protected static void Play()
	{
		// Six presses reach the "Menu" page; the seventh closes the tutorial and opens the short
		// instructions.
		for (int page = 0; page < 7; page++)
			Do("press tutorial_move 1");
	}

	protected static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	protected static string[] Shown()
	{
		// Listed in the order of Game.menus, not the order they were opened.
		return Game.menus.Where(m => GameObject.Find(m) != null).ToArray();
	}

	protected static GameObject[] Pieces(int kind)
	{
		// Kinds as the payouts show them: 1 pays a coin, 2 a special coin, 3 twenty coins, 4
		// fifty.
		return GameObject.FindGameObjectsWithTag("coin").Where(o => o.GetComponent<coin>().typ == kind).ToArray();
	}
}

public class GameTests : SceneTest
{
	[Fact]
	public void FirstStartShowsTheTutorialAndALaterStartTheShortInstructionsWithTheSavedTable()
	{
		// A fresh directory has no save, so the tutorial opens.
		Assert.Equal(new[] { "tutorial" }, Shown());
		Assert.Equal("Welcome", Text("tutorial_title"));
		for (int page = 0; page < 6; page++)
			Do("press tutorial_move 1");
		Assert.Equal("Menu", Text("tutorial_title"));
		Do("press tutorial_move 1");
		Assert.Equal(new[] { "short_instruction" }, Shown());

		Do("tap 540 500", "quit");
		// Quit saves the table, and a new load must lay out as many ordinary coins.
		int table = Pieces(1).Length;
		Game.Load();
		Assert.Equal(new[] { "short_instruction" }, Shown());
		Assert.Equal(table, Pieces(1).Length);
	}

	[Fact]
	public void TapDropsACoinWhereTappedOrOpensTheMenuAndThePusherMoves()
	{
		Play();
		int table = Pieces(1).Length;
		Do("tap 540 500");
		// The tap costs one of the 100 starting coins and drops a coin at x 1.8, z about 0.
		Assert.Equal(99, game.coins);
		var dropped = Pieces(1).Single(o => o.transform.position.x == 1.8f);
		Assert.InRange(dropped.transform.position.z, -0.01f, 0.01f);
		// A tap further left drops its coin at z 1.55.
		Do("tap 100 500");
		Assert.Equal(1, Pieces(1).Count(o => o.transform.position.z == 1.55f));

		game.coins = 0;
		Do("tap 540 500");
		// With no coins the tap drops nothing: the two earlier taps leave table + 2.
		Assert.Equal(table + 2, Pieces(1).Length);
		Assert.Equal(0, game.coins);
		Do("tap 540 1800");
		Assert.Equal(new[] { "main_menu" }, Shown());

		// Start values that the first frame's x replaces; over 250 frames, 5 seconds, the pusher
		// must swing from about 0 to about 1.7.
		float low = 1, high = 0;
		for (int frame = 0; frame < 250; frame++, PlayerLoop.Frame())
		{
			low = Math.Min(low, game.Body.transform.position.x);
			high = Math.Max(high, game.Body.transform.position.x);
		}
		Assert.InRange(low, -0.03f, 0.03f);
		Assert.InRange(high, 1.67f, 1.73f);
	}

	[Fact]
	public void WinDetectPaysEachKindWithItsXpText()
	{
		Play();
		foreach (var (kind, coins, tokens, points) in new[] { (1, 1, 0, 2), (2, 0, 1, 3), (3, 20, 0, 40), (4, 50, 0, 100) })
		{
			// Each piece starts at x -3 and win_detect must remove it: kind 3, for example, adds
			// 20 coins and 40 points and shows "+ 40 XP".
			game.spawn(-3, 0.5f, 0, kind);
			int before_coins = game.coins, before_tokens = game.tokens, before_points = game.points;
			Do("enter win_detect");
			Assert.Empty(Pieces(kind).Where(o => o.transform.position.x == -3));
			Assert.Equal((coins, tokens, points), (game.coins - before_coins, game.tokens - before_tokens, game.points - before_points));
			Assert.Equal("+ " + points + " XP", UnityEngine.Object.FindObjectsOfType<xp>().Last().mytext);
		}

		var text = UnityEngine.Object.FindObjectsOfType<xp>().Last();
		// Over one second the last text must sink by more than 90 and lose more than 0.45 of its
		// alpha; half a second later it is gone.
		var (y, alpha) = (text.GetComponent<RectTransform>().anchoredPosition.y, text.GetComponent<Text>().color.a);
		Do("wait 1");
		Assert.True(text.GetComponent<RectTransform>().anchoredPosition.y < y - 90);
		Assert.True(text.GetComponent<Text>().color.a < alpha - 0.45f);
		Do("wait 0.5");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<xp>());
	}

	[Fact]
	public void SpinDetectSpinsTheReelsWithTheLedsInSpinModeAndPaysWhatTheyShow()
	{
		Play();
		game.spin_counter2 = 2;
		var lights = game.GetComponent<led_controller>();
		// After one second the leds are in mode 3, and back in mode 1 by 13 seconds.
		Do("enter spin_detect", "wait 1");
		Assert.Equal(3, lights.led_mode);
		Do("wait 12");
		Assert.Equal(1, lights.led_mode);
		var reels = new[] { game.walze1, game.walze2, game.walze3 }.Select(r => r.GetComponent<Renderer>().material.name).Distinct().ToArray();
		// All three reels must show one symbol; J, Q and K pay 10, 20 and 30 coins at x 1.8 and
		// count in mystats 4, 5 and 6.
		int symbol = Array.IndexOf(new[] { "J", "Q", "K" }, Assert.Single(reels));
		Assert.Equal(10 * (symbol + 1), Pieces(1).Count(o => o.transform.position.x == 1.8f));
		Assert.Equal(1, game.mystats[4 + symbol]);
	}

	[Fact]
	public void TheTwelfthSpinPaysAGoldBarAndTheFifteenthTenFreeSpins()
	{
		Play();
		// Eleven spins counted, so the next is the twelfth: gold on all reels and one kind-3
		// piece.
		game.spin_counter2 = 11;
		Do("enter spin_detect", "wait 5.2");
		Assert.Equal("gold gold gold", string.Join(" ", new[] { game.walze1, game.walze2, game.walze3 }.Select(r => r.GetComponent<Renderer>().material.name)));
		Assert.Single(Pieces(3));

		// Likewise the fifteenth gives free_spin on the third reel and 10 free spins, one of them
		// used after three more seconds.
		game.spin_counter2 = 14;
		Do("wait 2", "enter spin_detect", "wait 5.2");
		Assert.Equal("free_spin", game.walze3.GetComponent<Renderer>().material.name);
		Assert.Equal(10, game.spin_counter);
		Do("wait 3");
		Assert.Equal(9, game.spin_counter);
	}

	[Fact]
	public void ReachingTheHurdleLevelsUpWithABannerAndThreeSpecialCoins()
	{
		Play();
		// 495 points plus 40 for a kind-3 piece reach level 2, which brings three kind-2 pieces
		// and a banner.
		game.points = 495;
		game.spawn(-3, 0.5f, 0, 3);
		Do("enter win_detect");
		Assert.Equal(2, game.level);
		Assert.Equal(3, Pieces(2).Length);
		var banner = Assert.Single(UnityEngine.Object.FindObjectsOfType<level_up>());
		Do("wait 0.5");
		// The banner is half grown after 0.5 seconds, half faded at 2.5 and gone at 3.
		Assert.InRange(banner.transform.localScale.x, 0.4f, 0.6f);
		Do("wait 2");
		Assert.InRange(banner.GetComponent<Image>().color.a, 0.4f, 0.6f);
		Do("wait 0.5");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<level_up>());
	}

	[Fact]
	public void CoinsRegenerateUpToTheLimitAndForTheTimeAway()
	{
		Play();
		game.coins = 48;
		// One coin per 25 seconds: 48 becomes 49 after 25.1 seconds, and the limit of 50 stops
		// further growth.
		Do("wait 25.1");
		Assert.Equal(49, game.coins);
		Do("wait 25", "wait 25");
		Assert.Equal(50, game.coins);

		game.coins = 30;
		Do("quit");
		// Moving the saved time back 1800 seconds makes the next load add coins for the time away:
		// 30 becomes 40.
		PlayerPrefs.SetInt("mytime", PlayerPrefs.GetInt("mytime", 0) - 1800);
		PlayerPrefs.Save();
		Assert.Equal(40, Game.Load().coins);
	}

	[Fact]
	public void UpgradesCostSpecialCoinsAndAreRefusedWithoutEnough()
	{
		Play();
		game.tokens = 12;
		Do("press upgrade 1");
		// From 12 special coins the four upgrades cost 4, 5, 1 and 2; banden's x becomes 1.2 times
		// the fence position; with none left the first upgrade changes nothing.
		Assert.Equal((8, 0.9f, 0.9f), (game.tokens, game.bonus_height, GameObject.Find("dozer_bottom_4").transform.localScale.z));
		Do("press upgrade 2");
		Assert.Equal((3, -0.2f, -0.2f * 1.2f), (game.tokens, game.fence_position, GameObject.Find("banden").transform.position.x));
		Do("press upgrade 3");
		Assert.Equal((2, 52), (game.tokens, game.regeneration_limit));
		Do("press upgrade 4");
		Assert.Equal((0, 24f), (game.tokens, game.regeneration_time));
		Do("press upgrade 1");
		Assert.Equal((0, 0.9f), (game.tokens, game.bonus_height));
	}

	[Fact]
	public void MenusOpenOneAtATimeWithStatsAndTheSoundButton()
	{
		Play();
		foreach (var (number, menu) in new[] { (1, "main_menu"), (2, "upgrade_menu"), (3, "shop_menu"), (4, "stats_menu"), (5, "settings_menu"), (42, "ranking_menu"), (10, "short_instruction") })
		{
			// Each menu number must leave exactly that menu open; 42 is the ranking, 10 the short
			// instructions.
			Do("press menu " + number);
			Assert.Equal(new[] { menu }, Shown());
		}

		Do("tap 540 500", "tap 540 500", "enter win_detect", "press menu 4");
		// Two coins spent and one won give "50 %".
		Assert.Equal(("2", "1", "50 %"), (Text("spent_text"), Text("won_text"), Text("ratio_text")));

		var button = game.sound_button.GetComponent<Image>();
		Assert.Equal("sound_on", button.sprite.name);
		// Each press toggles the button sprite between sound_on and sound_off.
		Do("press volume");
		Assert.Equal("sound_off", button.sprite.name);
		Do("press volume");
		Assert.Equal("sound_on", button.sprite.name);
	}

	[Fact]
	public void BuyingIsUnpaidUnlessTheTestPaysAndAdfreeStopsTheBanner()
	{
		Play();
		Do("press buy c1");
		// Unpaid, the purchase leaves the 100 coins; paid, c1 adds 50.
		Assert.Equal(100, game.coins);
		GoogleIAB.Instance().SetPaid("c1");
		Do("press buy c1");
		Assert.Equal(150, game.coins);

		Assert.Contains("AdMob: banner", log.ToString());
		GoogleIAB.Instance().SetPaid("adfree");
		Do("press buy adfree", "quit");
		// Cleared so that only the next start's log is searched: after adfree no banner is loaded.
		log.GetStringBuilder().Clear();
		Game.Load();
		Assert.DoesNotContain("AdMob: banner", log.ToString());
	}

	[Fact]
	public void BrokeMenuOpensAfterFiveSecondsAndSellsASpecialCoin()
	{
		Play();
		game.coins = 1;
		// The tap spends the last coin; the broke menu opens between 4.9 and 5.1 seconds later.
		Do("tap 540 500", "wait 4.9");
		Assert.Empty(Shown());
		Do("wait 0.2");
		Assert.Equal(new[] { "broke_menu" }, Shown());

		Do("press menu 51");
		// Menu 51 sells a special coin: with none it shows a notice, with one it gives 20 coins.
		Assert.Equal("You don't have any SPECIAL coins to sell.", Text("notification_text"));
		game.tokens = 1;
		Do("press hide_notification", "press menu 51");
		Assert.Equal((0, 20), (game.tokens, game.coins));
		Assert.Equal("You sold 1 SPECIAL coin for 20 coins.", Text("notification_text"));
	}

	[Fact]
	public void QuitAndEscapeSaveAndTheBackupComesBackWithoutARegenerationLimit()
	{
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma for the decimal point
		Play();
		game.level = 4;
		game.mystats[4] = 2;
		(game.bonus_height, game.fence_position) = (0.9f, -0.2f);
		// Escape saves and quits the player loop; the reload under the comma culture must give
		// back coins, level, stats and every piece's exact position.
		Do("tap 540 500", "press menu 1", "key escape");
		Assert.True(PlayerLoop.quit);
		var table = Pieces(1).Select(o => o.transform.position).ToArray();
		game = Game.Load();
		Assert.Equal((99, 4, 2), (game.coins, game.level, game.mystats[4]));
		Assert.Equal(table, Pieces(1).Select(o => o.transform.position));

		game.tokens = 3;
		Do("quit");
		// With regeneration_limit2 zeroed and coins set to 7, the load first shows 7 coins and 3
		// special coins; after 2.1 seconds the checked values are those of the first quit, with 99
		// coins and no special coins.
		PlayerPrefs.SetInt("regeneration_limit2", 0);
		PlayerPrefs.SetInt("coins", 7);
		PlayerPrefs.Save();
		game = Game.Load();
		Assert.Equal((7, 3), (game.coins, game.tokens));
		Do("wait 2.1");
		Assert.Equal((99, 0, 50, 4, 0.9f, -0.2f), (game.coins, game.tokens, game.regeneration_limit, game.level, game.bonus_height, game.fence_position));
	}

	[Fact]
	public void PauseSavesAndResumeLoads()
	{
		Play();
		Do("tap 540 500", "pause");
		// Pausing writes the file at once.
		Assert.Contains("\"coins\":\"99\"", File.ReadAllText("PlayerPrefs.json"));
		PlayerPrefs.SetInt("coins", 42);
		// SetInt changed only the in-memory store, not the file, so 42 shows that resume reads
		// PlayerPrefs back.
		Do("resume");
		Assert.Equal(42, game.coins);
	}
}
