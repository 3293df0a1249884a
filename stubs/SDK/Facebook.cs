// Stand-in for the Facebook SDK for Unity (FB, FBResult, FacebookDelegate, Facebook.HttpMethod, Facebook.MiniJSON): never signed in; calls answer through their callbacks with an error.
using System;
using System.Collections.Generic;
using System.Text.Json;

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Error;
	public string Text;
}

public static class FB
{
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return string.Empty; } }
	public static string AppId { get { return string.Empty; } }

	static void Fail(FacebookDelegate callback) { if (callback != null) callback(new FBResult { Error = "Not signed in to Facebook", Text = string.Empty }); }

	public static void Init(Action onInitComplete) { onInitComplete(); }
	public static void Login(string scope, FacebookDelegate callback) { Fail(callback); }
	public static void Logout() { }
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback) { Fail(callback); }
	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, object properties, FacebookDelegate callback) { Fail(callback); }
	public static void AppRequest(string message, string[] to, object filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback) { Fail(callback); }
}

namespace Facebook
{
	public enum HttpMethod { GET }
}

namespace Facebook.MiniJSON
{
	/// <summary>
	/// Deserialize throws on null or malformed input through JsonDocument.Parse, unlike MiniJSON,
	/// which returns null for a null string.
	/// </summary>
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double.
		public static object Deserialize(string json) { return Value(JsonDocument.Parse(json).RootElement); }

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Value(p.Value);
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray()) l.Add(Value(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
