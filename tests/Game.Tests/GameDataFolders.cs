using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Points the engine stand-in at the data the game ships (src/Data) before any test runs, as the host program
/// does: Application.dataPath is a web player folder beside src/Data/assets, the asset location the launch data
/// derives from it (the language files lie under its localization/ folder), and Resources.Load reads
/// src/Data/Resources. Set once for the run, because the launch data keeps the asset location it first works out.
/// </summary>
internal static class GameDataFolders
{
	/// <summary>The src/Data folder of the repository.</summary>
	public static string DataFolder { get; private set; }

	[ModuleInitializer]
	internal static void Initialize()
	{
		DataFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..", "src", "Data"));
		Host.DataPath = "file://" + DataFolder.Replace('\\', '/') + "/player";
		Host.ResourcesFolder = Path.Combine(DataFolder, "Resources");
	}

	/// <summary>This file's path when it was compiled (tests/Game.Tests/ of the repository).</summary>
	private static string SourceFile([CallerFilePath] string p_path = "")
	{
		return p_path;
	}
}
