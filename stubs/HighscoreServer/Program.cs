// Stand-in for the game's highscore server (highscore.example): answers new_id.php and update_score.php from memory,
// on 127.0.0.1 at the port of the first argument (8080 without one), to plain requests and to those through an HTTP proxy setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 8080);
var players = new Dictionary<int, (string name, int score)>();
int last_id = 0;
listener.Start();
Console.WriteLine("highscore server on " + listener.LocalEndpoint);
while (true)
{
	using var client = listener.AcceptTcpClient();
	using var stream = client.GetStream();
	var reader = new StreamReader(stream);
	string status = "200 OK", body = "";
	try
	{
		var url = new Uri(new Uri("http://highscore.example"), reader.ReadLine().Split(' ')[1]);
		while (reader.ReadLine() is string header && header != "")
		{
		}
		var query = HttpUtility.ParseQueryString(url.Query);
		if (url.AbsolutePath == "/new_id.php")
			body = (++last_id).ToString();
		else if (url.AbsolutePath == "/update_score.php")
		{
			int id = int.Parse(query["id"]);
			players[id] = (query["name"], int.Parse(query["score"]));
			var ranking = players.OrderByDescending(p => p.Value.score).ThenBy(p => p.Key).ToList();
			var top = Enumerable.Range(0, 10).Select(i => i < ranking.Count ? ranking[i].Value : ("", 0)).ToList();
			body = string.Join(",", top.Select(p => p.Item1)) + ";" + string.Join(",", top.Select(p => p.Item1 == "" ? "" : p.Item2.ToString())) + ";" + players.Count + ";" + (ranking.FindIndex(p => p.Key == id) + 1);
		}
		else
			status = "404 Not Found";
	}
	catch (Exception)
	{
		status = "400 Bad Request";
	}
	var bytes = Encoding.UTF8.GetBytes(body);
	var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
	stream.Write(head);
	stream.Write(bytes);
}
