// Stand-in for the game server, which is not rebuilt: it listens on the address it is given and
// answers each posted USERID with a random opponent deck from the opponents file, other than the
// caller's own, or with {"user":{"status":false}} when there is none.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class GameServer {
	public static void Main(string[] args) {
		if (args.Length < 2) {
			Console.WriteLine("usage: <address, such as http://localhost:8080/> <opponents file>");
			return;
		}
		start(args[0], args[1]).Join();
	}

	/// <summary>Listens on the address and answers on a background thread, which it returns.</summary>
	public static Thread start(string address, string opponentsfile) {
		JsonElement[] opponents = JsonDocument.Parse(File.ReadAllText(opponentsfile)).RootElement.EnumerateArray().ToArray();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(address);
		listener.Start();
		Console.WriteLine("Game server stand-in listening on " + address);
		Thread thread = new Thread(() => {
			while (true) {
				HttpListenerContext context = listener.GetContext();
				string form = new StreamReader(context.Request.InputStream).ReadToEnd();
				string userid = form.Split('&').Select(field => field.Split('=')).Where(field => field[0] == "USERID")
					.Select(field => Uri.UnescapeDataString(field[1])).FirstOrDefault();
				JsonElement[] others = opponents.Where(o => o.GetProperty("user").GetProperty("id").GetString() != userid).ToArray();
				string reply = others.Length == 0 ? "{\"user\":{\"status\":false}}" : others[Random.Shared.Next(others.Length)].GetRawText();
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes);
				context.Response.Close();
			}
		});
		thread.IsBackground = true;
		thread.Start();
		return thread;
	}
}
