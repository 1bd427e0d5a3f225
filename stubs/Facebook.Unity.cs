// Stand-in for the Facebook SDK for Unity (Facebook.Unity) and for Facebook's sign-in and scores
// server, written for this game's scripts. Not Facebook's code: one local player (the machine's
// user name) signs in, scores are kept while the program runs, and every answer comes on the next
// frame, as the SDK answers from the engine's loop.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool p_isUnityShown);

	public delegate void FacebookDelegate<T>(T p_result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	class Result : IGraphResult, ILoginResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }
		public string RawResult { get { return JsonSerializer.Serialize(ResultDictionary); } }

		public static Result Fail(string p_message)
		{
			return new Result {
				Error = p_message,
				ResultDictionary = new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { ["message"] = p_message } }
			};
		}
	}

	/// <summary>
	/// Hands the answers on from the engine's frame loop.
	/// </summary>
	class Answers : MonoBehaviour
	{
		internal List<Action> m_pending = new List<Action>();

		void Update()
		{
			Action[] answers = m_pending.ToArray();
			m_pending.Clear();
			foreach (Action answer in answers) {
				try {
					answer();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}

	public static class FB
	{
		const string PLAYER_ID = "1";

		static Answers s_answers;
		static Dictionary<string, int> s_scores = new Dictionary<string, int>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		static string PlayerName { get { return Environment.UserName; } }

		static void Answer(Action p_answer)
		{
			if (!s_answers) {
				s_answers = new GameObject("FacebookAnswers").AddComponent<Answers>();
			}
			s_answers.m_pending.Add(p_answer);
		}

		/// <summary>
		/// Init sets IsInitialized and calls p_onInit before it returns, and it never calls
		/// p_onHideUnity, which the SDK calls when its own screens hide or show the game.
		/// </summary>
		public static void Init(InitDelegate p_onInit, HideUnityDelegate p_onHideUnity)
		{
			IsInitialized = true;
			p_onInit();
		}

		/// <summary>
		/// p_permissions is ignored, and every login succeeds with user id 1; the SDK instead shows
		/// a login dialog that the user can cancel.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> p_permissions, FacebookDelegate<ILoginResult> p_callback)
		{
			Answer(() => {
				IsLoggedIn = true;
				p_callback(new Result { ResultDictionary = new Dictionary<string, object> { ["user_id"] = PLAYER_ID } });
			});
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		public static void API(string p_query, HttpMethod p_method, FacebookDelegate<IGraphResult> p_callback, IDictionary<string, string> p_formData = null)
		{
			Answer(() => {
				Result result = Graph(p_query, p_method, p_formData);
				if (p_callback != null) {
					p_callback(result);
				}
			});
		}

		/// <summary>
		/// The Graph paths the game asks for; each needs a login.
		/// </summary>
		static Result Graph(string p_query, HttpMethod p_method, IDictionary<string, string> p_formData)
		{
			if (!IsLoggedIn) {
				return Result.Fail("An active access token is needed: log in first.");
			}
			string[] parts = p_query.TrimStart('/').Split('?');
			string path = parts[0];
			Dictionary<string, string> query = new Dictionary<string, string>();
			foreach (string pair in (parts.Length > 1 ? parts[1] : "").Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] keyValue = pair.Split('=');
				query[keyValue[0]] = keyValue.Length > 1 ? keyValue[1] : "";
			}
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (path == "me" && p_method == HttpMethod.GET) {
				data["id"] = PLAYER_ID;
				data["first_name"] = PlayerName;
			} else if (path == "me/picture" || path == PLAYER_ID + "/picture") {
				int width = query.ContainsKey("width") ? int.Parse(query["width"]) : 50;
				int height = query.ContainsKey("height") ? int.Parse(query["height"]) : 50;
				data["width"] = width;
				data["height"] = height;
				return new Result { ResultDictionary = data, Texture = new Texture2D(width, height) };
			} else if (path == "me/scores" && p_method == HttpMethod.POST) {
				s_scores[PLAYER_ID] = int.Parse(p_formData["score"]);
				data["success"] = true;
			} else if (path == "app/scores" && p_method == HttpMethod.GET) {
				List<object> rows = new List<object>();
				foreach (KeyValuePair<string, int> score in s_scores) {
					Dictionary<string, object> user = new Dictionary<string, object> { ["id"] = score.Key, ["name"] = PlayerName };
					rows.Add(new Dictionary<string, object> { ["score"] = score.Value, ["user"] = user });
				}
				data["data"] = rows;
			} else {
				return Result.Fail("Unknown path or method: " + p_method + " " + p_query);
			}
			return new Result { ResultDictionary = data };
		}
	}
}
