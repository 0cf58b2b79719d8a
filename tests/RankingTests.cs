using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;

// the online ranking against the stand-in highscore server, reached through the proxy setting
public class RankingTests : SceneTest, IDisposable
{
	readonly Process server;

	static int FreePort()
	{
		// Port 0 lets the system choose a free port, which is released again for the server.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	public RankingTests()
	{
		int port = FreePort();
		server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "HighscoreServer.dll") + "\" " + port) { RedirectStandardOutput = true });
		// The server prints its line only once it listens, so no request comes before that.
		server.StandardOutput.ReadLine();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		Play();
	}

	/// <summary>
	/// Listing IDisposable again maps the interface to this method, so xUnit's call reaches it and
	/// not only the base one.
	/// </summary>
	public new void Dispose()
	{
		server.Kill();
		base.Dispose();
	}

	[Fact]
	public void SendingTheScoreGetsAnIdAndFillsTheRankingMenu()
	{
		game.points = 120;
		// Enough frames for the routine to resume after its request; the first id the server hands
		// out is 1.
		Do("press menu 41", "wait 0.1");
		Assert.Equal(1, game.my_id);
		Assert.Equal(new[] { "ranking_menu" }, Shown());
		Assert.Equal(("Stranger", "120", "", "1", "1"), (Text("name_1"), Text("score_1"), Text("name_2"), Text("players_text"), Text("rank_text")));
	}

	[Fact]
	public void ASecondPlayerRanksAgainstTheFirst()
	{
		game.points = 300;
		Do("press menu 41", "wait 0.1", "type Anna", "press change_name", "wait 0.1");
		// A subdirectory has no PlayerPrefs file, so this is a new player, given id 2 by the same
		// server.
		Directory.SetCurrentDirectory(Directory.CreateDirectory("second").FullName);
		game = Game.Load();
		Play();
		game.points = 120;
		Do("press menu 41", "wait 0.1");
		Assert.Equal(2, game.my_id);
		Assert.Equal(("Anna", "300", "Stranger", "120", "2", "2"), (Text("name_1"), Text("score_1"), Text("name_2"), Text("score_2"), Text("players_text"), Text("rank_text")));
	}

	[Fact]
	public void ANameHoldingAForbiddenWordIsSentAsNoStrongWords()
	{
		Do("press menu 41", "wait 0.1", "type Bullshitter", "press change_name", "wait 0.1");
		// The replaced name is both what the server ranks and what the game shows as the player's
		// own.
		Assert.Equal(("NoStrongWords", "NoStrongWords"), (Text("name_1"), Text("my_name_text")));
	}

	[Fact]
	public void WithNoServerTheMainMenuSaysNoInternetConnection()
	{
		server.Kill();
		// Waits until the port is closed, so the request fails.
		server.WaitForExit();
		Do("press menu 41", "wait 0.1");
		Assert.Equal(new[] { "main_menu", "notification" }, Shown());
		Assert.Equal("No Internet Connection", Text("notification_text"));
	}
}
