using System;
using System.IO;
using Microsoft.Win32;

namespace FSE
{
	// The open script, its save target and the paths the editor works with. A string value of the
	// same name in the editor's registry key overrides each default path.
	public static class CONFIG
	{
		private const string sRegistryKey = "SOFTWARE\\Microsoft\\Fiddler2\\Editor";

		public static string OpenScriptFilename;
		public static string SaveScriptFilename;
		public static bool bDirty;

		static CONFIG()
		{
			// A start with no script reopens the last one, if it still exists.
			string sLastScript = ReadSetting("OpenScriptFilename");
			if (File.Exists(sLastScript))
			{
				OpenScriptFilename = sLastScript;
			}
		}

		public static string GetPath(string sName)
		{
			string sDefault = null;
			switch (sName)
			{
				case "Fiddler":
					// The host stand-in's assembly, built beside the editor's exe.
					sDefault = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Host.dll");
					break;
				case "userscriptfolder":
					sDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Scripts");
					break;
				case "EditorSettings":
					sDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FSE", "EditorSettings.xml");
					break;
			}
			return ReadSetting(sName) ?? sDefault;
		}

		public static void SaveSettings()
		{
			using (RegistryKey oSettings = Registry.CurrentUser.CreateSubKey(sRegistryKey))
			{
				oSettings.SetValue("OpenScriptFilename", OpenScriptFilename ?? String.Empty);
			}
		}

		private static string ReadSetting(string sName)
		{
			using (RegistryKey oSettings = Registry.CurrentUser.OpenSubKey(sRegistryKey))
			{
				return null == oSettings ? null : oSettings.GetValue(sName) as string;
			}
		}
	}
}
