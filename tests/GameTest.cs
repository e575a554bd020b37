using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the host example at the splash, with no saved preferences and no Google Play account.</summary>
public abstract class GameTest
{
	protected GameTest()
	{
		GooglePlayConnection.SignIn(null, null);
		NGUIExample.MaxVolume = 1f;
		Program.Start(null);
	}

	/// <summary>Types the commands into the host and gives back what it printed.</summary>
	protected static string Do(params string[] lines)
	{
		StringBuilder output = new StringBuilder();
		foreach (string line in lines) output.Append(Program.Execute(line));
		return output.ToString();
	}

	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static T Get<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	protected static string Label(string name) { return Find(name).GetComponent<UILabel>().text; }
	protected static GameObject Player() { return GameObject.FindGameObjectWithTag("Player") ?? GameObject.FindGameObjectWithTag("PlayerFly"); }
	protected static GameManager Manager() { return Camera.main.GetComponent<GameManager>(); }
	protected static Score Score() { return Camera.main.GetComponent<Score>(); }
	protected static int Lives() { return Get<EnergyBar>().valueCurrent; }
}
