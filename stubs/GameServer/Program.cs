// Stand-in for the game's server (game-server.example): listens on 127.0.0.1:PORT and is reached as an HTTP proxy; answers each endpoint the game calls with JSON built from the form and its own small data, and logs each request as one line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

static class Program
{
	const string Host = "game-server.example";
	const string Base = "http://" + Host + "/";

	// The server's own folder: GAME_SERVER_DATA, default .gameserver.
	static readonly string dataFolder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? ".gameserver";
	// The devices given their gift, kept across restarts.
	static readonly string giftedDevices = Path.Combine(dataFolder, "gifted-devices.txt");
	// A reply set for the next call of an endpoint: the file replies/<endpoint> in the same folder, given once as it is.
	static readonly string replies = Path.Combine(dataFolder, "replies");
	static int slidingAdCount;

	// Own data: the games this publisher advertises (app id, name, wide tile).
	static readonly (string id, string name, bool wide)[] games = {
		("1001", "golden-reels", true), ("1002", "lucky-sevens", false), ("1003", "pharaoh-spins", false), ("1004", "dragon-fortune", false)
	};

	// Symbol weights per machine type: normal 1..8, scatter, bonus, wild, jackpot.
	static readonly Dictionary<string, int[]> weights = new Dictionary<string, int[]> {
		{ "NORMAL", new[] { 30, 30, 30, 53, 60, 60, 65, 80, 15, 15, 16, 5 } },
		{ "CASCADE", new[] { 25, 25, 30, 53, 60, 60, 65, 85, 15, 15, 14, 5 } },
		{ "CLASSIC", new[] { 1, 5, 40, 80, 120, 0, 0, 0, 0, 0, 3, 1 } },
		{ "CLASSIC_CASCADE", new[] { 1, 5, 40, 80, 120, 0, 0, 0, 0, 0, 3, 1 } },
	};

	static readonly Dictionary<string, int> columns = new Dictionary<string, int> {
		{ "TABLE_3X5", 5 }, { "FIVE", 5 }, { "TABLE_4X5", 5 }, { "FIVE_TALL", 5 }, { "TABLE_4X4X4X3X2", 5 }, { "FIVE_STEPPED", 5 },
		{ "TABLE_3X3", 3 }, { "THREE", 3 }, { "TABLE_1X3", 3 }, { "THREE_WILDS", 3 },
	};

	// Daily sale: coins and free coins of coinpack1..6.
	static readonly int[][] salePacks = { new[] { 500000, 5250000 }, new[] { 250000, 1875000 }, new[] { 100000, 600000 }, new[] { 50000, 225000 }, new[] { 25000, 75000 }, new[] { 5000, 7500 } };

	static readonly byte[] blankPng = Png(1, 1);

	static void Main(string[] args)
	{
		int port;
		if (!int.TryParse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
			port = 8642;
		var builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
		var app = builder.Build();
		app.Run(Handle);
		app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("game-server listening on 127.0.0.1:" + port));
		app.Run();
	}

	static async Task Handle(HttpContext ctx)
	{
		var req = ctx.Request;
		var fields = new Dictionary<string, string>();
		foreach (var q in req.Query)
			fields[q.Key] = q.Value.ToString();
		if (req.HasFormContentType) {
			foreach (var f in await req.ReadFormAsync())
				fields[f.Key] = f.Value.ToString();
		}
		string endpoint = req.Path.Value.TrimStart('/');
		int status = 200;
		object reply;
		byte[] body = null;
		string contentType = "application/json";
		if (req.Host.Host != Host && req.Host.Host != "127.0.0.1" && req.Host.Host != "localhost") {
			endpoint = req.Scheme + "://" + req.Host + req.Path;
			status = 404;
			reply = new { error = "unknown host" };
		} else if (endpoint.StartsWith("img/") && endpoint.EndsWith(".png")) {
			body = blankPng;
			contentType = "image/png";
			reply = null;
		} else if (endpoint.StartsWith("bundles/") && endpoint.EndsWith(".unity3d")) {
			body = Bundle(Path.GetFileNameWithoutExtension(endpoint));
			contentType = "application/octet-stream";
			reply = body == null ? new { error = "no such bundle" } : null;
			status = body == null ? 404 : 200;
		} else if (!endpoint.Contains('/') && File.Exists(Path.Combine(replies, endpoint))) {
			string set = Path.Combine(replies, endpoint);
			body = File.ReadAllBytes(set);
			File.Delete(set);
			reply = null;
		} else {
			reply = Answer(endpoint, fields, ref status);
		}
		if (body == null)
			body = JsonSerializer.SerializeToUtf8Bytes(reply);
		string logged = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
		Console.WriteLine(req.Method + " " + endpoint + (logged == "" ? "" : " " + logged) + " -> " + status);
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = contentType;
		await ctx.Response.Body.WriteAsync(body);
	}

