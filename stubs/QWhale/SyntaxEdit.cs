// Replaces the third-party syntax-editor component that frmMain is built on: a plain multi-line
// TextBox that shows and edits the text of its Source, with find, go-to-line and the clipboard.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using QWhale.Editor.Serialization;

namespace QWhale.Editor
{
	public delegate void NotifyEvent(object sender, NotifyEventArgs e);

	[Flags]
	public enum NotifyState
	{
		NoNotify = 0,
		MovePoint = 1,
		CaretVisible = 2
	}

	[Flags]
	public enum SearchOptions
	{
		None = 0,
		WholeWordsOnly = 1,
		Regexp = 2
	}

	public class NotifyEventArgs : EventArgs
	{
		public NotifyEventArgs(NotifyState state)
		{
			this.State = state;
		}

		public NotifyState State { get; }
	}

	public class SyntaxEdit : Control
	{
		internal readonly TextBox tbText = new TextBox();
		private TextSource.TextSource oSource;

		public SyntaxEdit(IContainer container)
		{
			container.Add(this);
			this.Selection = new Selection(this.tbText);
			this.SyntaxSettings = new SyntaxSettings(this);
			this.tbText.Multiline = true;
			this.tbText.AcceptsReturn = true;
			this.tbText.AcceptsTab = true;
			this.tbText.WordWrap = false;
			this.tbText.ScrollBars = ScrollBars.Both;
			// A match found from the find dialog stays visible while the dialog has the focus.
			this.tbText.HideSelection = false;
			this.tbText.Dock = DockStyle.Fill;
			this.tbText.TextChanged += this.tbText_TextChanged;
			this.tbText.KeyUp += delegate { this.OnMovePoint(); };
			this.tbText.MouseUp += delegate { this.OnMovePoint(); };
			this.Controls.Add(this.tbText);
		}

		public event NotifyEvent SourceStateChanged;

		public Braces Braces { get; } = new Braces();
		public Gutter Gutter { get; } = new Gutter();
		public HyperText HyperText { get; } = new HyperText();
		public LineSeparator LineSeparator { get; } = new LineSeparator();
		public Scrolling Scrolling { get; } = new Scrolling();
		public Outlining Outlining { get; } = new Outlining();
		public object Lexer { get; set; }
		public Selection Selection { get; }
		public SyntaxSettings SyntaxSettings { get; }
		public GotoLineDialog GotoLineDialog { get; } = new GotoLineDialog();

		public TextSource.TextSource Source
		{
			get { return this.oSource; }
			set
			{
				if (this.oSource != null)
				{
					this.oSource.oEdit = null;
				}
				this.oSource = value;
				value.Attach(this);
			}
		}

		public TextSource.Strings Lines
		{
			get { return this.oSource.Lines; }
		}

		// The caret, X the column and Y the line, both counted from 1.
		public Point Position
		{
			get
			{
				string sBefore = this.tbText.Text.Substring(0, this.tbText.SelectionStart);
				return new Point(sBefore.Length - sBefore.LastIndexOf('\n'), sBefore.Split('\n').Length);
			}
		}

		public bool SaveFile(string sFilename, Encoding encoding)
		{
			File.WriteAllText(sFilename, this.oSource.Text, encoding);
			return true;
		}

		public bool SaveFile(string sFilename, HtmlExport oExport, Encoding encoding)
		{
			File.WriteAllText(sFilename, oExport.Export(this.oSource.Text), encoding);
			return true;
		}

		public void MoveToLine(int iLine)
		{
			string sText = this.tbText.Text;
			int iPos = 0;
			for (int i = 1, iNext; i < iLine && (iNext = sText.IndexOf('\n', iPos)) >= 0; i++)
			{
				iPos = iNext + 1;
			}
			this.SelectText(iPos, 0);
		}

		// Finds the next match after the caret, wrapping round once, and selects it.
		public bool Find(string sText, SearchOptions options, Regex regex)
		{
			if ((options & SearchOptions.Regexp) == 0 || regex == null)
			{
				string sPattern = Regex.Escape(sText);
				regex = new Regex((options & SearchOptions.WholeWordsOnly) != 0 ? @"\b" + sPattern + @"\b" : sPattern, RegexOptions.IgnoreCase);
			}

			string sContent = this.tbText.Text;
			Match oMatch = regex.Match(sContent, this.tbText.SelectionStart + this.tbText.SelectionLength);
			if (!oMatch.Success)
			{
				oMatch = regex.Match(sContent);
			}
			if (!oMatch.Success)
			{
				return false;
			}
			this.SelectText(oMatch.Index, oMatch.Length);
			return true;
		}

		public void DisplaySearchDialog()
		{
			Form frmFind = new Form();
			TextBox txtFind = new TextBox();
			Button btnNext = new Button();
			Button btnClose = new Button();
			txtFind.SetBounds(8, 8, 284, 20);
			txtFind.Text = this.tbText.SelectedText;
			btnNext.SetBounds(136, 36, 75, 23);
			btnNext.Text = "Find Next";
			btnNext.Click += delegate { frmFind.Text = this.Find(txtFind.Text, SearchOptions.None, null) ? "Find" : "Find: not found"; };
			btnClose.SetBounds(217, 36, 75, 23);
			btnClose.Text = "Close";
			btnClose.Click += delegate { frmFind.Close(); };
			frmFind.Controls.AddRange(new Control[] { txtFind, btnNext, btnClose });
			frmFind.AcceptButton = btnNext;
			frmFind.CancelButton = btnClose;
			frmFind.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			frmFind.ClientSize = new Size(300, 67);
			frmFind.Text = "Find";
			frmFind.Show(this.FindForm());
		}

