/*
 * Checks two menu families of the editor window on scripts in JScript.NET and in C#: Insert items
 * must put the language's snippet at the caret, and Go items must move the caret to a handler's
 * declaration.
 */
using Fiddler;
using QWhale.Editor;
using Xunit;

namespace FSE.Tests
{
	public class ScriptHelperTests
	{
		[Fact]
		public void EachInsertItemPutsItsSnippetAtTheCaret()
		{
			var items = new[]
			{
				("miInsertToolsItem_Click", ScriptElement.ToolsAction),
				("miInsertRulesOption_Click", ScriptElement.RulesOption),
				("miInsertContextItem_Click", ScriptElement.ContextAction),
				("miInsertRequestHideHosts_Click", ScriptElement.RequestHideHosts),
				("miInsertRequestBreakURL_Click", ScriptElement.RequestBreakOnURL),
				("miInsertResponseBreakURL_Click", ScriptElement.ResponseBreakOnURL),
				("miInsertResponseHideOnStatus_Click", ScriptElement.ResponseHideOnStatus)
			};
			foreach (var script in new[] { ("Insert.js", ScriptLanguage.JS), ("Insert.cs", ScriptLanguage.CS) })
			{
				frmMain f = Ui.Start(script.Item1, "before\nafter\n");
				foreach (var item in items)
				{
					// Reloading the file restores "before\nafter\n" on each round, since the
					// previous click changed the text.
					Ui.Call(f, "LoadScript", CONFIG.OpenScriptFilename);
					Ui.Get<SyntaxEdit>(f, "txtScript").MoveToLine(2);

					Ui.Click(f, item.Item1);

					// The expected snippet is read from the helper for this language, so the test
					// checks where it lands, not what it says.
					string sCode = ScriptHelperFactory.Instance.GetHelper(script.Item2).GetCodeFor(item.Item2);
					// Without the trailing newline the snippet would join "after" on one line.
					Assert.EndsWith("\n", sCode);
					Assert.Equal("before\n" + sCode + "after\n", Ui.Text(f));
				}
				Ui.Close(f);
			}
		}

		[Fact]
		public void GoMovesTheCaretToTheDeclarationOnly()
		{
			string sJS = "class Handlers\n{\n\t// OnBeforeResponse comes later\n\tstatic function OnBeforeRequest(oSession: Session)\n\t{\n\t\tOnBeforeResponse(oSession);\n\t}\n\n\tstatic function OnBeforeResponse(oSession: Session)\n\t{\n\t}\n}\n";
			string sCS = "class Handlers\n{\n\t// OnBeforeResponse comes later\n\tpublic static void OnBeforeRequest(Session oSession)\n\t{\n\t\tOnBeforeResponse(oSession);\n\t}\n\n\tpublic static void OnBeforeResponse(Session oSession)\n\t{\n\t}\n}\n";
			foreach (var script in new[] { ("Go.js", sJS), ("Go.cs", sCS) })
			{
				frmMain f = Ui.Start(script.Item1, script.Item2);
				SyntaxEdit txtScript = Ui.Get<SyntaxEdit>(f, "txtScript");

				Ui.Click(f, "miGoOnBeforeResponse_Click");
				Assert.Equal(9, txtScript.Position.Y);

				// With no declaration the caret stays.
				txtScript.MoveToLine(4);
				Ui.Click(f, "miGoOnExecAction_Click");
				Assert.Equal(4, txtScript.Position.Y);
				Ui.Close(f);
			}
		}
	}
}
