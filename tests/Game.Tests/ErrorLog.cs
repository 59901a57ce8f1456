using System;
using System.IO;
using Xunit;

/// <summary>
/// What the engine logs as errors while a job runs (Debug.LogError writes to standard error: exceptions the game's
/// code throws in a message or a frame, "SendMessage ... has no receiver!"). Dispose puts standard error back.
/// </summary>
internal sealed class ErrorLog : IDisposable
{
	private readonly TextWriter m_previous;
	private readonly StringWriter m_log = new StringWriter();

	public ErrorLog()
	{
		m_previous = Console.Error;
		Console.SetError(m_log);
	}

	/// <summary>Fails with what was logged, if anything was.</summary>
	public void AssertNone()
	{
		Assert.True(m_log.ToString().Length == 0, m_log.ToString());
	}

	public void Dispose()
	{
		Console.SetError(m_previous);
	}
}
