using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the Player at a scene with a fresh temp data folder, as a player would start it.
public static class Play
{
	public static string DataDir;

	public static Host Start(int scene)
	{
		// Each start gets its own folder, so no coins, stars or levels saved by an earlier test
		// carry over.
		DataDir = Path.Combine(Path.GetTempPath(), "chicken-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("CHICKEN_DATA_DIR", DataDir);
		return Restart(scene);
	}

	// Start again on the same data folder, as after quitting the Player.
	public static Host Restart(int scene)
	{
		// Static state outlives a Host in this process, so it is reset before each start.
		PlayerPrefs.Reload();
		Utils.ClearScreenEnter();
		Engine.Errors.Clear();
		AndroidPlugin.SetPaying(false);
		AndroidPlugin.SetGranting(false);
		return new Host(scene);
	}

	public static Host Run(this Host host, params string[] lines)
	{
		foreach (string line in lines) host.Run(line);
		return host;
	}
}
