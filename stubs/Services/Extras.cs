// Stands in for the native device plugin "Extras": the app's version and the free space of the device's storage.
using System;
using System.IO;
using UnityEngine;

public static class Extras
{
	public static string GetAppVersion()
	{
		return Environment.GetEnvironmentVariable("GAME_APP_VERSION") ?? "1.0.0";
	}

	public static int GetFreeSpaceAtMB()
	{
		string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
		return (int)Math.Min(int.MaxValue, new DriveInfo(root).AvailableFreeSpace / (1024 * 1024));
	}
}
