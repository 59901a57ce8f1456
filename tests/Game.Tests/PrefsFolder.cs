using System;
using System.IO;
using UnityEngine;

/// <summary>
/// A PlayerPrefs folder of the test's own, empty at first: the engine is reset onto it (so the prefs file is the
/// test's), NextSession resets the engine again as a new session would start and read the file, and Dispose puts
/// the engine back onto the run's folder and deletes this one.
/// </summary>
internal sealed class PrefsFolder : IDisposable
{
	private readonly string m_previous = Host.PrefsFolder;
	private readonly string m_folder = Path.Combine(Path.GetTempPath(), "test-prefs-" + Guid.NewGuid().ToString("N"));

	public PrefsFolder()
	{
		Directory.CreateDirectory(m_folder);
		Host.PrefsFolder = m_folder;
		Host.Reset();
	}

	/// <summary>A new session: the engine starts again and reads the prefs file.</summary>
	public void NextSession()
	{
		Host.Reset();
	}

	public void Dispose()
	{
		Host.PrefsFolder = m_previous;
		Host.Reset();
		Directory.Delete(m_folder, true);
	}
}
