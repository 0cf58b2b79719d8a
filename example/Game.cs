// The host's part of Coin Pusher 2: it loads the scene in code, runs the player loop and reads one command a line
// from standard input, standing in for the touch screen, the UI buttons and the physics. Art is blank placeholders.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	public static readonly string[] menus = { "tutorial", "short_instruction", "main_menu", "upgrade_menu", "shop_menu", "stats_menu", "settings_menu", "ranking_menu", "broke_menu", "notification" };
	/// <summary>
	/// One material per name, in this order, becomes walzen_mat; Show prints a reel's material
	/// name, so the reels are read back as these names.
	/// </summary>
	static readonly string[] symbols = { "blank", "J", "Q", "K", "A", "free_spin", "jackpot", "gold", "diamond", "special" };
	/// <summary>
	/// Set by Load and used by the press and show commands, so Load must run before any command;
	/// Main calls it first.
	/// </summary>
	static dozer game;
	/// <summary>
	/// Only the type command writes this Text; it is kept here and not given to the dozer.
	/// </summary>
	static Text name_input;

	public static void Main()
	{
		Load();
		string line;
		// The loop ends at the end of input or once PlayerLoop.quit is set, by the quit command or
		// by an Application.Quit seen at the end of a frame.
		while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Console.Write(Command(line));
			}
			catch (Exception e)
			{
				// A malformed command, such as "tap 5" with one number, ends up here and prints
				// its message; the loop goes on with the next line.
				Console.WriteLine(e.Message);
			}
		}
	}

	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		var gameObject = new GameObject(name, components);
		// A null parent leaves the object at the root of the scene.
		gameObject.transform.parent = parent == null ? null : parent.transform;
		return gameObject;
	}

	static GameObject Text(string name, GameObject parent)
	{
		return Make(name, parent, typeof(Text));
	}

	static GameObject Bar(string name, GameObject parent)
	{
		return Make(name, parent, typeof(Image));
	}

	static GameObject[] Texts(string name, GameObject parent, int count)
	{
		// Numbering starts at 1, so Texts("price_", shop, 6) makes price_1 to price_6.
		return Enumerable.Range(1, count).Select(i => Text(name + i, parent)).ToArray();
	}

	static GameObject Piece(string name)
	{
		// The prefab is taken out of the scene, and its tag is copied by Instantiate, so every
		// coin, token, bar and diamond dropped in play carries the tag "coin" that Enter searches
		// for.
		var piece = PlayerLoop.Prefab(new GameObject(name, typeof(coin), typeof(Collider)));
		piece.tag = "coin";
		return piece;
	}

	// the scene, with what the inspector sets on the scripts' public fields
	public static dozer Load()
	{
		// Reset empties the scene and the cached PlayerPrefs, so a second Load starts over,
		// reading PlayerPrefs.json again from disk.
		PlayerLoop.Reset();
		// Tap coordinates are in these pixels.
		PlayerLoop.SetScreen(1080, 1920);
		Directory.CreateDirectory("storage/emulated/0");
		foreach (var name in new[] { "coins_text", "timer_text", "spins_text", "jackpot_text", "tokens_text" })
			Text(name, null);
		var progress_menu = Make("progress_menu", null);
		var tutorial = Make("tutorial", null);
		Make("short_instruction", null);
		Make("main_menu", null);
		var upgrade = Make("upgrade_menu", null);
		var shop = Make("shop_menu", null);
		var stats = Make("stats_menu", null);
		var settings = Make("settings_menu", null);
		var ranking = Make("ranking_menu", null);
		Make("broke_menu", null);
		Make("dozer_bottom_4", null);
		Make("banden", null);
		Make("win_detect", null, typeof(detector));
		Make("spin_detect", null, typeof(detector));
		Make("timetest", null, typeof(timetest));
		var arrows = Make("arrows", null, typeof(arrow_controller));
		// The press command sends to every behaviour on this object, so both dozer and
		// led_controller get the method name.
		var main = Make("main", null, typeof(dozer), typeof(led_controller), typeof(AudioSource));
		var led_prefab = PlayerLoop.Prefab(new GameObject("led", typeof(led), typeof(Renderer)));
		led_prefab.GetComponent<led>().mat_aus = new Material { name = "led_off" };
		led_prefab.GetComponent<led>().mat_an = new Material { name = "led_on" };
		// Both controllers share the one out-of-scene led prefab.
		main.GetComponent<led_controller>().myled = arrows.GetComponent<arrow_controller>().myled = led_prefab;

		var d = game = main.GetComponent<dozer>();
		d.Body = Make("pusher", null);
		d.walze1 = Make("reel_1", null, typeof(Renderer));
		d.walze2 = Make("reel_2", null, typeof(Renderer));
		d.walze3 = Make("reel_3", null, typeof(Renderer));
		d.walzen_mat = symbols.Select(s => new Material { name = s }).ToArray();
		d.coin_go = Piece("coin");
		d.token = Piece("token");
		d.barren = Piece("bar");
		d.diamant = Piece("diamond");
		d.xptext = PlayerLoop.Prefab(new GameObject("xp", typeof(xp), typeof(Text)));
		d.level_up_notification = PlayerLoop.Prefab(new GameObject("level_up", typeof(level_up), typeof(Image)));
		d.tutorial_titles = new[] { "Welcome", "Drop", "Win", "Spin", "Level", "Upgrade", "Menu" };
		d.tutorial_texts = new[] { "Push the coins off the table.", "Tap the table to drop a coin.", "Coins over the front edge are yours.", "Coins through the slot spin the reels.", "Wins bring XP, levels bring special coins.", "Special coins buy upgrades.", "Tap the top of the screen for the menu." };
		// Seven zero entries each, one per tutorial title and text.
		d.highlight_position_x = new float[7];
		d.highlight_position_y = new float[7];
		d.highlight_width = new float[7];
		d.highlight_height = new float[7];
		d.tutorial_highlight = Bar("tutorial_highlight", tutorial);
		d.tutorial_title = Text("tutorial_title", tutorial);
		d.tutorial_text = Text("tutorial_text", tutorial);
		d.progress = Bar("progress", progress_menu);
		d.level_text = Text("level_text", progress_menu);
		d.points_text = Text("points_text", progress_menu);
		d.fence_progress = Bar("fence_progress", upgrade);
		d.bonus_progress = Bar("bonus_progress", upgrade);
		d.limit_progress = Bar("limit_progress", upgrade);
		d.time_progress = Bar("time_progress", upgrade);
		d.fence_text = Text("fence_price", upgrade);
		d.bonus_text = Text("bonus_price", upgrade);
		d.limit_text = Text("limit_price", upgrade);
		d.time_text = Text("time_price", upgrade);
		d.price_gameobjects = Texts("price_", shop, 6);
		d.jp_bar = Bar("jackpot_bar", stats);
		d.free_spin_bar = Bar("free_spin_bar", stats);
		d.gold_bar = Bar("gold_bar", stats);
		d.diamond_bar = Bar("diamond_bar", stats);
		d.j_bar = Bar("j_bar", stats);
		d.q_bar = Bar("q_bar", stats);
		d.k_bar = Bar("k_bar", stats);
		d.a_bar = Bar("a_bar", stats);
		d.spent_text = Text("spent_text", stats);
		d.won_text = Text("won_text", stats);
		d.ratio_text = Text("ratio_text", stats);
		d.slot_text = Text("slot_text", stats);
		d.sound_button = Bar("sound_button", settings);
		d.sound_on_spr = new Sprite { name = "sound_on" };
		d.sound_off_spr = new Sprite { name = "sound_off" };
		d.top_ten_names_text = Texts("name_", ranking, 10);
		d.top_ten_scores_text = Texts("score_", ranking, 10);
		d.nr_players_text = Text("players_text", ranking);
		d.my_rank_text = Text("rank_text", ranking);
		d.my_name_text = Text("my_name_text", ranking);
		d.myname_input = Text("name_placeholder", ranking);
		name_input = Text("name_input_text", ranking).GetComponent<Text>();
		d.forbidden_names = new[] { "shit", "fuck", "idiot" };
		d.notification_screen = Make("notification", null);
		// Parented to the notification screen, so the text is hidden, and left out of show,
		// whenever that screen is inactive.
		d.notification_text = Text("notification_text", d.notification_screen);
		// One frame runs Start and then Update on every behaviour before the first command is
		// read.
		PlayerLoop.Frame();
		return d;
	}

	public static string Command(string line)
	{
		// Only the first space splits, so "type my name" sets the text "my name".
		var words = line.Trim().Split(' ', 2);
		var rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "tap":
				// "tap 540 960" gives one touch in the Began phase at (540, 960) for exactly one
				// frame; fewer than two numbers throws.
				var xy = rest.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				PlayerLoop.Frame(new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(xy[0], xy[1]) } });
				return "";
			case "wait":
				// Time passes in steps of 0.02 seconds, so "wait 1" runs 50 frames.
				PlayerLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				return "";
			case "press":
				var call = rest.Split(' ', 2);
				// "press buy 3" calls buy with the int 3; with no argument only methods without
				// parameters are called, and a frame follows so the effect shows.
				game.gameObject.SendMessage(call[0], call.Length > 1 ? Argument(call[1]) : null);
				PlayerLoop.Frame();
				return "";
			case "type":
				// No frame runs here; the text is read when the game next looks at it.
				name_input.text = rest;
				return "";
			case "enter":
				return Enter(rest);
			case "key":
				// Key names are read without case, so "key escape" releases Escape for one frame.
				PlayerLoop.Frame(keysUp: new[] { Enum.Parse<KeyCode>(rest, true) });
				return "";
			case "pause":
			case "resume":
				// Pause and resume run no frame; they only broadcast true or false to the active
				// objects.
				PlayerLoop.Pause(words[0] == "pause");
				return "";
			case "quit":
				PlayerLoop.Quit();
				return "";
			case "show":
				return Show();
			case "":
				return "";
		}
		return "unknown command: " + line + "\n";
	}

	static object Argument(string text)
	{
		// Tried in this order: "3" gives an int, "2.5" or "1e3" a float, "true" a bool, and
		// anything else stays a string.
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
			return i;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
			return f;
		if (bool.TryParse(text, out var b))
			return b;
		return text;
	}

	// the physics: the coin nearest the front edge falls through the detector, then below the table
	static string Enter(string detector)
	{
		// The lowest x counts as nearest the front edge; on equal x the earlier object in the
		// scene wins, as OrderBy keeps order.
		var piece = GameObject.FindGameObjectsWithTag("coin").OrderBy(o => o.transform.position.x).FirstOrDefault();
		if (piece == null)
			return "no coin on the table\n";
		// The detector name must match an active object, as in "enter win_detect"; otherwise Find
		// gives null and this throws, which Main prints.
		GameObject.Find(detector).SendMessage("OnTriggerEnter", piece.GetComponent<Collider>());
		// Dropping the piece to y = -4 puts it below the table before the frame runs.
		piece.transform.position = new Vector3(piece.transform.position.x, -4, piece.transform.position.z);
		PlayerLoop.Frame();
		return "";
	}

	static string Show()
	{
		var screen = new StringBuilder();
		// Only menus that are active, with all their parents active, are listed, in the order of
		// the menus array.
		screen.AppendLine("menus: " + string.Join(" ", menus.Where(m => GameObject.Find(m) != null)));
		foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
			screen.AppendLine(text.gameObject.name + ": " + text.text);
		// A reel with no material yet shows "-".
		screen.AppendLine("reels: " + string.Join(" ", new[] { game.walze1, game.walze2, game.walze3 }.Select(r => r.GetComponent<Renderer>().material?.name ?? "-")));
		screen.AppendLine("leds lit: " + UnityEngine.Object.FindObjectsOfType<led>().Count(l => l.an));
		return screen.ToString();
	}
}
