/*
 * Starts the editor window on a script or on none and checks what the start sets up (text,
 * language, menus and parser completion types), then the Ctrl font-size keys.
 */
using System.Windows.Forms;
using QWhale.Syntax.Parsers;
using Xunit;

namespace FSE.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartLoadsTheScriptAndBindsTheHost()
		{
			frmMain f = Ui.Start("Rules.js", "class Handlers\n{\n}\n");

			Assert.Equal("class Handlers\n{\n}\n", Ui.Text(f));
			Assert.Equal(Fiddler.ScriptLanguage.JS, f.ScriptLanguage);
			Assert.True(Ui.Get<MenuItem>(f, "mnuInsert").Enabled);
			Assert.True(Ui.Get<MenuItem>(f, "miGoOnBeforeRequest").Enabled);
			var oRepository = Ui.Get<JScriptNETParser>(f, "jScriptNETParser1").CompletionRepository;
			// Binding the host means the completion repository holds the assembly that defines
			// Session and maps FiddlerObject to FiddlerScript.
			Assert.Contains(oRepository.Assemblies, asm => asm.GetType("Fiddler.Session") != null);
			Assert.Equal("Fiddler.FiddlerScript", oRepository.Types["FiddlerObject"].FullName);
			Ui.Close(f);
		}

		[Fact]
		public void CtrlPlusEnlargesTheFontAndCtrlZeroRestoresIt()
		{
			frmMain f = Ui.Start(null);
			Control txtScript = Ui.Get<Control>(f, "txtScript");
			float flSize = txtScript.Font.Size;

			KeyEventArgs e = new KeyEventArgs(Keys.Control | Keys.Add);
			Ui.Call(f, "frmMain_KeyDown", f, e);
			Assert.Equal(flSize + 1, txtScript.Font.Size);
			Assert.True(e.SuppressKeyPress);

			Ui.Call(f, "frmMain_KeyDown", f, new KeyEventArgs(Keys.Control | Keys.D0));
			// Ctrl+0 sets a fixed size of 9 rather than undoing the last step, so the assert uses
			// 9 and not flSize.
			Assert.Equal(9, txtScript.Font.Size);
			Ui.Close(f);
		}
	}
}