		public void DisplayEditorSettingsDialog()
		{
			this.SyntaxSettings.ReadFromEdit();
			using (Form frmSettings = new Form())
			{
				PropertyGrid pgSettings = new PropertyGrid();
				Button btnOK = new Button();
				pgSettings.Dock = DockStyle.Fill;
				pgSettings.SelectedObject = this.SyntaxSettings;
				btnOK.Dock = DockStyle.Bottom;
				btnOK.Text = "OK";
				btnOK.DialogResult = DialogResult.OK;
				frmSettings.Controls.Add(pgSettings);
				frmSettings.Controls.Add(btnOK);
				frmSettings.Text = "Editor Settings";
				if (DialogResult.OK == frmSettings.ShowDialog(this.FindForm()))
				{
					this.SyntaxSettings.ApplyToEdit(this);
				}
			}
		}

		internal void SelectText(int iStart, int iLength)
		{
			this.tbText.Select(iStart, iLength);
			this.tbText.ScrollToCaret();
			this.OnMovePoint();
		}

		private void OnMovePoint()
		{
			if (this.SourceStateChanged != null)
			{
				this.SourceStateChanged(this, new NotifyEventArgs(NotifyState.MovePoint));
			}
		}

		private void tbText_TextChanged(object sender, EventArgs e)
		{
			// Mono's TextBox leaves the lines that a multi-line insert moves down unpainted.
			this.tbText.Invalidate();
			this.oSource.Edited();
			this.OnTextChanged(e);
			this.OnMovePoint();
		}
	}

	public class Selection
	{
		private readonly TextBox tbText;

		internal Selection(TextBox tbText)
		{
			this.tbText = tbText;
		}

		public SelectionOptions Options { get; set; }

		// Drops the selection and keeps the text; the caret stays at the selection's start.
		public void Clear()
		{
			this.tbText.SelectionLength = 0;
		}

		public bool CanCopy()
		{
			return this.tbText.SelectionLength > 0;
		}

		public bool CanPaste()
		{
			return Clipboard.ContainsText();
		}

		public void Cut()
		{
			this.tbText.Cut();
		}

		public void Copy()
		{
			this.tbText.Copy();
		}

		public void Paste()
		{
			this.tbText.Paste();
		}
	}

	public class GotoLineDialog
	{
		public DialogResult Execute(IWin32Window owner, int iLineCount, ref int iLine)
		{
			using (Form frmGoto = new Form())
			{
				NumericUpDown nudLine = new NumericUpDown();
				Button btnOK = new Button();
				Button btnCancel = new Button();
				nudLine.SetBounds(8, 8, 204, 20);
				nudLine.Minimum = 1;
				nudLine.Maximum = iLineCount;
				nudLine.Value = iLine;
				btnOK.SetBounds(56, 36, 75, 23);
				btnOK.Text = "OK";
				btnOK.DialogResult = DialogResult.OK;
				btnCancel.SetBounds(137, 36, 75, 23);
				btnCancel.Text = "Cancel";
				btnCancel.DialogResult = DialogResult.Cancel;
				frmGoto.Controls.AddRange(new Control[] { nudLine, btnOK, btnCancel });
				frmGoto.AcceptButton = btnOK;
				frmGoto.CancelButton = btnCancel;
				frmGoto.FormBorderStyle = FormBorderStyle.FixedDialog;
				frmGoto.ClientSize = new Size(220, 67);
				frmGoto.Text = "Go to line (1 - " + iLineCount + ")";

				DialogResult res = frmGoto.ShowDialog(owner);
				if (DialogResult.OK == res)
				{
					iLine = (int)nudLine.Value;
				}
				return res;
			}
		}
	}

	// The editor's appearance, kept in an XML file.
	public class SyntaxSettings
	{
		private readonly SyntaxEdit oEdit;

		internal SyntaxSettings(SyntaxEdit oEdit)
		{
			this.oEdit = oEdit;
		}

		public Font Font { get; set; }
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }

		public void SaveFile(string sFilename)
		{
			this.ReadFromEdit();
			Directory.CreateDirectory(Path.GetDirectoryName(sFilename));
			new XElement("SyntaxSettings",
				new XAttribute("FontFamily", this.Font.FontFamily.Name),
				new XAttribute("FontSize", this.Font.Size),
				new XAttribute("ForeColor", this.ForeColor.ToArgb()),
				new XAttribute("BackColor", this.BackColor.ToArgb())).Save(sFilename);
		}

		public void LoadFile(string sFilename)
		{
			XElement xSettings = XElement.Load(sFilename);
			this.Font = new Font((string)xSettings.Attribute("FontFamily"), (float)xSettings.Attribute("FontSize"));
			this.ForeColor = Color.FromArgb((int)xSettings.Attribute("ForeColor"));
			this.BackColor = Color.FromArgb((int)xSettings.Attribute("BackColor"));
		}

		public void ApplyToEdit(SyntaxEdit oEdit)
		{
			oEdit.Font = this.Font;
			oEdit.tbText.ForeColor = this.ForeColor;
			oEdit.tbText.BackColor = this.BackColor;
		}

		internal void ReadFromEdit()
		{
			this.Font = this.oEdit.Font;
			this.ForeColor = this.oEdit.tbText.ForeColor;
			this.BackColor = this.oEdit.tbText.BackColor;
		}
	}
}

namespace QWhale.Editor.Serialization
{
	public class HtmlExport
	{
		internal string Export(string sText)
		{
			return "<html><body><pre>" + System.Net.WebUtility.HtmlEncode(sText) + "</pre></body></html>";
		}
	}
}
