using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace FSE
{
	public static class Utilities
	{
		// Opens the URL with the desktop's handler; a failure is told, never thrown.
		public static void LaunchHyperlink(string sUrl)
		{
			try
			{
				using (Process.Start(sUrl)){};
			}
			catch (Exception eX)
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
				MessageBox.Show("Unable to open\n" + sUrl + "\n" + eX.Message, "Oops");
			}
		}

		public static void CopyToClipboard(string sText)
		{
			Clipboard.SetText(sText);
		}
	}
}
