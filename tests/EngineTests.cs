using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the scripts that need no scene, run by the stand-in's player loop
public class EngineTests
{
	readonly StringWriter log = new StringWriter();

	public EngineTests()
	{
		// xUnit makes a new instance for each test, and this reset empties the scene and
		// coroutines the previous test left.
		PlayerLoop.Reset();
		Console.SetError(log);
	}

	static GameObject LedPrefab()
	{
		// Taken out of the scene, the template is never started or counted; only the copies that
		// Instantiate makes are.
		var prefab = PlayerLoop.Prefab(new GameObject("led", typeof(led), typeof(Renderer)));
		prefab.GetComponent<led>().mat_an = new Material { name = "on" };
		return prefab;
	}

	static int[] Lit(GameObject[] leds, int count)
	{
		// Indices come out ascending, so they compare directly with the expected arrays.
		return Enumerable.Range(0, count).Where(i => leds[i].GetComponent<led>().an).ToArray();
	}

	// frame by frame, each change of the lit leds must be the one that the expected function gives
	static int Changes(float seconds, Func<int[]> lit, Func<int[]> expected)
	{
		int changes = 0;
		var last = lit();
		// About seconds / step frames, e.g. about 50 for one second.
		for (int frame = 0; frame < seconds / PlayerLoop.step; frame++)
		{
			PlayerLoop.Frame();
			// expected is evaluated only after a frame that changed the set, so it reads the
			// controller's timer as that frame left it.
			if (lit().SequenceEqual(last))
				continue;
			last = lit();
			Assert.Equal(expected(), last);
			changes++;
		}
		return changes;
	}

	[Fact]
	public void LedControllerRunsTheEdgeThenFlickersThenSpinAndWinModes()
	{
		var lights = new GameObject("main", typeof(led_controller)).GetComponent<led_controller>();
		lights.myled = LedPrefab();
		// The first frame runs Start, which must make 40 led copies; only the first 36 are
		// watched.
		PlayerLoop.Frame();
		Assert.Equal(40, UnityEngine.Object.FindObjectsOfType<led>().Length);
		Func<int[]> lit = () => Lit(lights.leds, 36);

		// One led at a time, one behind the timer: led_timer 0 lights led 35, led_timer 5 lights
		// led 4; exactly 70 such steps in 4.2 seconds.
		Assert.Equal(70, Changes(4.2f, lit, () => new[] { (lights.led_timer + 35) % 36 }));
		PlayerLoop.Run(0.1f);
		Assert.Equal(2, lights.led_mode);
		// In mode 2 every change is all 36 on or all off.
		Assert.True(Changes(1, lit, () => lit().Length == 36 ? Enumerable.Range(0, 36).ToArray() : new int[0]) >= 8);
		PlayerLoop.Run(3);
		Assert.Equal(1, lights.led_mode);
		Assert.True(lit().Length <= 1);

		// Spin mode lights the even leds, then three frames later the odd ones; switching it off
		// clears them at once.
		lights.spin_mode(true);
		PlayerLoop.Run(0.06f);
		Assert.Equal(Enumerable.Range(0, 18).Select(i => i * 2), lit());
		PlayerLoop.Run(0.06f);
		Assert.Equal(Enumerable.Range(0, 18).Select(i => i * 2 + 1), lit());
		lights.spin_mode(false);
		Assert.Empty(lit());
		PlayerLoop.Run(0.06f);
		Assert.Single(lit());

		lights.win_mode(true);
		PlayerLoop.Run(0.06f);
		Assert.Equal(new[] { 0, 9, 18, 27 }, lit());
		// Four leds nine apart move together: led_timer 3 gives 2, 11, 20, 29.
		Assert.True(Changes(1, lit, () => new[] { 0, 9, 18, 27 }.Select(i => i + (lights.led_timer + 8) % 9).ToArray()) >= 16);
		lights.win_mode(false);
		PlayerLoop.Run(0.06f);
		Assert.Equal(new[] { 0 }, lit());
	}

	[Fact]
	public void ArrowControllerRunsTwoArrowsOverItsTenLeds()
	{
		var arrows = new GameObject("arrows", typeof(arrow_controller)).GetComponent<arrow_controller>();
		arrows.myled = LedPrefab();
		PlayerLoop.Frame();
		Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<led>().Length);
		Func<int[]> lit = () => Lit(arrows.leds, 10);

		// Two arrows of five leds: led_timer 0 lights leds 4 and 9, led_timer 1 lights leds 0 and
		// 5.
		Assert.True(Changes(2, lit, () => new[] { (arrows.led_timer + 4) % 5, (arrows.led_timer + 4) % 5 + 5 }) >= 16);
	}

	[Fact]
	public void CoinBelowTheTableRemovesItself()
	{
		// At y -2.9 the coin stays; at -3.1 it is gone after that same frame, as Destroy takes
		// effect at the frame's end, and it has logged "tot".
		var piece = new GameObject("coin", typeof(coin));
		piece.transform.position = new Vector3(0, -2.9f, 0);
		PlayerLoop.Frame();
		Assert.NotNull(GameObject.Find("coin"));

		piece.transform.position = new Vector3(0, -3.1f, 0);
		PlayerLoop.Frame();
		Assert.Null(GameObject.Find("coin"));
		Assert.Contains("tot", log.ToString());
	}

	[Fact]
	public void TimetestLogsTheSecondsSince1970EachFrame()
	{
		new GameObject("timetest", typeof(timetest));
		PlayerLoop.Frame();
		PlayerLoop.Frame();

		var lines = log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		// Two frames give exactly two lines, each a Unix time in seconds no more than two seconds
		// old.
		Assert.Equal(2, lines.Length);
		Assert.All(lines, line => Assert.InRange(long.Parse(line), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 2, DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
	}
}
