/*
 * Keeps a server clock made of a synced Unix timestamp and a Stopwatch started at the moment of
 * sync. Readers add the elapsed time to the timestamp. Until a positive timestamp is stored, both
 * readers fall back to the local clock.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Utils;

public class SyncTime : MonoSingleton<SyncTime>
{
	private long syncedTimestamp;

	private Stopwatch stopwatch;

	private void Start()
	{
		SyncServerTime();
		AutoLoginIfNeeded();
	}

	public void SyncServerTime()
	{
		PlatformUtils.SyncTime();
	}

	public void OnTimestampSynced(string time)
	{
		long timestamp = Convert.ToInt64(time);
		UnityEngine.Debug.Log("On server time synced: " + timestamp + "," + TimeUtil.IsSameDay(timestamp, timestamp));
		SaveTimestampAndWatch(time);
	}

	private void SaveTimestampAndWatch(string time)
	{
		syncedTimestamp = Convert.ToInt64(time);
		StartTimeWatch();
	}

	private void StartTimeWatch()
	{
		// A new sync replaces the watch, so elapsed time counts from the latest timestamp.
		stopwatch?.Stop();
		stopwatch = new Stopwatch();
		stopwatch.Start();
	}

	public int GetServerTimestamp()
	{
		if (syncedTimestamp <= 0)
		{
			return TimeUtil.GetCurrentUnixTimeStamp();
		}
		// Convert.ToInt32 rounds to the nearest value and throws OverflowException beyond the
		// Int32 range.
		return Convert.ToInt32(syncedTimestamp + stopwatch.Elapsed.TotalSeconds);
	}

	public DateTime ServerTime
	{
		get
		{
			if (syncedTimestamp <= 0)
			{
				return DateTime.Now;
			}
			int serverSeconds = Convert.ToInt32(syncedTimestamp + stopwatch.Elapsed.TotalSeconds);
			DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
			// Appending seven zeros turns seconds into 100-nanosecond ticks, so 5 becomes
			// 50000000.
			long ticks = long.Parse(serverSeconds + "0000000");
			TimeSpan sinceEpoch = new TimeSpan(ticks);
			return epoch.Add(sinceEpoch);
		}
	}

	private void AutoLoginIfNeeded()
	{
	}

	private void OnLoginFail(string msg)
	{
		UnityEngine.Debug.Log("Login fail:" + msg);
	}

	private void OnLoginSuccess(UserInfo userInfo)
	{
		UnityEngine.Debug.Log("Login success:" + userInfo.Name);
	}
}
