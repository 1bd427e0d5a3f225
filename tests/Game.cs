using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

// The engine stand-in is static: one scene at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A launch of the example with its own data folder; the game's printed lines are kept.
/// </summary>
public sealed class Game : IDisposable
{
	readonly StringWriter m_log = new StringWriter();
	readonly TextWriter m_console = Console.Out;

	public readonly string dataPath;

	public Game(string p_dataPath = null)
	{
		dataPath = p_dataPath ?? NewFolder();
		Console.SetOut(m_log);
		UnityAdsManager.Instance = new UnityAdsManager();
		LeaderboardManager.Instance = new LeaderboardManager();
		FB.LogOut();
		Example.BuildScene(dataPath);
	}

	public static string NewFolder()
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "stack-test-" + Guid.NewGuid())).FullName;
	}

	/// <summary>
	/// A data folder holding these saved values, as an earlier run would leave it.
	/// </summary>
	public static string Saved(params (string key, int value)[] p_values)
	{
		string path = NewFolder();
		Engine.Reset(path);
		foreach ((string key, int value) in p_values) {
			PlayerPrefs.SetInt(key, value);
		}
		PlayerPrefs.Save();
		return path;
	}

	public string log { get { return m_log.ToString(); } }

	/// <summary>
	/// The printed lines that start with p_prefix, without it.
	/// </summary>
	public string[] Lines(string p_prefix)
	{
		return log.Split(Environment.NewLine).Where(l => l.StartsWith(p_prefix)).Select(l => l.Substring(p_prefix.Length)).ToArray();
	}

	public int Count(string p_text)
	{
		return log.Split(p_text).Length - 1;
	}

	public string Do(params string[] p_commands)
	{
		string status = null;
		foreach (string command in p_commands) {
			status = Example.Execute(command);
		}
		return status;
	}

	/// <summary>
	/// The newest box: the one swinging or falling.
	/// </summary>
	public MxBox box { get { return Engine.Behaviours(true).OfType<MxBox>().Last(); } }

	/// <summary>
	/// Drops p_count boxes, each right after it appears, so each lands on the one below.
	/// </summary>
	public void Stack(int p_count)
	{
		for (int i = 0; i < p_count; i++) {
			Do("tap", "wait 1.6");
		}
	}

	/// <summary>
	/// Drops the swinging box far left, past the island and the tower.
	/// </summary>
	public void Miss()
	{
		while (box.transform.position.x > -2.4f) {
			Engine.Frame();
		}
		Do("tap");
	}

	/// <summary>
	/// Misses, answers No where the video dialogue opens, and waits for the end screen.
	/// </summary>
	public string Lose()
	{
		Miss();
		Do("wait 1.5");
		if (MxUIMgr.GetInstance().adDialogue.activeSelf) {
			Do("click No");
		}
		return Do("wait 1.1");
	}

	/// <summary>
	/// No script may have thrown.
	/// </summary>
	public void Dispose()
	{
		Console.SetOut(m_console);
		Xunit.Assert.DoesNotContain("[exception]", log);
	}
}
