// Stands in for the Adjust Unity SDK 4.x (namespace com.adjust.sdk): Adjust.start and Adjust.trackEvent, AdjustConfig,
// AdjustEvent, AdjustEnvironment, AdjustLogLevel. Nothing is sent anywhere: the started config and every tracked
// event are recorded in memory (Adjust.Config, Adjust.TrackedEvents) and logged as the log level allows.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production,
	}

	public enum AdjustLogLevel
	{
		Verbose = 1,
		Debug,
		Info,
		Warn,
		Error,
		Assert,
		Suppress,
	}

	public class AdjustConfig
	{
		public string AppToken { get; private set; }
		public AdjustEnvironment Environment { get; private set; }
		public AdjustLogLevel LogLevel { get; private set; }

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			AppToken = appToken;
			Environment = environment;
			LogLevel = AdjustLogLevel.Info;
		}

		public void setLogLevel(AdjustLogLevel logLevel)
		{
			LogLevel = logLevel;
		}
	}

	public class AdjustEvent
	{
		public string EventToken { get; private set; }
		public double? Revenue { get; private set; }
		public string Currency { get; private set; }

		public AdjustEvent(string eventToken)
		{
			EventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			Revenue = amount;
			Currency = currency;
		}
	}

	public static class Adjust
	{
		public static AdjustConfig Config { get; private set; }

		public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

		public static void start(AdjustConfig adjustConfig)
		{
			if (adjustConfig == null || string.IsNullOrEmpty(adjustConfig.AppToken))
			{
				Debug.LogError("Adjust: missing config or app token, not started");
				return;
			}
			Config = adjustConfig;
			// TrackedEvents is this stub's own record and has no counterpart in the Adjust SDK.
			// Each successful start empties it, so it holds only the events tracked since the
			// latest start.
			TrackedEvents.Clear();
			Log(AdjustLogLevel.Info, "started with app token " + adjustConfig.AppToken + " in " + adjustConfig.Environment);
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			if (Config == null)
			{
				Debug.Log("Adjust: please start Adjust before tracking events");
				return;
			}
			if (adjustEvent == null || string.IsNullOrEmpty(adjustEvent.EventToken))
			{
				Log(AdjustLogLevel.Error, "event without token not tracked");
				return;
			}
			TrackedEvents.Add(adjustEvent);
			Log(AdjustLogLevel.Info, "tracked event " + adjustEvent.EventToken + (adjustEvent.Revenue.HasValue ? " revenue " + adjustEvent.Revenue + " " + adjustEvent.Currency : ""));
		}

		private static void Log(AdjustLogLevel level, string message)
		{
			if (level >= Config.LogLevel && Config.LogLevel != AdjustLogLevel.Suppress) Debug.Log("Adjust: " + message);
		}
	}
}
