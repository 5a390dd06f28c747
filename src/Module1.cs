/*
 * Sets up a data folder beside the timestamp interval file and records the latest request time
 * there. ResourceData derives every path from that file's directory and creates the directory if
 * it is missing. SyncController builds one when it is constructed, so creating a controller
 * already touches the disk. SaveRequestTime opens a named global mutex, writes the current time to
 * the history file, traces progress when enabled and always disposes the mutex. Failures are
 * logged rather than thrown.
 */
#pragma warning disable 1591

namespace SyncTS
{
    using System;

public class ResourceData
{
	public String DirectoryPath;
	public String HistoryFile;
	public String IntervalLicense;
	public String ErrorLog;
	public String TraceLogDir;

	/// <summary>
	/// For an interval file in folder D, the paths become D\laststamp.dat, D\error.log and the
	/// directory D\trace.
	/// </summary>
	public ResourceData()
	{
		this.IntervalLicense = HGBase.PscanServCommon.TimeStampIntervalManager.TimeStampIntervalFile();
		this.DirectoryPath = System.IO.Path.GetDirectoryName(this.IntervalLicense);
		if (!System.IO.Directory.Exists(this.DirectoryPath))
			System.IO.Directory.CreateDirectory(this.DirectoryPath);
		this.HistoryFile = System.IO.Path.Combine(this.DirectoryPath, "laststamp.dat");
		this.ErrorLog = System.IO.Path.Combine(this.DirectoryPath, "error.log");
		this.TraceLogDir = System.IO.Path.Combine(this.DirectoryPath, "trace");
	}
}

public class SyncConfig
{
	public bool TraceLog;
	public int TraceLogDays;

	/// <summary>
	/// Tracing defaults to on and TraceLogDays to 2.
	/// </summary>
	public SyncConfig()
	{
		this.TraceLog = true;
		this.TraceLogDays = 2;
	}
}

public class SyncController
{
	String mName;
	ResourceData mRes;
	HGBase.MutexEx mMutex;
	System.Int32 mInterval;
	bool FirstRequest()
	{
		return (!System.IO.File.Exists(this.mRes.HistoryFile));
	}

	public SyncConfig Config;

	public SyncController(String name)
	{
		Config = new SyncConfig();
		this.mRes = new ResourceData();
		mMutex = null;
		this.mName = name;
	}

	public Int32 GetInterval()
	{
		return this.mInterval;
	}

	public void SaveRequestTime()
	{
		HGBase.MutexEx mutex = null;
		try
		{
			if (this.Config.TraceLog)
				HGBase.Tr.D(System.String.Format("{0} : Request Time Saving..", this.mName));

			mutex = new HGBase.MutexEx("Global\\com.norlerix.SyncTS.TimeRecord");
			mutex.Wait(0);
			// Stores local DateTime.Now ticks as decimal text, replacing any earlier value.
			System.IO.File.WriteAllText(this.mRes.HistoryFile, System.DateTime.Now.Ticks.ToString());

			if (this.Config.TraceLog)
				HGBase.Tr.D(System.String.Format("{0} : Request Time Saved.", this.mName));

			if (Module1.mTrace)
			{
				Console.WriteLine("SaveRequestTime Completed. " + DateTime.Now.Ticks.ToString());
			}
		}
		catch (Exception x)
		{
			HGBase.Tr.E(101, x.ToString());
			Console.WriteLine(x);
		}
		finally
		{
			// Disposal has its own catch, so an error here is logged instead of escaping the
			// finally block.
			try
			{
				if (mutex != null)
					mutex.Dispose();
				mutex = null;
			}
			catch (Exception x)
			{
				HGBase.Tr.E(101, x.ToString());
				Console.WriteLine(x);
			}
		}

	}

	public void ReleaseClearance()
	{
		// mMutex is nulled after disposal, so a second call finds null and skips disposal.
		try
		{
			if (mMutex != null)
				mMutex.Dispose();
			mMutex = null;
		}
		catch (Exception x)
		{
			HGBase.Tr.E(101, x.ToString());
			Console.WriteLine(x);
		}
		if (Module1.mTrace)
			Console.WriteLine("ReleaseClearance Completed");
	}
}

public static class Module1
{
	public static bool mTrace;

	/// <summary>
	/// -trace on the command line turns mTrace on. Records the request time, then releases.
	/// </summary>
	public static void Main(String[] args)
	{
		mTrace = Array.IndexOf(args, "-trace") >= 0;
		var controller = new SyncController("SyncTS");
		controller.SaveRequestTime();
		controller.ReleaseClearance();
	}
}
}
