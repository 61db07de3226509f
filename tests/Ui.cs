using System;
using System.IO;
using System.Linq;
using System.Reflection;
using QWhale.Editor.TextSource;
using Xunit;

// The tests share CONFIG, the registry key and the clipboard: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FSE.Tests
{
	// Drives frmMain through its private members, as its menus and keys do.
	static class Ui
	{
		public static string WriteScript(string sName, string sText)
		{
			string sFolder = Path.Combine(Path.GetTempPath(), "fse-tests");
			Directory.CreateDirectory(sFolder);
			string sPath = Path.Combine(sFolder, sName);
			File.WriteAllText(sPath, sText);
			return sPath;
		}

		// Starts the window as Program does, on a script or on none.
		public static frmMain Start(string sFilename)
		{
			CONFIG.OpenScriptFilename = sFilename;
			frmMain f = new frmMain();
			f.Show();
			return f;
		}

		public static frmMain Start(string sName, string sText)
		{
			return Start(Path.GetFullPath(WriteScript(sName, sText)));
		}

		// Leaves the dirty flag clear, so that no prompt can show.
		public static void Close(frmMain f)
		{
			CONFIG.bDirty = false;
			f.Dispose();
		}

		public static object Call(object o, string sMethod, params object[] args)
		{
			return o.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
				.First(m => m.Name == sMethod && m.GetParameters().Length == args.Length).Invoke(o, args);
		}

		public static void Click(frmMain f, string sHandler)
		{
			Call(f, sHandler, null, EventArgs.Empty);
		}

		public static T Get<T>(object o, string sField)
		{
			return (T)o.GetType().GetField(sField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static string Text(frmMain f)
		{
			return Get<TextSource>(f, "docScript").Text;
		}
	}
}
