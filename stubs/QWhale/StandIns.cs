// Plain stand-ins for the third-party syntax-editor component's drawing and parsing: they only
// keep the values they are given. No colouring, folding, gutter or completion is shown.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using QWhale.Syntax.CodeCompletion;

namespace QWhale.Editor
{
	[Flags]
	public enum GutterOptions
	{
		None = 0,
		LeftPadding = 1,
		Collapsing = 2,
		ShowLineNumbers = 4
	}

	[Flags]
	public enum SeparatorOptions
	{
		None = 0,
		Visible = 1,
		AllowDuplicates = 2
	}

	[Flags]
	public enum ScrollingOptions
	{
		None = 0,
		CaretVisible = 1,
		AutoScroll = 2,
		ShowScrollHint = 4
	}

	[Flags]
	public enum SelectionOptions
	{
		None = 0,
		HideSelection = 1,
		ShowHyperText = 2
	}

	public class Braces
	{
		public Color BackColor { get; set; }
		public TextSource.BracesOptions BracesOptions { get; set; }
	}

	public class Gutter
	{
		public Color BrushColor { get; set; }
		public Color LineNumbersBackColor { get; set; }
		public GutterOptions Options { get; set; }
	}

	public class HyperText
	{
		public bool HighlightHyperText { get; set; }
	}

	public class LineSeparator
	{
		public SeparatorOptions Options { get; set; }
	}

	public class Scrolling
	{
		public ScrollingOptions Options { get; set; }
	}

	public class Outlining
	{
		public bool AllowOutlining { get; set; }

		public void FullExpand()
		{
		}

		public void CollapseToDefinitions()
		{
		}
	}
}

namespace QWhale.Syntax
{
	[Flags]
	public enum SyntaxOptions
	{
		None = 0,
		LoadPreprocessorNodes = 1,
		ParseMectionInNode = 2,
		ParseXmlInNode = 4,
		EasyApplyInCode = 8
	}
}

namespace QWhale.Syntax.CodeCompletion
{
	public class CompletionRepository
	{
		public List<Assembly> Assemblies { get; } = new List<Assembly>();
		public Dictionary<string, Type> Types { get; } = new Dictionary<string, Type>();

		public void RegisterDefaultAssemblies()
		{
			this.RegisterAssembly(typeof(object).Assembly);
		}

		public void RegisterAssembly(Assembly asm)
		{
			this.Assemblies.Add(asm);
		}

		public void RegisterType(string sName, Type type, bool bGlobal)
		{
			this.Types[sName] = type;
		}
	}
}

namespace QWhale.Syntax.Parsers
{
	public class JScriptNETParser
	{
		public char[] CodeCompletionChars { get; set; }
		public int DefaultState { get; set; }
		public SyntaxOptions Options { get; set; }
		public string XmlScheme { get; set; }
		public CompletionRepository CompletionRepository { get; } = new CompletionRepository();
	}
}
