/*
 * Tests a sync controller's saving of the request time to laststamp.dat and its release of
 * clearance. Each test instance points TIMESTAMP_INTERVAL_FILE at its own temp folder and captures
 * console output and errors.
 */
namespace SyncTS.Tests
{
    using System;
    using System.IO;
    using Xunit;

// One class: the tests share TIMESTAMP_INTERVAL_FILE, Console and Module1.mTrace.
public class SyncControllerTests
{
	/// <summary>
	/// A new GUID per instance keeps tests apart; this folder is not created here.
	/// </summary>
	String mDir = Path.Combine(Path.GetTempPath(), "syncts-" + Guid.NewGuid().ToString("N"), "data");
	StringWriter mOut = new StringWriter();
	StringWriter mErr = new StringWriter();

	public SyncControllerTests()
	{
		// The interval file path, and the laststamp.dat the tests expect beside it, resolve inside
		// mDir.
		Environment.SetEnvironmentVariable("TIMESTAMP_INTERVAL_FILE", Path.Combine(this.mDir, "interval.dat"));
		Console.SetOut(this.mOut);
		Console.SetError(this.mErr);
	}

	[Fact]
	public void StartWithTraceMakesFolderAndSavesTime()
	{
		long before = DateTime.Now.Ticks;
		Module1.Main(new[] { "-trace" });
		long after = DateTime.Now.Ticks;

		long saved = long.Parse(File.ReadAllText(Path.Combine(this.mDir, "laststamp.dat")));
		// The saved value is DateTime ticks, so it must fall between the ticks read before and
		// after Main.
		Assert.InRange(saved, before, after);
		Assert.Contains("SaveRequestTime Completed.", this.mOut.ToString());
		Assert.Contains("ReleaseClearance Completed", this.mOut.ToString());
	}

	[Fact]
	public void SaveRequestTimeFailureIsPrintedNotThrown()
	{
		var controller = new SyncController("test");
		// A folder named laststamp.dat makes writing that file fail, so the exception must show on
		// standard output instead of being thrown.
		Directory.CreateDirectory(Path.Combine(this.mDir, "laststamp.dat"));

		controller.SaveRequestTime();

		Assert.Contains("Exception", this.mOut.ToString());
	}

	[Fact]
	public void ReleaseClearanceTwiceDoesNotThrow()
	{
		var controller = new SyncController("test");
		controller.ReleaseClearance();
		controller.ReleaseClearance();
	}

	[Fact]
	public void TraceLogOffStillSavesButTracesNothing()
	{
		var controller = new SyncController("test");
		controller.Config.TraceLog = false;

		controller.SaveRequestTime();

		Assert.True(File.Exists(Path.Combine(this.mDir, "laststamp.dat")));
		// Tr writes to standard error, so empty output means nothing was traced.
		Assert.Equal("", this.mErr.ToString());
	}
}
}
