/*
 * Wraps every call to the game's HTTP server in one static path. Each public method builds a
 * JSONClass body, chooses how the answer and a refusal become values, and hands all three to post.
 * post stamps the shared static player id into the body and starts send as a coroutine on a lazily
 * created runner that survives scene loads, so callbacks run a frame or more after the call
 * returns. send sorts each reply into a transport failure, a refusal or a success. toJson and
 * fromJson turn records into JSON and back through reflection over their public fields and
 * read-write properties, and present decides whether a key counts as there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game server's calls. Each posts a JSON object to AppConfig.apiDomain() + the call, with the
/// signed-in player's id, and hands the answer to the caller's signals on a later frame: a
/// transport error goes to failure as its text; an answer carrying "error" is a refusal and goes
/// to stfailure in the form that caller reads; anything else is the success.
/// </summary>
[Serializable]
public class Server
{
	/// <summary>
	/// Set by updatePlayerId and cleared by clearUrls. It is read when a call is posted, so
	/// changing it does not affect calls already started.
	/// </summary>
	private static string _playerId;

	[NonSerialized]
	private static MonoBehaviour _runner;

	/// <summary>The signed-in player's id, sent with every call; null when nobody is signed in.</summary>
	public static string playerId
	{
		get { return _playerId; }
	}

	/// <summary>
	/// Takes effect for calls posted after it; requests already in flight keep the id they were
	/// sent with.
	/// </summary>
	public static void updatePlayerId(string id)
	{
		_playerId = id;
	}

	/// <summary>Forgets the signed-in player, so later calls go out for nobody.</summary>
	public static void clearUrls()
	{
		_playerId = null;
	}

	/// <summary>
	/// Server is a plain class and cannot run coroutines itself, so it borrows a MonoBehaviour to
	/// host them.
	/// </summary>
	private static MonoBehaviour runner
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so a runner
			// destroyed elsewhere is rebuilt on the next call.
			if (_runner == null)
			{
				_runner = new GameObject("Server").AddComponent<CoroutineRunner>();
				// Keeps the runner, and any request still waiting on it, alive when a new scene
				// loads.
				UnityEngine.Object.DontDestroyOnLoad(_runner);
			}
			return _runner;
		}
	}

	// ---- sign-in ----

	public static void sendDeviceLogin(string deviceId, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["deviceId"] = deviceId;
		// Device sign-in refusals reach stfailure only as a message string, never as a player.
		post("deviceLogin", body, signIn(success), failure, error => stfailure.dispatch(message(error)));
	}

	public static void sendStickTennisLogin(string email, string password, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["email"] = email;
		body["password"] = password;
		// An email sign-in can be refused with a conflicting player attached. conflictOrMessage
		// passes that player on as an STPlayer, or the refusal text otherwise.
		post("login", body, signIn(success), failure, conflictOrMessage(stfailure));
	}

	public static void createStickTennisAccount(string email, string password, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["email"] = email;
		body["password"] = password;
		post("createAccount", body, signIn(success), failure, error => stfailure.dispatch(message(error)));
	}

	public static void resetPassword(string email, Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		JSONClass body = new JSONClass();
		body["email"] = email;
		// Success carries only the server's "sent" flag as a bool, not the whole answer.
		post("resetPassword", body, answer => success.dispatch(answer["sent"].AsBool), failure, error => stFailure.dispatch(message(error)));
	}

	/// <summary>data holds facebookId, firstName, lastName and email.</summary>
	public static void sendFacebookLogin(Hashtable data, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		// Convert.ToString turns a missing Hashtable entry (null) into an empty string, so absent
		// fields go out as "".
		sendSocialLogin("facebook", Convert.ToString(data["facebookId"]), Convert.ToString(data["firstName"]), Convert.ToString(data["lastName"]), Convert.ToString(data["email"]), success, failure, stfailure);
	}

	public static void sendGameCenterLogin(string gameCenterId, string userName, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		// Game Center supplies one name, which is sent as the first name; the last name and email
		// are left empty.
		sendSocialLogin("gamecenter", gameCenterId, userName, string.Empty, string.Empty, success, failure, stfailure);
	}

	public static void sendGoogleLogin(string googleId, string userName, string email, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		sendSocialLogin("google", googleId, userName, string.Empty, email, success, failure, stfailure);
	}

	private static void sendSocialLogin(string service, string socialId, string firstName, string lastName, string email, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["service"] = service;
		body["socialId"] = socialId;
		body["firstName"] = firstName;
		body["lastName"] = lastName;
		body["email"] = email;
		post("socialLogin", body, signIn(success), failure, conflictOrMessage(stfailure));
	}

	/// <summary>The player signed in to, or true when the sign-in was linked to the current one.</summary>
	private static Action<JSONNode> signIn(Signal1 success)
	{
		// Listeners on success must handle two types: an STPlayer when the answer names a player,
		// or the boolean true when it does not.
		return answer => success.dispatch(present(answer["player"]) ? (object)record<STPlayer>(answer["player"]) : (object)true);
	}

	/// <summary>A conflict hands over the other player; any other refusal its message.</summary>
	private static Action<JSONClass> conflictOrMessage(Signal1 stfailure)
	{
		// Casting both branches to object lets the conditional choose between an STPlayer and a
		// string.
		return error => stfailure.dispatch(present(error["player"]) ? (object)record<STPlayer>(error["player"]) : (object)message(error));
	}

	// ---- the player ----

	public static void fetchAvatarAndKitBag(Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		// A missing or JSON-null avatar reaches success as null, not as an empty STAvatar.
		post("getAvatar", new JSONClass(), answer => success.dispatch(present(answer["avatar"]) ? record<STAvatar>(answer["avatar"]) : null), failure, error => stfailure.dispatch(message(error)));
	}

	public static void saveAvatarAndKitBag(STAvatar avatar, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["avatar"] = toJson(avatar);
		// This refusal reaches stfailure as a LitJson JsonData parsed from the whole refusal text,
		// not just its message, so its listeners read it by key.
		post("saveAvatar", body, saved(success), failure, error => stfailure.dispatch(LitJson.JsonMapper.ToObject(error.ToString())));
	}

	public static void updatePlayerName(string firstName, string lastName, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["firstName"] = firstName;
		body["lastName"] = lastName;
		post("updateName", body, saved(success), failure, error => stfailure.dispatch(LitJson.JsonMapper.ToObject(error.ToString())));
	}

	public static void updatePlayerCoach(string coachTier, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["coach"] = coachTier;
		post("updateCoach", body, saved(success), failure, error => stfailure.dispatch(message(error)));
	}

	public static void updateBuildVersion(string buildVersion, JsonRequest request)
	{
		JSONClass body = new JSONClass();
		body["buildVersion"] = buildVersion;
		// Here the refusal is passed on as the raw JSONClass rather than as a message.
		post("updateBuildVersion", body, saved(request.success), request.failure, error => request.stFailure.dispatch(error));
	}

	public static void savePlayerWildCards(double wildCards, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		// Sent as a JSON number directly; toJson is not needed for a single value.
		body["wildCards"] = new JSONData(wildCards);
		post("saveWildCards", body, saved(success), failure, error => stfailure.dispatch(LitJson.JsonMapper.ToObject(error.ToString())));
	}

	public static void savePlayerTokens(double tokens, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["tokens"] = new JSONData(tokens);
		post("saveTokens", body, saved(success), failure, error => stfailure.dispatch(message(error)));
	}

	public static void saveEnergyDrinks(int energyDrinks, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["energyDrinks"] = new JSONData(energyDrinks);
		post("saveEnergyDrinks", body, saved(success), failure, error => stfailure.dispatch(message(error)));
	}

	/// <summary>An empty player id turns the device's notifications off.</summary>
	public static void registerPushNotifications(string forPlayerId, string token, string language, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		// This key is separate from the "playerId" that post adds to every body, so the two values
		// may differ.
		body["pushPlayerId"] = forPlayerId;
		body["pushToken"] = token;
		body["pushLanguage"] = language;
		post("registerPush", body, saved(success), failure, error => stfailure.dispatch(message(error)));
	}

	public static void validatePurchase(string receipt, string store, string signature, string userId, string productId, bool isApple, JsonRequest request)
	{
		JSONClass body = new JSONClass();
		body["receipt"] = receipt;
		body["store"] = store;
		body["signature"] = signature;
		body["userId"] = userId;
		body["productId"] = productId;
		body["isApple"] = new JSONData(isApple);
		// Success carries only the server's "valid" verdict as a bool.
		post("validatePurchase", body, answer => request.success.dispatch(answer["valid"].AsBool), request.failure, error => request.stFailure.dispatch(message(error)));
	}

	private static Action<JSONNode> saved(Signal1 success)
	{
		// Shared by calls whose answer is just a "saved" flag; success receives that bool.
		return answer => success.dispatch(answer["saved"].AsBool);
	}

	// ---- results ----

	/// <summary>Hands over a UnityScript Array of TrainingResult.</summary>
	public static void fetchTrainingResults(Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		// The typed list is copied into a UnityScript Array before it is dispatched.
		post("trainingResults", new JSONClass(), answer => success.dispatch(new UnityScript.Lang.Array(records<TrainingResult>(answer["results"]).ToArray())), failure, error => stfailure.dispatch(message(error)));
	}

	public static void submitTrainingResult(TrainingResult result, JsonRequest request)
	{
		JSONClass body = new JSONClass();
		body["result"] = toJson(result);
		post("submitTrainingResult", body, saved(request.success), request.failure, error => request.stFailure.dispatch(message(error)));
	}

	/// <summary>
	/// Hands over either the seconds (a uint) until the next daily challenge, or a
	/// List&lt;DailyMatchChallenge&gt; of the open ones; a refusal as its JSONClass.
	/// </summary>
	public static void fetchPlayerDailyEvents(JsonRequest request)
	{
		post("dailyEvents", new JSONClass(), answer =>
		{
			// The answer has one of two shapes: open events under "events", or a wait under
			// "secondsToNext". The wait is read as a double and cast to uint, so 90.7 becomes 90.
			if (present(answer["events"]))
				request.success.dispatch(records<DailyMatchChallenge>(answer["events"]));
			else
				request.success.dispatch((uint)answer["secondsToNext"].AsDouble);
		}, request.failure, error => request.stFailure.dispatch(error));
	}

	/// <summary>Hands over the server's LiveEventResult; "conflict" and "timeout" refusals as JSONClass.</summary>
	public static void submitLiveEventScore(LiveEventResult result, JsonRequest request)
	{
		sendLiveEvent("submitLiveEvent", result, request);
	}

	public static void forfeitLiveEvent(LiveEventResult result, JsonRequest request)
	{
		sendLiveEvent("forfeitLiveEvent", result, request);
	}

	private static void sendLiveEvent(string call, LiveEventResult result, JsonRequest request)
	{
		JSONClass body = new JSONClass();
		body["result"] = toJson(result);
		// Submit and forfeit share this body and answer shape; only the call name differs.
		post(call, body, answer => request.success.dispatch(record<LiveEventResult>(answer["result"])), request.failure, error => request.stFailure.dispatch(error));
	}

	/// <summary>Hands over a List&lt;TournamentResult&gt;.</summary>
	public static void fetchTournamentResults(JsonRequest request)
	{
		post("tournamentResults", new JSONClass(), answer => request.success.dispatch(records<TournamentResult>(answer["results"])), request.failure, error => request.stFailure.dispatch(error));
	}

	/// <summary>Hands over the stored TournamentResult; a refusal as its JSONClass, a conflict carrying the
	/// server's result under "result".</summary>
	public static void submitTournamentResult(TournamentResult result, JsonRequest request)
	{
		JSONClass body = new JSONClass();
		body["result"] = toJson(result);
		post("submitTournamentResult", body, answer => request.success.dispatch(record<TournamentResult>(answer["result"])), request.failure, error => request.stFailure.dispatch(error));
	}

	/// <summary>Hands over the season's rank table as the server ranks it: rank to the
	/// List&lt;TournamentResult&gt; of the player at that rank.</summary>
	public static void fetchTourRanks(JsonRequest request)
	{
		post("tourRanks", new JSONClass(), answer =>
		{
			Dictionary<int, object> ranks = new Dictionary<int, object>();
			// Each child carries its rank and its results. If two children share a rank, the later
			// one replaces the earlier in the dictionary.
			foreach (JSONNode node in answer["ranks"].Children)
				ranks[node["rank"].AsInt] = records<TournamentResult>(node["results"]);
			request.success.dispatch(ranks);
		}, request.failure, error => request.stFailure.dispatch(error));
	}

	public static void resetTour(JsonRequest request)
	{
		post("resetTour", new JSONClass(), saved(request.success), request.failure, error => request.stFailure.dispatch(message(error)));
	}

	// ---- friends ----

	/// <summary>Hands over a Hashtable of STFriend by player id.</summary>
	public static void searchFriends(string email, Signal1 success, Signal1 failure, Signal1 stfailure)
	{
		JSONClass body = new JSONClass();
		body["email"] = email;
		post("searchFriends", body, answer => success.dispatch(friendsById(answer["friends"])), failure, error => stfailure.dispatch(message(error)));
	}

	/// <summary>ids are player ids for "garteno", the service's own user ids otherwise.</summary>
	public static void followFriends(string service, List<string> ids, JsonRequest request)
	{
		JSONClass body = new JSONClass();
		body["service"] = service;
		JSONArray list = new JSONArray();
		foreach (string id in ids)
			list.Add(id);
		body["ids"] = list;
		post("followFriends", body, saved(request.success), request.failure, error => request.stFailure.dispatch(message(error)));
	}

	/// <summary>Hands over a Hashtable of STFriend by player id.</summary>
	public static void fetchFollowedFriends(JsonRequest request)
	{
		post("followedFriends", new JSONClass(), answer => request.success.dispatch(friendsById(answer["friends"])), request.failure, error => request.stFailure.dispatch(message(error)));
	}

	/// <summary>
	/// Hands over an STPlayerLocalizedRank whose world table holds the player and those they
	/// follow, best rank first, each a LitJson JsonData (playerId, displayName, rank).
	/// </summary>
	public static void fetchFriendRanks(JsonRequest request)
	{
		post("friendRanks", new JSONClass(), answer =>
		{
			STPlayerLocalizedRank ranking = new STPlayerLocalizedRank();
			// Only the world table is filled; its week comes straight from the answer.
			ranking.world.week = answer["week"].AsInt;
			foreach (JSONNode node in answer["players"].Children)
				ranking.world.players.Add(LitJson.JsonMapper.ToObject(node.ToString()));
			request.success.dispatch(ranking);
		}, request.failure, error => request.stFailure.dispatch(message(error)));
	}

	private static Hashtable friendsById(JSONNode list)
	{
		Hashtable friends = new Hashtable();
		// Keyed by the "playerId" text, so a duplicate id keeps only its last entry.
		foreach (JSONNode node in list.Children)
			friends[node["playerId"].Value] = record<STFriend>(node);
		return friends;
	}

	// ---- the request ----

	private static string message(JSONClass error)
	{
		// Prefers the refusal's "message"; when there is none, the "error" value itself is used as
		// the message.
		return present(error["message"]) ? error["message"].Value : error["error"].Value;
	}

	/// <summary>Posts the call now; its answer is handled on a later frame.</summary>
	private static void post(string call, JSONClass body, Action<JSONNode> answered, Signal1 failure, Action<JSONClass> refused)
	{
		// Writes into the caller's body. With nobody signed in, the key is still sent, as an empty
		// string.
		body["playerId"] = _playerId ?? string.Empty;
		// Returns at once; the coroutine sends the request and handles the answer on later frames.
		runner.StartCoroutine(send(call, body, answered, failure, refused));
	}

	private static IEnumerator send(string call, JSONClass body, Action<JSONNode> answered, Signal1 failure, Action<JSONClass> refused)
	{
		Hashtable headers = new Hashtable();
		headers["Content-Type"] = "application/json";
		// The body goes as UTF-8 JSON to the API domain followed by the call name, for example
		// "login".
		WWW www = new WWW(AppConfig.apiDomain() + call, Encoding.UTF8.GetBytes(body.ToString()), headers);
		// Suspends the coroutine until the request completes or fails.
		yield return www;
		JSONNode answer = null;
		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				// Parsing is tried only when the transport succeeded. A throw is logged and leaves
				// answer null, which the next check treats as a failure.
				answer = JSON.Parse(www.text);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
		// A reply that is empty, unparsable or not a JSON object (an array, say) counts as a
		// failure even with no transport error, and is reported under a fixed text.
		if (answer == null || answer.AsObject == null)
		{
			string error = string.IsNullOrEmpty(www.error) ? "Bad answer from the server" : www.error;
			Debug.Log("Server." + call + " failed: " + error);
			failure.dispatch(error);
		}
		else if (present(answer["error"]))
		{
			Debug.Log("Server." + call + " refused: " + answer.ToString());
			// Any present "error" key marks a refusal. The whole object goes to the call's refusal
			// handler, which decides what shape stfailure receives.
			refused(answer.AsObject);
		}
		else
		{
			// Only a JSON object with no error key reaches the success handler.
			answered(answer);
		}
	}

	// ---- records to and from JSON ----

	/// <summary>Whether the node is there and not JSON null.</summary>
	public static bool present(JSONNode node)
	{
		// A null node and a JSON null literal are both treated as absent.
		return node != null && !(node is JSONData && node.ToString() == "null");
	}

	private static T record<T>(JSONNode node)
	{
		return (T)fromJson(node, typeof(T));
	}

	private static List<T> records<T>(JSONNode list)
	{
		List<T> result = new List<T>();
		if (list != null)
			foreach (JSONNode node in list.Children)
				result.Add(record<T>(node));
		return result;
	}

	/// <summary>
	/// A record's public fields and read-write properties by name: strings, numbers, booleans,
	/// enums (by name), DateTimes (as Unix seconds), lists, dictionaries and nested records.
	/// </summary>
	public static JSONNode toJson(object value)
	{
		return toJson(value, 0);
	}

	private static JSONNode toJson(object value, int depth)
	{
		// depth counts nesting. Past eight levels a value becomes null and is dropped, so a record
		// that refers back to itself stops there instead of recursing forever.
		if (value == null || depth > 8)
			return null;
		// Values already in JSON form pass through untouched, so callers can mix raw nodes into
		// records.
		if (value is JSONNode)
			return (JSONNode)value;
		if (value is string)
			return new JSONData((string)value);
		if (value is bool)
			return new JSONData((bool)value);
		// Enums are written by name, which matches fromJson parsing names without regard to case.
		if (value is Enum)
			return new JSONData(value.ToString());
		// DateTimes are written as seconds since the Unix epoch in UTC; a local time is converted
		// to UTC first.
		if (value is DateTime)
			return new JSONData(((DateTime)value).ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
		// Other primitives and decimal become JSON numbers through double; an int 3 is written as
		// 3.
		if (value.GetType().IsPrimitive || value is decimal)
			return new JSONData(Convert.ToDouble(value));
		// The dictionary check must come before IEnumerable, because dictionaries are enumerable
		// too and must become objects. Keys go through ToString.
		if (value is IDictionary)
		{
			JSONClass map = new JSONClass();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				JSONNode item = toJson(entry.Value, depth + 1);
				// Comparing as object checks the reference itself, so only truly null items, such
				// as null values or ones past the depth limit, are skipped.
				if ((object)item != null)
					map[entry.Key.ToString()] = item;
			}
			return map;
		}
		if (value is IEnumerable)
		{
			JSONArray list = new JSONArray();
			foreach (object entry in (IEnumerable)value)
			{
				JSONNode item = toJson(entry, depth + 1);
				if ((object)item != null)
					list.Add(item);
			}
			return list;
		}
		// Any other value is treated as a record, with each member that members returns written
		// under its own name.
		JSONClass node = new JSONClass();
		foreach (MemberInfo member in members(value.GetType()))
		{
			object memberValue = member is FieldInfo ? ((FieldInfo)member).GetValue(value) : ((PropertyInfo)member).GetValue(value, null);
			JSONNode item = toJson(memberValue, depth + 1);
			if ((object)item != null)
				node[member.Name] = item;
		}
		return node;
	}

	/// <summary>
	/// Builds a value of the type from JSON, as toJson wrote it, or with the type's constructor
	/// taking a JSONNode where it has one; a missing node gives the default.
	/// </summary>
	public static object fromJson(JSONNode node, Type type)
	{
		// An absent node gives a value type's default (0, false) and null for reference types.
		if (!present(node))
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (typeof(JSONNode).IsAssignableFrom(type))
			return node;
		// A target of type object receives the node's text, so numbers arrive there as strings.
		if (type == typeof(string) || type == typeof(object))
			return node.Value;
		if (type == typeof(bool))
			return node.AsBool;
		// Case is ignored, so "Won" and "won" both parse to the same member.
		if (type.IsEnum)
			return Enum.Parse(type, node.Value, true);
		// The inverse of toJson: 90 gives 90 seconds after the Unix epoch, in UTC.
		if (type == typeof(DateTime))
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(node.AsDouble);
		// Numbers are read as double and then converted to the target type, so 3.0 becomes an int
		// 3.
		if (type.IsPrimitive || type == typeof(decimal))
			return Convert.ChangeType(node.AsDouble, type);
		if (type.IsArray)
		{
			// The array is sized from the node's count and filled by index.
			Array array = Array.CreateInstance(type.GetElementType(), node.Count);
			for (int i = 0; i < node.Count; i++)
				array.SetValue(fromJson(node[i], type.GetElementType()), i);
			return array;
		}
		if (typeof(IDictionary).IsAssignableFrom(type))
		{
			IDictionary map = (IDictionary)Activator.CreateInstance(type);
			// A generic dictionary takes its value type from the second generic argument, and a
			// plain one uses object. Keys stay strings, and the type needs a parameterless
			// constructor.
			Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
			foreach (KeyValuePair<string, JSONNode> entry in (IEnumerable)node)
				map[entry.Key] = fromJson(entry.Value, valueType);
			return map;
		}
		if (typeof(IList).IsAssignableFrom(type))
		{
			IList list = (IList)Activator.CreateInstance(type);
			// A List<T> takes its item type from T; a non-generic list gets untyped items.
			Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
			foreach (JSONNode item in node.Children)
				list.Add(fromJson(item, itemType));
			return list;
		}
		// A type with a constructor taking a JSONNode builds itself from the node, and the member
		// loop is skipped.
		ConstructorInfo fromNode = type.GetConstructor(new Type[] { typeof(JSONNode) });
		if (fromNode != null)
			return fromNode.Invoke(new object[] { node });
		// Otherwise a parameterless constructor is required. Members absent from the node keep
		// whatever value that constructor gave them.
		object value = Activator.CreateInstance(type);
		foreach (MemberInfo member in members(type))
		{
			JSONNode item = node[member.Name];
			if (!present(item))
				continue;
			if (member is FieldInfo)
				((FieldInfo)member).SetValue(value, fromJson(item, ((FieldInfo)member).FieldType));
			else
				((PropertyInfo)member).SetValue(value, fromJson(item, ((PropertyInfo)member).PropertyType), null);
		}
		return value;
	}

	private static List<MemberInfo> members(Type type)
	{
		List<MemberInfo> list = new List<MemberInfo>();
		// Readonly and [NonSerialized] fields are left out, so neither toJson nor fromJson touches
		// them.
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false))
				list.Add(field);
		// Properties need a getter, a setter and no index parameters, so computed properties and
		// indexers are skipped.
		foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
				list.Add(property);
		// Fields come before properties, which sets the key order that toJson writes.
		return list;
	}
}