	static object Answer(string endpoint, Dictionary<string, string> form, ref int status)
	{
		string Field(string name) => form.TryGetValue(name, out var v) ? v : "";
		var others = games.Where(g => g.id != Field("appid")).ToArray();
		switch (endpoint) {
		case "reportevent.php":
			if (Field("event_tag") == "")
				break;
			return new { ok = true };
		case "getgameconstants.php": {
			int lines, cols;
			if (!weights.TryGetValue(Field("machineType"), out var row) || !columns.TryGetValue(Field("machineTableType"), out cols) || !int.TryParse(Field("lines"), out lines) || lines <= 0)
				break;
			row = (int[])row.Clone();
			if (Field("istallwilds") == "True" || Field("isstickywilds") == "True")
				row[10] = Math.Min(row[10], 13);
			return new {
				probabilities = Enumerable.Repeat(row, cols).ToArray(),
				sackprob = new { prob = 120, interval = 40, minwin = 10, maxwin = 20 },
				odds_id = string.Join("-", Field("machineType"), Field("machineTableType"), lines, row[10]),
			};
		}
		case "getupdates.php":
			if (Field("stage") == "")
				return false;
			return new { url = Base + "bundles/" + Field("stage") + ".unity3d", version = Field("stage_version") };
		case "getcoinstore.php":
			return new {
				saleImage = Base + "img/sale_" + Field("appid") + ".png",
				coinpacks = Enumerable.Range(0, salePacks.Length).ToDictionary(i => "coinpack" + (i + 1), i => new { coins = salePacks[i][0], freecoins = salePacks[i][1] }),
			};
		case "specialgift.php":
			lock (giftedDevices) {
				if (Field("deviceid") == "" || File.Exists(giftedDevices) && File.ReadAllLines(giftedDevices).Contains(Field("deviceid")))
					return new { isgift = false };
				Directory.CreateDirectory(Path.GetDirectoryName(giftedDevices));
				File.AppendAllLines(giftedDevices, new[] { Field("deviceid") });
			}
			return new { isgift = true, coinsgift = "5000", levelsgift = "1", gifttext = "Welcome! Here are 5,000 coins and a level." };
		case "validatepurchase.php": {
			int coins;
			bool valid = Field("packID") != "" && Field("reciept").Contains(Field("packID")) && int.TryParse(Field("coins"), out coins) && coins > 0;
			return new { validpurchase = valid };
		}
		case "send_form_email.php":
			if (Field("name") == "" || Field("email") == "" || Field("message") == "")
				break;
			return new { sent = true };
		case "getinterstitial.php": {
			var g = others[0];
			return new { interstitials = new[] { new { interstitial_image_url = Base + "img/interstitial_" + g.name + ".png", ad_url = Base + "store/" + g.id } } };
		}
		case "getAdNetworksPriority.php":
			return new { adNetworks = new[] { "Chartboost", "MelriRia", "AppLovin" } };
		case "getmoregames.php":
			return new {
				more_games_data = others.Select(g => new { game_image_url = Base + "img/tile_" + g.name + ".png", game_url = Base + "store/" + g.id, isWide = g.wide ? "1" : "0", app_id = g.id }).ToArray(),
				more_games_background = new[] { Base + "img/moregames_background.png" },
			};
		case "getSlidingAd.php": {
			var g = others[(Interlocked.Increment(ref slidingAdCount) - 1) % others.Length];
			return new { ads = new[] { new { ad_image_url = Base + "img/slider_" + g.name + ".png", ad_url = Base + "store/" + g.id, ad_duration = "5" } } };
		}
		case "getAdUrl.php":
			return new { adUrl = Base + "store/" + others[0].id, action = "openurl", app_id = others[0].id };
		case "getShouldDisplayAds.php":
			return new { shouldDisplayAds = true };
		default:
			status = 404;
			return new { error = "unknown endpoint" };
		}
		status = 400;
		return new { error = "missing or bad fields" };
	}

	// A stage bundle is the zip of folder <GAME_SERVER_BUNDLES>/<stage>; none without that setting.
	static byte[] Bundle(string stage)
	{
		string root = Environment.GetEnvironmentVariable("GAME_SERVER_BUNDLES");
		string dir = root == null ? null : Path.Combine(root, stage);
		if (dir == null || !Directory.Exists(dir))
			return null;
		var ms = new MemoryStream();
		ZipFile.CreateFromDirectory(dir, ms);
		return ms.ToArray();
	}

	static byte[] Png(int width, int height)
	{
		var raw = new MemoryStream();
		using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			for (int y = 0; y < height; y++)
				z.Write(new byte[1 + width * 4]);
		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		Chunk(png, "IHDR", new byte[] { 0, 0, 0, (byte)width, 0, 0, 0, (byte)height, 8, 6, 0, 0, 0 });
		Chunk(png, "IDAT", raw.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte b in typed) {
			crc ^= b;
			for (int k = 0; k < 8; k++)
				crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
		}
		crc = ~crc;
		s.Write(BitConverter.GetBytes(data.Length).Reverse().ToArray());
		s.Write(typed);
		s.Write(BitConverter.GetBytes(crc).Reverse().ToArray());
	}
}
