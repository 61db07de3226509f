/*
 * Exercises editing through frmMain's handlers. Saving writes UTF-8 and clears the dirty flag, and
 * Save As moves both names to the new file. Undo and redo go step by step, and the menu's Enabled
 * states are read after the Edit popup handler runs. Copy is enabled only with a selection, and
 * the status bar follows the caret.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using QWhale.Editor;
using QWhale.Editor.TextSource;
using Xunit;

namespace FSE.Tests
{
	public class EditorTests
	{
		[Fact]
		public void SaveWritesTheEditedTextInUtf8AndClearsDirty()
		{
			frmMain f = Ui.Start("Save.js", "var a;\n");
			// InsertBlock writes at the caret, which is at the start after loading, so the file
			// becomes "var ü;\nvar a;\n".
			Ui.Get<TextSource>(f, "docScript").InsertBlock("var ü;\n");
			Assert.True(CONFIG.bDirty);

			Ui.Click(f, "miFileSave_Click");

			// The text is read as UTF-8 so that ü compares equal.
			Assert.Equal("var ü;\nvar a;\n", File.ReadAllText(CONFIG.OpenScriptFilename, Encoding.UTF8));
			Assert.False(CONFIG.bDirty);
			Ui.Close(f);
		}

		[Fact]
		public void SaveAsWritesTheNewFileAndPointsBothNamesAtIt()
		{
			frmMain f = Ui.Start("Old.js", "var a;\n");
			string sNew = Path.Combine(Path.GetTempPath(), "fse-tests", "New.js");
			File.Delete(sNew);

			Assert.True((bool)Ui.Call(f, "SaveScript", sNew));

			Assert.Equal("var a;\n", File.ReadAllText(sNew));
			Assert.Equal(sNew, CONFIG.OpenScriptFilename);
			Assert.Equal(sNew, CONFIG.SaveScriptFilename);
			Ui.Close(f);
		}

		[Fact]
		public void UndoAndRedoGoTwoStepsAndTheMenuFollows()
		{
			frmMain f = Ui.Start("Undo.js", "c");
			TextSource docScript = Ui.Get<TextSource>(f, "docScript");
			// "a" goes in at index 0 and the caret moves to index 1, so "b" lands after it, giving
			// "abc" in two edits and so two undo steps.
			docScript.InsertBlock("a");
			docScript.InsertBlock("b");
			// Enabled is only refreshed by the popup handler, so it is called before each check.
			Ui.Click(f, "mnuEdit_Popup");
			Assert.True(Ui.Get<MenuItem>(f, "miEditUndo").Enabled);
			Assert.False(Ui.Get<MenuItem>(f, "miEditRedo").Enabled);

			Ui.Click(f, "miEditUndo_Click");
			Ui.Click(f, "miEditUndo_Click");
			Assert.Equal("c", Ui.Text(f));
			Ui.Click(f, "mnuEdit_Popup");
			Assert.False(Ui.Get<MenuItem>(f, "miEditUndo").Enabled);
			Assert.True(Ui.Get<MenuItem>(f, "miEditRedo").Enabled);

			Ui.Click(f, "miEditRedo_Click");
			Ui.Click(f, "miEditRedo_Click");
			Assert.Equal("abc", Ui.Text(f));
			Ui.Close(f);
		}

		[Fact]
		public void CopyIsEnabledOnlyWithASelectionAndPasteInsertsIt()
		{
			frmMain f = Ui.Start("Copy.js", "hello world");
			SyntaxEdit txtScript = Ui.Get<SyntaxEdit>(f, "txtScript");
			Ui.Click(f, "mnuEdit_Popup");
			Assert.False(Ui.Get<MenuItem>(f, "miEditCopy").Enabled);

			// Find selects "world" at index 6 with length 5, which gives Copy something to copy.
			Assert.True(txtScript.Find("world", SearchOptions.None, null));
			Ui.Click(f, "mnuEdit_Popup");
			Assert.True(Ui.Get<MenuItem>(f, "miEditCopy").Enabled);
			Ui.Click(f, "miEditCopy_Click");
			// The caret goes to index 0 with no selection, so Paste inserts before "hello".
			txtScript.MoveToLine(1);
			Ui.Click(f, "miEditPaste_Click");

			Assert.Equal("worldhello world", Ui.Text(f));
			Ui.Close(f);
		}

		[Fact]
		public void TheStatusBarFollowsTheCaret()
		{
			frmMain f = Ui.Start("Status.js", "a\nb\nc\n");

			Ui.Get<SyntaxEdit>(f, "txtScript").MoveToLine(3);

			Assert.Equal("3:1", Ui.Get<StatusBarPanel>(f, "sbpLocation").Text);
			Ui.Close(f);
		}
	}
}
