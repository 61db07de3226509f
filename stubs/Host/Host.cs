// Plain stand-in for the host program's assembly, which the script editor loads by path for code
// completion and reflects on in its class explorer. It holds the types that the explorer's nodes
// name, each with a few members and trivial bodies; Session declares what the Insert snippets use.
using System;
using System.Collections.Generic;

namespace Fiddler
{
	public class FiddlerScript
	{
		public void alert(string sMessage)
		{
		}

		public void log(string sMessage)
		{
		}

		public bool ReloadScript()
		{
			return true;
		}
	}

	public static class FiddlerApplication
	{
		public static frmViewer UI = new frmViewer();
		public static Proxy oProxy = new Proxy();

		public static event EventHandler OnNotification;

		public static bool IsStarted()
		{
			return true;
		}
	}

	public class frmViewer
	{
		public string StatusText { get; set; }

		public event EventHandler OnClosing;

		public void SetStatusText(string sText)
		{
			this.StatusText = sText;
		}
	}

	public class Proxy
	{
		public int ListenPort { get; set; }

		public event EventHandler DetachedUnexpectedly;

		public bool SendRequest(string sRequest)
		{
			return false;
		}
	}

	public static class CONFIG
	{
		public static int ListenPort = 8888;
		public static bool bDebugSpew;

		public static string GetPath(string sName)
		{
			return String.Empty;
		}
	}

	public static class Utilities
	{
		public static string TrimTo(string sText, int iLength)
		{
			return sText.Length > iLength ? sText.Substring(0, iLength) : sText;
		}

		public static bool IsNullOrWhiteSpace(string sText)
		{
			return String.IsNullOrWhiteSpace(sText);
		}
	}

	public class Session
	{
		private readonly Dictionary<string, string> dictFlags = new Dictionary<string, string>();

		public HTTPRequestHeaders oRequest = new HTTPRequestHeaders();
		public HTTPResponseHeaders oResponse = new HTTPResponseHeaders();

		public string fullUrl { get; set; } = String.Empty;
		public string host { get; set; } = String.Empty;
		public int responseCode { get; set; }

		public event EventHandler OnStateChanged;

		// The session's flags, such as "ui-hide" or "x-breakrequest".
		public string this[string sFlag]
		{
			get { return this.dictFlags.ContainsKey(sFlag) ? this.dictFlags[sFlag] : null; }
			set { this.dictFlags[sFlag] = value; }
		}

		public bool HostnameIs(string sHostname)
		{
			return String.Equals(this.host, sHostname, StringComparison.OrdinalIgnoreCase);
		}

		public bool uriContains(string sText)
		{
			return this.fullUrl.IndexOf(sText, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}

	public class HTTPRequestHeaders
	{
		public string HTTPMethod = "GET";
		public string RequestPath = "/";

		public bool Exists(string sName)
		{
			return false;
		}
	}

	public class HTTPResponseHeaders
	{
		public int HTTPResponseCode = 200;
		public string StatusDescription = "OK";

		public bool Exists(string sName)
		{
			return false;
		}
	}

	public class WebSocketMessage
	{
		public bool IsOutbound { get; set; }

		public string PayloadAsString()
		{
			return String.Empty;
		}
	}
}
