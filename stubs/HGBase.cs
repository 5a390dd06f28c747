/*
 * Stand-in for HGBase, the maker's library, which no registry serves. It holds only the members
 * that src/Module1.cs calls: the interval file's path, a named mutex and the trace log.
 */
#pragma warning disable 1591

namespace HGBase.PscanServCommon
{
    using System;

public static class TimeStampIntervalManager
{
	/// <summary>
	/// The full path of the timestamp interval file: TIMESTAMP_INTERVAL_FILE where set, else
	/// interval.dat in a SyncTS folder under the user's local application data folder.
	/// </summary>
	public static String TimeStampIntervalFile()
	{
		var file = Environment.GetEnvironmentVariable("TIMESTAMP_INTERVAL_FILE");
		if (!String.IsNullOrEmpty(file))
			return System.IO.Path.GetFullPath(file);
		return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "SyncTS", "interval.dat");
	}
}
}

namespace HGBase
{
    using System;

/// <summary>
/// A named mutex, handed on to System.Threading.Mutex.
/// </summary>
public class MutexEx : IDisposable
{
	System.Threading.Mutex mMutex;
	bool mHeld;

	public MutexEx(String name)
	{
		this.mMutex = new System.Threading.Mutex(false, name);
	}

	/// <summary>
	/// Returns whether the mutex is now held.
	/// </summary>
	public bool Wait(int milliseconds)
	{
		try
		{
			this.mHeld = this.mMutex.WaitOne(milliseconds);
		}
		catch (System.Threading.AbandonedMutexException)
		{
			this.mHeld = true;
		}
		return this.mHeld;
	}

	public void Dispose()
	{
		if (this.mHeld)
			this.mMutex.ReleaseMutex();
		this.mHeld = false;
		this.mMutex.Dispose();
	}
}

/// <summary>
/// The trace log: one line a call on standard error.
/// </summary>
public static class Tr
{
	public static void D(String text)
	{
		Console.Error.WriteLine(text);
	}

	public static void E(int code, String text)
	{
		Console.Error.WriteLine(System.String.Format("E{0}: {1}", code, text));
	}
}
}
