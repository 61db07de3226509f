/*
 * Checks that loading a script sets its language and save target from the file, and that closing
 * the form stores the window bounds, font sizes and script for the next start, both in the
 * editor's registry key and in the EditorSettings file.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace FSE.Tests
{
	public class ConfigTests
	{
		[Fact]
		public void OpenSetsTheLanguageAndTheSaveTarget()
		{
			frmMain f = Ui.Start(null);

			string sScript = Ui.WriteScript("Rules.cs", "class Handlers {}\n");
			// A .cs file is taken as C#, and both the open and the save name point at it.
			Assert.True((bool)Ui.Call(f, "LoadScript", sScript));
			Assert.Equal(Fiddler.ScriptLanguage.CS, f.ScriptLanguage);
			Assert.Equal(sScript, CONFIG.OpenScriptFilename);
			Assert.Equal(sScript, CONFIG.SaveScriptFilename);

			// The sample is never overwritten in place: Save goes to Save As.
			string sSample = Ui.WriteScript("SampleRules.js", "");
			Ui.Call(f, "LoadScript", sSample);
			Assert.Equal(sSample, CONFIG.OpenScriptFilename);
			Assert.Null(CONFIG.SaveScriptFilename);

			// A file of neither language leaves ScriptLanguage null and disables the Insert and
			// exec-action menus.
			Ui.Call(f, "LoadScript", Ui.WriteScript("Notes.txt", ""));
			Assert.Null(f.ScriptLanguage);
			Assert.False(Ui.Get<MenuItem>(f, "mnuInsert").Enabled);
			Assert.False(Ui.Get<MenuItem>(f, "miGoOnExecAction").Enabled);
			Ui.Close(f);
		}

		[Fact]
		public void CloseKeepsGeometryFontAndScriptForTheNextStart()
		{
			frmMain f = Ui.Start("Closed.js", "var a;\n");
			f.SetBounds(40, 50, 700, 500);
			// Ctrl with the keypad plus changes the fonts, so the sizes read next are the ones
			// Close must store.
			Ui.Call(f, "frmMain_KeyDown", f, new KeyEventArgs(Keys.Control | Keys.Add));
			float flScriptSize = Ui.Get<Control>(f, "txtScript").Font.Size;
			float flInfoSize = Ui.Get<Label>(f, "lblInfo").Font.Size;

			f.Close();

			using (RegistryKey oSettings = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Fiddler2\\Editor"))
			{
				Assert.Equal(700, oSettings.GetValue("frmMain_Width"));
				// The registry keeps the info label's size as an XmlConvert string, while the
				// script's size goes to the EditorSettings XML.
				Assert.Equal(XmlConvert.ToString(flInfoSize), oSettings.GetValue("FontSize"));
				Assert.Equal(Path.GetFullPath(Ui.WriteScript("Closed.js", "")), oSettings.GetValue("OpenScriptFilename"));
			}
			Assert.Contains("FontSize=\"" + XmlConvert.ToString(flScriptSize) + "\"", File.ReadAllText(CONFIG.GetPath("EditorSettings")));

			// A fresh form gets its height of 500 back through RetrieveFormSettings.
			frmMain f2 = new frmMain();
			frmMain.RetrieveFormSettings(f2);
			Assert.Equal(500, f2.Height);
			Assert.Equal(flInfoSize, Ui.Get<Label>(f2, "lblInfo").Font.Size);
			Ui.Close(f2);
		}
	}
}
