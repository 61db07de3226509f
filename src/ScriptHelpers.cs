/*
 * Supplies the per-language text for the script's Insert snippets and a pattern for finding where
 * a named handler is declared. ScriptHelperFactory.Instance holds one ScriptHelper for JScript and
 * one for C#, and GetHelper picks between them. Each ScriptHelper maps every ScriptElement to a
 * ready block of code. The three declaration snippets are given per language, and Statement builds
 * the four request and response if-blocks. ComposeRegexMatchingSignatureOf fills the method name
 * into the language's format pattern.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Fiddler
{
	public enum ScriptLanguage
	{
		JS,
		CS
	}

	public enum ScriptElement
	{
		ToolsAction,
		RulesOption,
		ContextAction,
		RequestHideHosts,
		RequestBreakOnURL,
		ResponseBreakOnURL,
		ResponseHideOnStatus
	}

	public class ScriptHelperFactory
	{
		public static readonly ScriptHelperFactory Instance = new ScriptHelperFactory();

		/// <summary>
		/// Modifiers may appear zero or more times before "function", so both "function Main(" and
		/// "public static function DoMyTool(" match; {0} is where the escaped method name goes.
		/// </summary>
		private readonly ScriptHelper oJScriptHelper = new ScriptHelper(
			@"^[ \t]*(?:(?:public|private|static)\s+)*function\s+{0}\s*\(",
@"	ToolsAction(""My Tool"")
	public static function DoMyTool()
	{
		// Your code here
	}
",
@"	RulesOption(""My Option"")
	public static var m_MyOption: boolean = false;
",
@"	ContextAction(""My Action"")
	public static function DoMyAction(oSessions: Session[])
	{
		for (var i: int = 0; i < oSessions.Length; i++)
		{
			oSessions[i][""ui-bold""] = ""true"";
		}
	}
");

		/// <summary>
		/// Here at least one modifier is required, then a return type of word characters, dots,
		/// brackets or angle brackets, so "public static void DoMyTool(" matches but a bare "void
		/// DoMyTool(" does not.
		/// </summary>
		private readonly ScriptHelper oCSharpHelper = new ScriptHelper(
			@"^[ \t]*(?:(?:public|private|internal|protected|static|override|virtual)\s+)+[\w.\[\]<>]+\s+{0}\s*\(",
@"	[ToolsAction(""My Tool"")]
	public static void DoMyTool()
	{
		// Your code here
	}
",
@"	[RulesOption(""My Option"")]
	public static bool m_MyOption = false;
",
@"	[ContextAction(""My Action"")]
	public static void DoMyAction(Session[] oSessions)
	{
		foreach (Session oSession in oSessions)
		{
			oSession[""ui-bold""] = ""true"";
		}
	}
");

		public ScriptHelper GetHelper(ScriptLanguage language)
		{
			// Any value other than JS gets the C# helper.
			return language == ScriptLanguage.JS ? this.oJScriptHelper : this.oCSharpHelper;
		}
	}

	// The snippets of one script language and the pattern of its handler declarations.
	public class ScriptHelper
	{
		private readonly string sSignaturePattern;
		private readonly Dictionary<ScriptElement, string> dictCode;

		/// <summary>
		/// Internal, so helpers are only made here, and each one gets all seven elements.
		/// </summary>
		internal ScriptHelper(string sSignaturePattern, string sToolsAction, string sRulesOption, string sContextAction)
		{
			this.sSignaturePattern = sSignaturePattern;
			// The statements for OnBeforeRequest and OnBeforeResponse are the same in both languages.
			this.dictCode = new Dictionary<ScriptElement, string>
			{
				{ ScriptElement.ToolsAction, sToolsAction },
				{ ScriptElement.RulesOption, sRulesOption },
				{ ScriptElement.ContextAction, sContextAction },
				{ ScriptElement.RequestHideHosts, Statement(@"oSession.HostnameIs(""www.example.com"") || oSession.HostnameIs(""ads.example.com"")", "ui-hide", "true") },
				{ ScriptElement.RequestBreakOnURL, Statement(@"oSession.uriContains(""/example/"")", "x-breakrequest", "url") },
				{ ScriptElement.ResponseBreakOnURL, Statement(@"oSession.uriContains(""/example/"")", "x-breakresponse", "url") },
				{ ScriptElement.ResponseHideOnStatus, Statement("oSession.responseCode == 404", "ui-hide", "true") }
			};
		}

		public string GetCodeFor(ScriptElement element)
		{
			// The dictionary indexer throws KeyNotFoundException for a key it lacks, but the
			// constructor fills every ScriptElement.
			return this.dictCode[element];
		}

		// Matches the declaration at the start of a line: not a call, nor the name in a comment.
		public Regex ComposeRegexMatchingSignatureOf(string methodName)
		{
			// Escaping keeps dots and other metacharacters in the name literal, and Multiline lets
			// ^ match after each newline; a literal brace added to a pattern would have to be
			// doubled for String.Format.
			return new Regex(String.Format(this.sSignaturePattern, Regex.Escape(methodName)), RegexOptions.Multiline);
		}

		private static string Statement(string sCondition, string sFlag, string sValue)
		{
			// The doubled braces are literal in String.Format, so ("oSession.responseCode == 404",
			// "ui-hide", "true") gives a tab-indented if-block that sets oSession["ui-hide"] =
			// "true". Lines end with \n only.
			return String.Format("\t\tif ({0})\n\t\t{{\n\t\t\toSession[\"{1}\"] = \"{2}\";\n\t\t}}\n", sCondition, sFlag, sValue);
		}
	}
}
