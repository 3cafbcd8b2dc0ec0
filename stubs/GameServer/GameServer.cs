// Stand-in for the game's own server: a small HttpListener on 127.0.0.1 answering the requests the
// game's Server class sends (JSON over POST to "api/<call>"), from accounts, players, results,
// daily challenges and friends (the season's tour ranks computed from the results it holds), kept
// in a state file when it is given one, so a later run knows them; and serving the static files
// (language and player databases, promos, version lists) from a folder for every other GET; a
// database missing there is built from its SQL script (NAME.sql), the form the bundled databases
// ship in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServerStandIn
{
	public class GameServer : IDisposable
	{
		class Account { public string password; public string playerId; }

		readonly object gate = new object();
		readonly string staticFolder, stateFile;
		string keptState;
		HttpListener listener;
		int nextPlayer = 1;

		// What the game reads back, kept in the state file.
		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, JsonObject> players = new Dictionary<string, JsonObject>();
		readonly Dictionary<string, string> devices = new Dictionary<string, string>();
		readonly Dictionary<string, string> socialIds = new Dictionary<string, string>();
		readonly Dictionary<string, HashSet<string>> follows = new Dictionary<string, HashSet<string>>();
		readonly Dictionary<string, Dictionary<string, JsonObject>> trainingResults = new Dictionary<string, Dictionary<string, JsonObject>>();
		readonly Dictionary<string, Dictionary<string, JsonObject>> liveEventResults = new Dictionary<string, Dictionary<string, JsonObject>>();
		readonly Dictionary<string, Dictionary<string, JsonObject>> tourResults = new Dictionary<string, Dictionary<string, JsonObject>>();
		readonly List<JsonObject> dailyChallenges = new List<JsonObject>();

		/// <summary>E-mail addresses a password reset was asked for, in order.</summary>
		public readonly List<string> passwordResets = new List<string>();
		/// <summary>Files served in place of the folder's, by path ("minVersions.json"), as a test sets them.</summary>
		public readonly Dictionary<string, string> files = new Dictionary<string, string>();
		/// <summary>The calls answered, in order ("api/login", "ping.php", ...); the API calls are printed too.</summary>
		public readonly List<string> requests = new List<string>();

		public string BaseAddress { get; private set; }

		/// <summary>staticFolder: where GETs other than the API are read from (none when null);
		/// stateFile: where what it holds is read from at once and written as it changes (memory
		/// only when null).</summary>
		public GameServer(string staticFolder = null, string stateFile = null)
		{
			this.staticFolder = staticFolder;
			this.stateFile = stateFile;
			if (stateFile == null || !File.Exists(stateFile)) return;
			JsonObject s = JsonNode.Parse(keptState = File.ReadAllText(stateFile)).AsObject();
			nextPlayer = (int)Num(s["nextPlayer"]);
			Fill(accounts, s["accounts"]);
			Fill(players, s["players"]);
			Fill(devices, s["devices"]);
			Fill(socialIds, s["socialIds"]);
			Fill(follows, s["follows"]);
			Fill(trainingResults, s["trainingResults"]);
			Fill(liveEventResults, s["liveEventResults"]);
			Fill(tourResults, s["tourResults"]);
		}

		static readonly JsonSerializerOptions stateOptions = new JsonSerializerOptions { IncludeFields = true };

		static void Fill<T>(Dictionary<string, T> into, JsonNode from)
		{
			if (from != null) foreach (var kv in from.Deserialize<Dictionary<string, T>>(stateOptions)) into[kv.Key] = kv.Value;
		}

		/// <summary>Writes what it holds to the state file when that has changed.</summary>
		void Keep()
		{
			if (stateFile == null) return;
			string state = JsonSerializer.Serialize(new { nextPlayer, accounts, players, devices, socialIds, follows, trainingResults, liveEventResults, tourResults }, stateOptions);
			if (state == keptState) return;
			File.WriteAllText(stateFile + ".new", state);
			File.Move(stateFile + ".new", stateFile, true);
			keptState = state;
		}

		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Start(int port) { Start("http://127.0.0.1:" + port + "/"); }

		/// <summary>Starts listening at a base address such as "http://127.0.0.1:5080/".</summary>
		public void Start(string baseAddress)
		{
			BaseAddress = baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(BaseAddress);
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		public void Dispose() { Stop(); }

		/// <summary>Adds a daily challenge (a JSON object with at least "matchId") to those offered.</summary>
		public void AddDailyChallenge(string json)
		{
			lock (gate) dailyChallenges.Add(JsonNode.Parse(json).AsObject());
		}

		/// <summary>The stored player with that id, as JSON, or null.</summary>
		public string Player(string playerId)
		{
			lock (gate) return players.TryGetValue(playerId ?? "", out JsonObject p) ? p.ToJsonString() : null;
		}

		void Serve()
		{
			HttpListener l = listener;
			while (l.IsListening)
			{
				HttpListenerContext context;
				try { context = l.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.WriteLine("GameServer: " + e.Message); }
				finally { context.Response.Close(); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.TrimStart('/');
			string prefix = new Uri(BaseAddress).AbsolutePath.TrimStart('/');
			if (path.StartsWith(prefix)) path = path.Substring(prefix.Length);
			lock (gate) requests.Add(path);
			if (path == "ping.php") { Send(context, 200, "text/plain", Encoding.UTF8.GetBytes("ok")); return; }
			if (path.StartsWith("api/"))
			{
				Console.WriteLine("GameServer: " + path);
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				JsonObject request = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body).AsObject();
				JsonObject answer;
				lock (gate)
				{
					answer = Call(path.Substring(4), request);
					Keep();
				}
				Send(context, answer == null ? 404 : 200, "application/json", Encoding.UTF8.GetBytes((answer ?? Error("unknownCall", path)).ToJsonString()));
				return;
			}
			SendFile(context, path);
		}

		/// <summary>A file of the folder; a database NAME missing there is built from NAME.sql, the form
		/// the game's bundled databases ship in.</summary>
		void SendFile(HttpListenerContext context, string path)
		{
			string text;
			lock (gate) files.TryGetValue(path, out text);
			if (text != null) { Send(context, 200, "application/octet-stream", Encoding.UTF8.GetBytes(text)); return; }
			// The language databases (languages/en.db) are the scripts the game bundles at the folder's root.
			if (path.StartsWith("languages/")) path = path.Substring("languages/".Length);
			string file = staticFolder == null ? null : Path.GetFullPath(Path.Combine(staticFolder, Uri.UnescapeDataString(path)));
			bool script = file != null && !File.Exists(file) && File.Exists(file + ".sql");
			if (file == null || !file.StartsWith(Path.GetFullPath(staticFolder)) || !(File.Exists(file) || script))
			{
				Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
				return;
			}
			if (script) file += ".sql";
			DateTime modified = File.GetLastWriteTimeUtc(file);
			modified = modified.AddTicks(-(modified.Ticks % TimeSpan.TicksPerSecond));
			context.Response.Headers["Last-Modified"] = modified.ToString("R");
			string since = context.Request.Headers["If-Modified-Since"];
			// As HTTP has it, a date later than the server's time is invalid and ignored.
			if (since != null && DateTime.TryParse(since, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out DateTime sinceTime) && modified <= sinceTime && sinceTime <= DateTime.UtcNow)
			{
				Send(context, 304, "text/plain", new byte[0]);
				return;
			}
			Send(context, 200, "application/octet-stream", script ? Database(file) : File.ReadAllBytes(file));
		}

		static byte[] Database(string sqlFile)
		{
			string db = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N") + ".db");
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + db + ";Pooling=False"))
			{
				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = "BEGIN;\n" + File.ReadAllText(sqlFile) + "\nCOMMIT;";
				command.ExecuteNonQuery();
			}
			byte[] bytes = File.ReadAllBytes(db);
			File.Delete(db);
			return bytes;
		}

		/// <summary>Answers and closes the connection: the listener drops a connection left idle for
		/// 15 s of real time, and a request the client sent on it at that moment, reusing it, would
		/// fail (connection reset by peer).</summary>
		static void Send(HttpListenerContext context, int status, string type, byte[] bytes)
		{
			context.Response.KeepAlive = false;
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		// ---- the API ----

		static JsonObject Error(string code, string message)
		{
			return new JsonObject { ["error"] = code, ["message"] = message };
		}

		static JsonObject Saved() { return new JsonObject { ["saved"] = true }; }

		static string Text(JsonObject o, string key)
		{
			JsonNode n = o[key];
			return n == null ? "" : n.GetValueKind() == System.Text.Json.JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
		}

		static double Num(JsonNode n)
		{
			string text = n == null ? "" : n.GetValueKind() == System.Text.Json.JsonValueKind.Number ? n.ToJsonString() : n.ToString();
			return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0;
		}

		static JsonObject Copy(JsonNode node) { return node == null ? null : JsonNode.Parse(node.ToJsonString()).AsObject(); }

		JsonObject PlayerAnswer(string playerId) { return new JsonObject { ["player"] = Copy(players[playerId]) }; }

		/// <summary>A new player under a long unique id, as the real server makes them (none near a tour
		/// player's id, such as "m01").</summary>
		string NewPlayer(bool anonymous, string firstName, string lastName)
		{
			string id = Guid.NewGuid().ToString("N");
			int number = nextPlayer++;
			string display = (firstName + " " + lastName).Trim();
			players[id] = new JsonObject
			{
				["playerId"] = id, ["firstName"] = firstName, ["lastName"] = lastName,
				["displayName"] = display == "" ? "Player p" + number : display, ["isAnonymous"] = anonymous,
			};
			return id;
		}

		/// <summary>Signs in to an existing player: the player itself when nobody is signed in,
		/// "linked" when it is the one signed in, a conflict carrying it otherwise.</summary>
		JsonObject SignInTo(string playerId, string current)
		{
			if (current == "" || !players.ContainsKey(current)) return PlayerAnswer(playerId);
			if (current == playerId) return new JsonObject { ["linked"] = true };
			JsonObject conflict = Error("conflict", "This account belongs to another player.");
			conflict["player"] = Copy(players[playerId]);
			return conflict;
		}

		/// <summary>A player as a friend of me: id, names, and whether me follows them.</summary>
		JsonObject Friend(string me, string id)
		{
			JsonObject p = players[id];
			return new JsonObject
			{
				["playerId"] = id, ["displayName"] = Text(p, "displayName"), ["firstName"] = Text(p, "firstName"), ["lastName"] = Text(p, "lastName"),
				["following"] = follows.TryGetValue(me, out var set) && set.Contains(id),
			};
		}

		Dictionary<string, JsonObject> Results(Dictionary<string, Dictionary<string, JsonObject>> all, string playerId)
		{
			if (!all.TryGetValue(playerId, out var r)) all[playerId] = r = new Dictionary<string, JsonObject>();
			return r;
		}

		JsonObject Call(string call, JsonObject q)
		{
			string me = Text(q, "playerId");
			bool known = players.ContainsKey(me);
			switch (call)
			{
				case "deviceLogin":
				{
					string device = Text(q, "deviceId");
					if (!devices.TryGetValue(device, out string id) || !players.ContainsKey(id)) devices[device] = id = NewPlayer(true, "", "");
					return PlayerAnswer(id);
				}
				case "login":
				{
					if (!accounts.TryGetValue(Text(q, "email"), out Account a)) return Error("unknownEmail", "No account uses this e-mail address.");
					if (a.password != Text(q, "password")) return Error("wrongPassword", "Wrong password.");
					return SignInTo(a.playerId, me);
				}
				case "createAccount":
				{
					string email = Text(q, "email");
					if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return Error("invalidEmail", "This is not an e-mail address.");
					if (Text(q, "password") == "") return Error("emptyPassword", "Please enter a password.");
					if (accounts.ContainsKey(email)) return Error("emailTaken", "This e-mail address is already registered.");
					string id = known ? me : NewPlayer(false, "", "");
					accounts[email] = new Account { password = Text(q, "password"), playerId = id };
					players[id]["email"] = email;
					players[id]["isAnonymous"] = false;
					return known ? new JsonObject { ["linked"] = true } : PlayerAnswer(id);
				}
				case "resetPassword":
				{
					string email = Text(q, "email");
					if (!accounts.ContainsKey(email)) return Error("unknownEmail", "No account uses this e-mail address.");
					passwordResets.Add(email);
					return new JsonObject { ["sent"] = true };
				}
				case "socialLogin":
				{
					string key = Text(q, "service") + ":" + Text(q, "socialId");
					if (socialIds.TryGetValue(key, out string id) && players.ContainsKey(id)) return SignInTo(id, me);
					socialIds[key] = id = known ? me : NewPlayer(false, Text(q, "firstName"), Text(q, "lastName"));
					players[id]["isAnonymous"] = false;
					return known ? new JsonObject { ["linked"] = true } : PlayerAnswer(id);
				}
			}
			if (!known) return Error("unknownPlayer", "Unknown player.");
			JsonObject player = players[me];
			switch (call)
			{
				case "getAvatar":
					return player["avatar"] == null ? new JsonObject() : new JsonObject { ["avatar"] = Copy(player["avatar"]) };
				case "saveAvatar":
					player["avatar"] = Copy(q["avatar"]);
					return Saved();
				case "updateName":
					player["firstName"] = Text(q, "firstName");
					player["lastName"] = Text(q, "lastName");
					player["displayName"] = (Text(q, "firstName") + " " + Text(q, "lastName")).Trim();
					return Saved();
				case "updateCoach":
				case "updateBuildVersion":
				case "saveWildCards":
				case "saveTokens":
				case "saveEnergyDrinks":
				case "registerPush":
					foreach (var kv in q) if (kv.Key != "playerId") player[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
					return Saved();
				case "trainingResults":
					return new JsonObject { ["results"] = new JsonArray(Results(trainingResults, me).Values.Select(r => (JsonNode)Copy(r)).ToArray()) };
				case "submitTrainingResult":
					Results(trainingResults, me)[Text(q["result"].AsObject(), "matchId")] = Copy(q["result"]);
					return Saved();
				case "dailyEvents":
				{
					var done = Results(liveEventResults, me);
					// Open: not played by this player and not ended (an "endTime" in Unix seconds, where given).
					double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
					var open = DailyChallenges().Where(c => !done.ContainsKey(Text(c, "matchId")) && (c["endTime"] == null || Num(c["endTime"]) > now)).Select(c => (JsonNode)Copy(c)).ToArray();
					if (open.Length > 0) return new JsonObject { ["events"] = new JsonArray(open) };
					return new JsonObject { ["secondsToNext"] = (long)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds + 1 };
				}
				case "submitLiveEvent":
				case "forfeitLiveEvent":
				{
					JsonObject result = Copy(q["result"]);
					string matchId = Text(result, "matchId");
					if (!DailyChallenges().Any(c => Text(c, "matchId") == matchId)) return Error("timeout", "This challenge is over.");
					var done = Results(liveEventResults, me);
					if (done.ContainsKey(matchId)) return Error("conflict", "A result for this challenge is in already.");
					done[matchId] = result;
					result["totalPlayers"] = liveEventResults.Values.Count(r => r.ContainsKey(matchId));
					result["state"] = call == "forfeitLiveEvent" ? "forfeited" : "submitted";
					return new JsonObject { ["result"] = Copy(result) };
				}
				case "tournamentResults":
					return new JsonObject { ["results"] = new JsonArray(Results(tourResults, me).Values.Select(r => (JsonNode)Copy(r)).ToArray()) };
				case "submitTournamentResult":
				{
					JsonObject result = Copy(q["result"]);
					string key = Text(result, "seasonId") + "/" + Text(result, "tournamentId");
					var done = Results(tourResults, me);
					if (done.TryGetValue(key, out JsonObject earlier))
					{
						JsonObject conflict = Error("conflict", "A result for this tournament is in already.");
						conflict["result"] = Copy(earlier);
						return conflict;
					}
					result["playerId"] = me;
					done[key] = result;
					result["rank"] = Ranking(Text(result, "seasonId")).IndexOf(me) + 1;
					return new JsonObject { ["result"] = Copy(result) };
				}
				case "tourRanks":
				{
					// The season of the player's latest result, each of its players with their results in it.
					var latest = Latest(me);
					string season = latest == null ? "" : Text(latest, "seasonId");
					var rows = Ranking(season).Select((id, i) => (JsonNode)new JsonObject { ["rank"] = i + 1,
						["results"] = new JsonArray(tourResults[id].Values.Where(r => Text(r, "seasonId") == season).Select(r => (JsonNode)Copy(r)).ToArray()) });
					return new JsonObject { ["ranks"] = new JsonArray(rows.ToArray()) };
				}
				case "resetTour":
					Results(tourResults, me).Clear();
					return Saved();
				case "validatePurchase":
					return new JsonObject { ["valid"] = Text(q, "receipt") != "" && Text(q, "productId") != "" };
				case "searchFriends":
				{
					// The text typed, found in a player's e-mail address or name.
					string text = Text(q, "email");
					var found = players.Keys.Where(id => text != "" && id != me && (Text(players[id], "email") + "\n" + Text(players[id], "displayName")).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
					return new JsonObject { ["friends"] = new JsonArray(found.Select(id => (JsonNode)Friend(me, id)).ToArray()) };
				}
				case "followFriends":
				{
					if (!follows.TryGetValue(me, out var set)) follows[me] = set = new HashSet<string>();
					string service = Text(q, "service");
					foreach (JsonNode n in q["ids"].AsArray())
					{
						string id = n.GetValue<string>();
						if (service != "garteno") socialIds.TryGetValue(service + ":" + id, out id);
						if (id != null && id != me && players.ContainsKey(id)) set.Add(id);
					}
					return Saved();
				}
				case "followedFriends":
				{
					var set = follows.TryGetValue(me, out var s) ? s : new HashSet<string>();
					return new JsonObject { ["friends"] = new JsonArray(set.Select(id => (JsonNode)Friend(me, id)).ToArray()) };
				}
				case "friendRanks":
				{
					var ids = new List<string> { me };
					if (follows.TryGetValue(me, out var set)) ids.AddRange(set);
					var rows = ids.Select(id => new JsonObject { ["playerId"] = id, ["displayName"] = Text(players[id], "displayName"), ["rank"] = Rank(id) })
						.OrderBy(r => Num(r["rank"]) == 0 ? double.MaxValue : Num(r["rank"])).Select(r => (JsonNode)r).ToArray();
					return new JsonObject { ["week"] = (int)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalDays / 7), ["players"] = new JsonArray(rows) };
				}
			}
			return null;
		}

		JsonObject Latest(string playerId)
		{
			return Results(tourResults, playerId).Values.OrderByDescending(r => Num(r["seasonId"])).ThenByDescending(r => Num(r["tournamentId"])).FirstOrDefault();
		}

		/// <summary>The rank of a player's latest tournament result; 0 before any.</summary>
		int Rank(string playerId)
		{
			var latest = Latest(playerId);
			return latest == null ? 0 : (int)Num(latest["rank"]);
		}

		/// <summary>The ids of the players with results in the season, most points in it first (at equal
		/// points, the one who had results first).</summary>
		List<string> Ranking(string season)
		{
			return tourResults.Where(p => p.Value.Values.Any(r => Text(r, "seasonId") == season))
				.OrderByDescending(p => p.Value.Values.Where(r => Text(r, "seasonId") == season).Sum(r => Num(r["points"]))).Select(p => p.Key).ToList();
		}

		/// <summary>The challenges offered: those of dailyChallenges.json (a test's in files, else the
		/// folder's), whose times count seconds from the current day's start (UTC), then those added.</summary>
		List<JsonObject> DailyChallenges()
		{
			string path = staticFolder == null ? null : Path.Combine(staticFolder, "dailyChallenges.json");
			if (!files.TryGetValue("dailyChallenges.json", out string text) && path != null && File.Exists(path)) text = File.ReadAllText(path);
			double today = (DateTime.UtcNow.Date - new DateTime(1970, 1, 1)).TotalSeconds;
			var all = new List<JsonObject>();
			foreach (JsonNode c in text == null ? new JsonArray() : JsonNode.Parse(text).AsArray())
			{
				JsonObject challenge = Copy(c);
				foreach (string time in new[] { "startTime", "endTime" }) challenge[time] = today + Num(challenge[time]);
				all.Add(challenge);
			}
			all.AddRange(dailyChallenges);
			return all;
		}
	}
}
