// Stand-in for the installed-app check: the installed packages are the comma-separated GAME_INSTALLED_APPS.
using System;
using System.Linq;

public static class AppJumpManager
{
	public static bool isInstalledApplication(string packageName)
	{
		string apps = Environment.GetEnvironmentVariable("GAME_INSTALLED_APPS") ?? "";
		return apps.Split(',').Select(a => a.Trim()).Contains(packageName);
	}
}
