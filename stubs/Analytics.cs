// Plain stand-in for the usage-telemetry service: it sends nothing anywhere and writes each call
// as one line to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Analytics
{
	public class AnalyticsFactory
	{
		public static readonly AnalyticsFactory Instance = new AnalyticsFactory();

		public TraceAnalytics Analytics { get; } = new TraceAnalytics();
	}

	public class TraceAnalytics
	{
		public void TrackFeature(string sFeature, string sValue)
		{
			Trace.WriteLine("TrackFeature " + sFeature + ": " + sValue);
		}

		public void TrackException(Exception eX)
		{
			Trace.WriteLine("TrackException " + eX.GetType().Name + ": " + eX.Message);
		}
	}
}
