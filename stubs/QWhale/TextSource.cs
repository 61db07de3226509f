// Replaces the third-party syntax-editor component's text source: the text an editor shows, with
// an undo history of the edits made to it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace QWhale.Editor.TextSource
{
	public class TextSource : Component
	{
		private readonly List<string> alUndo = new List<string>();
		private readonly List<string> alRedo = new List<string>();
		private string sText = String.Empty;
		private bool bRestoring;
		private NotifyState nsState;
		internal SyntaxEdit oEdit;

		public TextSource()
		{
			this.Lines = new Strings(this);
		}

		public TextSource(IContainer container) : this()
		{
			container.Add(this);
		}

		public BracesOptions BracesOptions { get; set; }
		public bool HighlightHyperText { get; set; }
		public object Lexer { get; set; }
		public Strings Lines { get; }

		public string Text
		{
			get { return this.oEdit == null ? this.sText : this.oEdit.tbText.Text; }
			set
			{
				if (this.oEdit == null)
				{
					this.sText = value;
				}
				else
				{
					this.oEdit.tbText.Text = value;
				}
			}
		}

		// Setting CaretVisible scrolls the editor to its caret.
		public NotifyState State
		{
			get { return this.nsState; }
			set
			{
				this.nsState = value;
				if ((value & NotifyState.CaretVisible) != 0)
				{
					this.oEdit.tbText.ScrollToCaret();
				}
			}
		}

		// Inserts at the editor's caret, with the block's line breaks made the text's own.
		public void InsertBlock(string sBlock)
		{
			string sNewLine = this.Text.Contains("\r\n") ? "\r\n" : "\n";
			this.oEdit.tbText.SelectedText = Regex.Replace(sBlock, "\r?\n", sNewLine);
			this.oEdit.SelectText(this.oEdit.tbText.SelectionStart, 0);
		}

		public bool CanUndo()
		{
			return this.alUndo.Count > 0;
		}

		public bool CanRedo()
		{
			return this.alRedo.Count > 0;
		}

		public void Undo()
		{
			this.Restore(this.alUndo, this.alRedo);
		}

		public void Redo()
		{
			this.Restore(this.alRedo, this.alUndo);
		}

		internal void Attach(SyntaxEdit oEdit)
		{
			this.oEdit = oEdit;
			// Showing the text is no edit: the history starts afresh.
			this.bRestoring = true;
			oEdit.tbText.Text = this.sText;
			this.bRestoring = false;
			this.alUndo.Clear();
			this.alRedo.Clear();
		}

		// Called on each change of the editor's text; keeps the text before it for Undo.
		internal void Edited()
		{
			if (!this.bRestoring)
			{
				this.alUndo.Add(this.sText);
				this.alRedo.Clear();
			}
			this.sText = this.oEdit.tbText.Text;
		}

		private void Restore(List<string> alFrom, List<string> alTo)
		{
			if (alFrom.Count == 0)
			{
				return;
			}
			string sCurrent = this.sText;
			string sRestored = alFrom[alFrom.Count - 1];
			alFrom.RemoveAt(alFrom.Count - 1);
			alTo.Add(sCurrent);

			this.bRestoring = true;
			this.oEdit.tbText.Text = sRestored;
			this.bRestoring = false;

			// The caret goes to where the two texts first differ.
			int iPos = 0;
			while (iPos < sRestored.Length && iPos < sCurrent.Length && sRestored[iPos] == sCurrent[iPos])
			{
				iPos++;
			}
			this.oEdit.SelectText(iPos, 0);
		}
	}

	public class Strings
	{
		private readonly TextSource oSource;

		internal Strings(TextSource oSource)
		{
			this.oSource = oSource;
		}

		public bool UseSpaces { get; set; }

		public int Count
		{
			get { return this.oSource.Text.Split('\n').Length; }
		}
	}

	[Flags]
	public enum BracesOptions
	{
		None = 0,
		MarkBraces = 1,
		MarkScopes = 2
	}
}
