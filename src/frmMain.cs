/*
 * A script-editing window: a QWhale syntax editor with a JScript.NET lexer, a menu bar, a status
 * bar showing the caret position, and a class-explorer tree whose root nodes expand into members
 * of host types. Files move through LoadScript and SaveScript, which keep the shared CONFIG fields
 * OpenScriptFilename, SaveScriptFilename and bDirty in step, while the text-changed handler sets
 * bDirty on every edit event. The extension of the loaded file fixes ScriptLanguage, which gates
 * the Insert menu and the three method jumps in the Go menu and picks the helper that produces
 * snippets and method-finding regexes. On load the form restores window bounds and font size from
 * the current user's registry, then opens the configured script, then applies saved editor
 * settings. On close it offers to save a dirty script and writes those settings back only if the
 * close goes ahead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QWhale.Editor;
using QWhale.Editor.Serialization;
using QWhale.Editor.TextSource;
using QWhale.Syntax.CodeCompletion;
using QWhale.Syntax.Parsers;
using SR = System.Reflection;

namespace FSE
{
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.StatusBar sbStatus;
		private System.Windows.Forms.MainMenu mnuMain;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.StatusBarPanel sbpLocation;
		private System.Windows.Forms.StatusBarPanel sbpStatus;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem miFileExit;
		private System.Windows.Forms.MenuItem miFileSave;
		private System.Windows.Forms.MenuItem miEditCopy;
		private System.Windows.Forms.MenuItem miEditPaste;
		private System.Windows.Forms.MenuItem miEditCut;
		private System.Windows.Forms.MenuItem miEditUndo;
		private System.Windows.Forms.MenuItem miEditRedo;
		private System.Windows.Forms.MenuItem miHelpAbout;
		private System.Windows.Forms.MenuItem miEditFind;
		private System.Windows.Forms.MenuItem miFileOpen;
		private System.Windows.Forms.SaveFileDialog dlgSaveAs;
		private System.Windows.Forms.OpenFileDialog dlgOpenFile;
		private System.Windows.Forms.MenuItem miFileSaveAs;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem miEditGotoLine;
		private System.Windows.Forms.MenuItem miHelpScriptReference;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuInsert;
		private System.Windows.Forms.MenuItem miInsertToolsItem;
		private System.Windows.Forms.MenuItem miInsertRulesOption;
		private System.Windows.Forms.MenuItem miInsertContextItem;
		private System.Windows.Forms.MenuItem miEditExpandBlocks;
		private System.Windows.Forms.MenuItem miEditCollapseBlocks;
		private System.Windows.Forms.MenuItem mnuView;
		private System.Windows.Forms.MenuItem miViewLineNumbers;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.MenuItem miViewClassExplorer;
		private System.Windows.Forms.Panel pnlClassExplorer;
		private System.Windows.Forms.Panel pnlInfo;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.TreeView tv_Inspector;
		private System.Windows.Forms.MenuItem miConfigureEditor;
		private System.Windows.Forms.FontDialog dlgFont;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem miInsertRequest;
		private System.Windows.Forms.MenuItem miInsertResponse;
		private System.Windows.Forms.MenuItem miInsertRequestHideHosts;
		private System.Windows.Forms.MenuItem miInsertRequestBreakURL;
		private System.Windows.Forms.MenuItem miInsertResponseBreakURL;
		private System.Windows.Forms.MenuItem miInsertResponseHideOnStatus;

		/// <summary>
		/// The editor control; its Source is swapped for a fresh text source on every load, so code
		/// holding an earlier source reference would not see the text now on screen.
		/// </summary>
		private QWhale.Editor.SyntaxEdit txtScript;
		/// <summary>
		/// The current document; Undo, Redo, the Edit menu checks and snippet insertion all go
		/// through this field, so LoadScript reassigns it together with txtScript.Source to keep
		/// both pointing at the same text.
		/// </summary>
		private QWhale.Editor.TextSource.TextSource docScript;
		/// <summary>
		/// One lexer shared by the editor and by every text source; its completion repository is
		/// filled once in the constructor, so sources created later by LoadScript get the same code
		/// completion.
		/// </summary>
		private QWhale.Syntax.Parsers.JScriptNETParser jScriptNETParser1;
		private System.Windows.Forms.MenuItem miHelpDiscuss;
		private System.Windows.Forms.MenuItem miHelpSendFeedback;
		private System.Windows.Forms.MenuItem mnuGo;
		private System.Windows.Forms.MenuItem miGoOnBeforeRequest;
		private System.Windows.Forms.MenuItem miGoOnBeforeResponse;
		private System.Windows.Forms.MenuItem miGoOnExecAction;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem miViewAdjustFont;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Null when nothing has been loaded or when the loaded file's extension is neither .js nor
		/// .cs.
		/// </summary>
		Fiddler.ScriptLanguage? scriptLanguage;

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Resolved before the try so the error message can show which path failed to load.
			string fiddlerEXE = CONFIG.GetPath("Fiddler");
			try
			{
				// make sure it gets resolved
				this.jScriptNETParser1.CompletionRepository.RegisterDefaultAssemblies();
				//
				// Act to bind resolution correctly
				//
				Assembly asmFiddler = Assembly.LoadFile(fiddlerEXE);
				// Registering the loaded assembly lets completion resolve host types used in the
				// script; the next call also binds the global name FiddlerObject to the
				// FiddlerScript type, so members typed after "FiddlerObject." complete.
				this.jScriptNETParser1.CompletionRepository.RegisterAssembly(asmFiddler);
				this.jScriptNETParser1.CompletionRepository.RegisterType("FiddlerObject", asmFiddler.GetType("Fiddler.FiddlerScript"), true);
			}
			catch(Exception eX)
			{
				// The failure is reported but not rethrown, so the editor still opens, only
				// without host-type completion.
				string sTitle = "Unable to load Fiddler for code-completion support."; 
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
				MessageBox.Show(String.Format("{0}\n{1}\n\n{2}", sTitle, fiddlerEXE, eX.Message), "Failed Binding");
			}
		}

		public Fiddler.ScriptLanguage? ScriptLanguage
		{
			get { return this.scriptLanguage; }
			// The setter is the one place that keeps the language-dependent menus in step with the
			// loaded file; null disables the Insert menu and the three method jumps, since both
			// need a language helper.
			private set
			{
				this.scriptLanguage = value;
				this.mnuInsert.Enabled = this.scriptLanguage != null;
				this.miGoOnBeforeRequest.Enabled = this.scriptLanguage != null;
				this.miGoOnBeforeResponse.Enabled = this.scriptLanguage != null;
				this.miGoOnExecAction.Enabled = this.scriptLanguage != null;

				Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("ScriptLanguage", scriptLanguage.HasValue ? scriptLanguage.Value.ToString() : "Unknown");
			}
		}

		private void LoadEditorSettings()
		{
			try
			{
				// Holding Shift at startup offers a way past broken saved appearance settings; the
				// default button is No, so pressing Enter still loads them.
				if (Keys.Shift == Control.ModifierKeys && DialogResult.Yes == MessageBox.Show("The SHIFT Key is down. Would you like to start FSE with default appearance settings?", "Safe Mode", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					return;
				}

				string settingsFilename = CONFIG.GetPath("EditorSettings");
				// With no saved settings file the designer defaults stay in force; load and apply
				// errors are only tracked, never shown.
				if (File.Exists(settingsFilename))
				{
					this.txtScript.SyntaxSettings.LoadFile(settingsFilename);
					this.txtScript.SyntaxSettings.ApplyToEdit(this.txtScript);
				}
			}
			catch (Exception eX)
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
			}
		}

		private void SaveEditorSettings()
		{
			try
			{
				string settingsFilename = CONFIG.GetPath("EditorSettings");
				// Written on every accepted close; failures are swallowed after tracking so they
				// never block closing.
				this.txtScript.SyntaxSettings.SaveFile(settingsFilename);
			}
			catch (Exception eX)
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("FiddlerObject", new System.Windows.Forms.TreeNode[] {
																																				  treeNode1});
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("FiddlerApplication", new System.Windows.Forms.TreeNode[] {
																																					   treeNode3});
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("FiddlerApplication.UI", new System.Windows.Forms.TreeNode[] {
																																				 treeNode5});
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("FiddlerApplication.oProxy", new System.Windows.Forms.TreeNode[] {
																																					  treeNode7});
			System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("CONFIG", new System.Windows.Forms.TreeNode[] {
																																	   treeNode9});
			System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("Utilities", new System.Windows.Forms.TreeNode[] {
																																		treeNode11});
			System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("Session", new System.Windows.Forms.TreeNode[] {
																																	 treeNode13});
			System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("HTTPRequestHeaders", new System.Windows.Forms.TreeNode[] {
																																				  treeNode15});
			System.Windows.Forms.TreeNode treeNode17 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode18 = new System.Windows.Forms.TreeNode("HTTPResponseHeaders", new System.Windows.Forms.TreeNode[] {
																																					 treeNode17});
			System.Windows.Forms.TreeNode treeNode19 = new System.Windows.Forms.TreeNode("Placeholder");
			System.Windows.Forms.TreeNode treeNode20 = new System.Windows.Forms.TreeNode("WebSocketMessage", new System.Windows.Forms.TreeNode[] {
																																					 treeNode19});
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.sbStatus = new System.Windows.Forms.StatusBar();
			this.sbpLocation = new System.Windows.Forms.StatusBarPanel();
			this.sbpStatus = new System.Windows.Forms.StatusBarPanel();
			this.mnuMain = new System.Windows.Forms.MainMenu(this.components);
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.miFileOpen = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miFileSave = new System.Windows.Forms.MenuItem();
			this.miFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.miFileExit = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.miEditUndo = new System.Windows.Forms.MenuItem();
			this.miEditRedo = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.miEditCut = new System.Windows.Forms.MenuItem();
			this.miEditCopy = new System.Windows.Forms.MenuItem();
			this.miEditPaste = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.miEditFind = new System.Windows.Forms.MenuItem();
			this.mnuGo = new System.Windows.Forms.MenuItem();
			this.miGoOnBeforeRequest = new System.Windows.Forms.MenuItem();
			this.miGoOnBeforeResponse = new System.Windows.Forms.MenuItem();
			this.miGoOnExecAction = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.miEditGotoLine = new System.Windows.Forms.MenuItem();
			this.mnuInsert = new System.Windows.Forms.MenuItem();
			this.miInsertToolsItem = new System.Windows.Forms.MenuItem();
			this.miInsertRulesOption = new System.Windows.Forms.MenuItem();
			this.miInsertContextItem = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.miInsertRequest = new System.Windows.Forms.MenuItem();
			this.miInsertRequestHideHosts = new System.Windows.Forms.MenuItem();
			this.miInsertRequestBreakURL = new System.Windows.Forms.MenuItem();
			this.miInsertResponse = new System.Windows.Forms.MenuItem();
			this.miInsertResponseBreakURL = new System.Windows.Forms.MenuItem();
			this.miInsertResponseHideOnStatus = new System.Windows.Forms.MenuItem();
			this.mnuView = new System.Windows.Forms.MenuItem();
			this.miEditCollapseBlocks = new System.Windows.Forms.MenuItem();
			this.miEditExpandBlocks = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.miViewLineNumbers = new System.Windows.Forms.MenuItem();
			this.miViewAdjustFont = new System.Windows.Forms.MenuItem();
			this.miConfigureEditor = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.miViewClassExplorer = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.miHelpScriptReference = new System.Windows.Forms.MenuItem();
			this.miHelpDiscuss = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.miHelpSendFeedback = new System.Windows.Forms.MenuItem();
			this.miHelpAbout = new System.Windows.Forms.MenuItem();
			this.dlgSaveAs = new System.Windows.Forms.SaveFileDialog();
			this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.pnlClassExplorer = new System.Windows.Forms.Panel();
			this.tv_Inspector = new System.Windows.Forms.TreeView();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.pnlInfo = new System.Windows.Forms.Panel();
			this.lblInfo = new System.Windows.Forms.Label();
			this.dlgFont = new System.Windows.Forms.FontDialog();
			this.txtScript = new QWhale.Editor.SyntaxEdit(this.components);
			this.jScriptNETParser1 = new QWhale.Syntax.Parsers.JScriptNETParser();
			this.docScript = new QWhale.Editor.TextSource.TextSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.sbpLocation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpStatus)).BeginInit();
			this.pnlClassExplorer.SuspendLayout();
			this.pnlInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// sbStatus
			// 
			this.sbStatus.Location = new System.Drawing.Point(0, 392);
			this.sbStatus.Name = "sbStatus";
			this.sbStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.sbpLocation,
																						 this.sbpStatus});
			this.sbStatus.ShowPanels = true;
			this.sbStatus.Size = new System.Drawing.Size(672, 22);
			this.sbStatus.TabIndex = 2;
			// 
			// sbpLocation
			// 
			this.sbpLocation.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.sbpLocation.Name = "sbpLocation";
			// 
			// sbpStatus
			// 
			this.sbpStatus.Name = "sbpStatus";
			this.sbpStatus.Width = 1000;
			// 
			// mnuMain
			// 
			this.mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFile,
																					this.mnuEdit,
																					this.mnuGo,
																					this.mnuInsert,
																					this.mnuView,
																					this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.miFileOpen,
																					this.menuItem1,
																					this.miFileSave,
																					this.miFileSaveAs,
																					this.menuItem6,
																					this.miFileExit});
			this.mnuFile.Text = "文件";
			// 
			// miFileOpen
			// 
			this.miFileOpen.Index = 0;
			this.miFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.miFileOpen.Text = "打开...";
			this.miFileOpen.Click += new System.EventHandler(this.miFileOpen_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// miFileSave
			// 
			this.miFileSave.Index = 2;
			this.miFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.miFileSave.Text = "保存";
			this.miFileSave.Click += new System.EventHandler(this.miFileSave_Click);
			// 
			// miFileSaveAs
			// 
			this.miFileSaveAs.Index = 3;
			this.miFileSaveAs.Text = "另存为...";
			this.miFileSaveAs.Click += new System.EventHandler(this.miFileSaveAs_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 4;
			this.menuItem6.Text = "-";
			// 
			// miFileExit
			// 
			this.miFileExit.Index = 5;
			this.miFileExit.Text = "退出";
			this.miFileExit.Click += new System.EventHandler(this.miFileExit_Click);
			// 
			// mnuEdit
			// 
			this.mnuEdit.Index = 1;
			this.mnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.miEditUndo,
																					this.miEditRedo,
																					this.menuItem12,
																					this.miEditCut,
																					this.miEditCopy,
																					this.miEditPaste,
																					this.menuItem13,
																					this.miEditFind});
			this.mnuEdit.Text = "编辑";
			this.mnuEdit.Popup += new System.EventHandler(this.mnuEdit_Popup);
			// 
			// miEditUndo
			// 
			this.miEditUndo.Index = 0;
			this.miEditUndo.Text = "撤消";
			this.miEditUndo.Click += new System.EventHandler(this.miEditUndo_Click);
			// 
			// miEditRedo
			// 
			this.miEditRedo.Index = 1;
			this.miEditRedo.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			this.miEditRedo.Text = "重做";
			this.miEditRedo.Click += new System.EventHandler(this.miEditRedo_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 2;
			this.menuItem12.Text = "-";
			// 
			// miEditCut
			// 
			this.miEditCut.Index = 3;
			this.miEditCut.Text = "剪切";
			this.miEditCut.Click += new System.EventHandler(this.miEditCut_Click);
			// 
			// miEditCopy
			// 
			this.miEditCopy.Index = 4;
			this.miEditCopy.Text = "复制";
			this.miEditCopy.Click += new System.EventHandler(this.miEditCopy_Click);
			// 
			// miEditPaste
			// 
			this.miEditPaste.Index = 5;
			this.miEditPaste.Text = "粘贴";
			this.miEditPaste.Click += new System.EventHandler(this.miEditPaste_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 6;
			this.menuItem13.Text = "-";
			// 
			// miEditFind
			// 
			this.miEditFind.Index = 7;
			this.miEditFind.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.miEditFind.Text = "查找...";
			this.miEditFind.Click += new System.EventHandler(this.miEditFind_Click);
			// 
			// mnuGo
			// 
			this.mnuGo.Index = 2;
			this.mnuGo.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				  this.miGoOnBeforeRequest,
																				  this.miGoOnBeforeResponse,
																				  this.miGoOnExecAction,
																				  this.menuItem8,
																				  this.miEditGotoLine});
			this.mnuGo.Text = "转到";
			// 
			// miGoOnBeforeRequest
			// 
			this.miGoOnBeforeRequest.Index = 0;
			this.miGoOnBeforeRequest.Text = "到 On&BeforeRequest";
			this.miGoOnBeforeRequest.Click += new System.EventHandler(this.miGoOnBeforeRequest_Click);
			// 
			// miGoOnBeforeResponse
			// 
			this.miGoOnBeforeResponse.Index = 1;
			this.miGoOnBeforeResponse.Text = "到 OnBefore&Response";
			this.miGoOnBeforeResponse.Click += new System.EventHandler(this.miGoOnBeforeResponse_Click);
			// 
			// miGoOnExecAction
			// 
			this.miGoOnExecAction.Index = 2;
			this.miGoOnExecAction.Text = "到 On&ExecAction";
			this.miGoOnExecAction.Click += new System.EventHandler(this.miGoOnExecAction_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 3;
			this.menuItem8.Text = "-";
			// 
			// miEditGotoLine
			// 
			this.miEditGotoLine.Index = 4;
			this.miEditGotoLine.Shortcut = System.Windows.Forms.Shortcut.CtrlG;
			this.miEditGotoLine.Text = "转到行...";
			this.miEditGotoLine.Click += new System.EventHandler(this.miEditGotoLine_Click);
			// 
			// mnuInsert
			// 
			this.mnuInsert.Index = 3;
			this.mnuInsert.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.miInsertToolsItem,
																					  this.miInsertRulesOption,
																					  this.miInsertContextItem,
																					  this.menuItem5,
																					  this.miInsertRequest,
																					  this.miInsertResponse});
			this.mnuInsert.Text = "插入";
			// 
			// miInsertToolsItem
			// 
			this.miInsertToolsItem.Index = 0;
			this.miInsertToolsItem.Text = "工具菜单项";
			this.miInsertToolsItem.Click += new System.EventHandler(this.miInsertToolsItem_Click);
			// 
			// miInsertRulesOption
			// 
			this.miInsertRulesOption.Index = 1;
			this.miInsertRulesOption.Text = "规则菜单选项";
			this.miInsertRulesOption.Click += new System.EventHandler(this.miInsertRulesOption_Click);
			// 
			// miInsertContextItem
			// 
			this.miInsertContextItem.Index = 2;
			this.miInsertContextItem.Text = "上下文菜单项";
			this.miInsertContextItem.Click += new System.EventHandler(this.miInsertContextItem_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 3;
			this.menuItem5.Text = "-";
			// 
			// miInsertRequest
			// 
			this.miInsertRequest.Index = 4;
			this.miInsertRequest.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.miInsertRequestHideHosts,
																							this.miInsertRequestBreakURL});
			this.miInsertRequest.Text = "OnR&equest";
			// 
			// miInsertRequestHideHosts
			// 
			this.miInsertRequestHideHosts.Index = 0;
			this.miInsertRequestHideHosts.Text = "根据主机名隐藏";
			this.miInsertRequestHideHosts.Click += new System.EventHandler(this.miInsertRequestHideHosts_Click);
			// 
			// miInsertRequestBreakURL
			// 
			this.miInsertRequestBreakURL.Index = 1;
			this.miInsertRequestBreakURL.Text = "基于 URL 中断";
			this.miInsertRequestBreakURL.Click += new System.EventHandler(this.miInsertRequestBreakURL_Click);
			// 
			// miInsertResponse
			// 
			this.miInsertResponse.Index = 5;
			this.miInsertResponse.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.miInsertResponseBreakURL,
																							 this.miInsertResponseHideOnStatus});
			this.miInsertResponse.Text = "OnRespon&se";
			// 
			// miInsertResponseBreakURL
			// 
			this.miInsertResponseBreakURL.Index = 0;
			this.miInsertResponseBreakURL.Text = "基于 URL 中断";
			this.miInsertResponseBreakURL.Click += new System.EventHandler(this.miInsertResponseBreakURL_Click);
			// 
			// miInsertResponseHideOnStatus
			// 
			this.miInsertResponseHideOnStatus.Index = 1;
			this.miInsertResponseHideOnStatus.Text = "基于响应状态隐藏";
			this.miInsertResponseHideOnStatus.Click += new System.EventHandler(this.miInsertResponseHideOnStatus_Click);
			// 
			// mnuView
			// 
			this.mnuView.Index = 4;
			this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.miEditCollapseBlocks,
																					this.miEditExpandBlocks,
																					this.menuItem4,
																					this.miViewLineNumbers,
																					this.miViewAdjustFont,
																					this.miConfigureEditor,
																					this.menuItem3,
																					this.miViewClassExplorer});
			this.mnuView.Text = "查看";
			// 
			// miEditCollapseBlocks
			// 
			this.miEditCollapseBlocks.Index = 0;
			this.miEditCollapseBlocks.Text = "折叠区域";
			this.miEditCollapseBlocks.Click += new System.EventHandler(this.miEditCollapseBlocks_Click);
			// 
			// miEditExpandBlocks
			// 
			this.miEditExpandBlocks.Index = 1;
			this.miEditExpandBlocks.Text = "展开区域";
			this.miEditExpandBlocks.Click += new System.EventHandler(this.miEditExpandBlocks_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// miViewLineNumbers
			// 
			this.miViewLineNumbers.Index = 3;
			this.miViewLineNumbers.Text = "行号";
			this.miViewLineNumbers.Click += new System.EventHandler(this.miViewLineNumbers_Click);
			// 
			// miViewAdjustFont
			// 
			this.miViewAdjustFont.Index = 4;
			this.miViewAdjustFont.Text = "调整字体...";
			this.miViewAdjustFont.Click += new System.EventHandler(this.miViewAdjustFont_Click);
			// 
			// miConfigureEditor
			// 
			this.miConfigureEditor.Index = 5;
			this.miConfigureEditor.Text = "编辑器配置...";
			this.miConfigureEditor.Click += new System.EventHandler(this.miConfigureEditor_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 6;
			this.menuItem3.Text = "-";
			// 
			// miViewClassExplorer
			// 
			this.miViewClassExplorer.Checked = true;
			this.miViewClassExplorer.Index = 7;
			this.miViewClassExplorer.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftC;
			this.miViewClassExplorer.Text = "类资源管理器";
			this.miViewClassExplorer.Click += new System.EventHandler(this.miViewClassExplorer_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 5;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.miHelpScriptReference,
																					this.miHelpDiscuss,
																					this.menuItem2,
																					this.miHelpSendFeedback,
																					this.miHelpAbout});
			this.mnuHelp.Text = "帮助";
			// 
			// miHelpScriptReference
			// 
			this.miHelpScriptReference.Index = 0;
			this.miHelpScriptReference.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.miHelpScriptReference.Text = "脚本参考";
			this.miHelpScriptReference.Click += new System.EventHandler(this.miHelpScriptReference_Click);
			// 
			// miHelpDiscuss
			// 
			this.miHelpDiscuss.Index = 1;
			this.miHelpDiscuss.Text = "询问问题...";
			this.miHelpDiscuss.Click += new System.EventHandler(this.miHelpDiscuss_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 2;
			this.menuItem2.Text = "-";
			// 
			// miHelpSendFeedback
			// 
			this.miHelpSendFeedback.Index = 3;
			this.miHelpSendFeedback.Text = "发送反馈...";
			this.miHelpSendFeedback.Click += new System.EventHandler(this.miHelpSendFeedback_Click);
			// 
			// miHelpAbout
			// 
			this.miHelpAbout.Index = 4;
			this.miHelpAbout.Text = "关于...";
			this.miHelpAbout.Click += new System.EventHandler(this.miHelpAbout_Click);
			// 
			// dlgSaveAs
			// 
			this.dlgSaveAs.Filter = "FiddlerScript 文件 (*.js;*.cs)|*.js;*.cs|HTML (*.htm)|*.htm|所有文件|*.*";
			// 
			// dlgOpenFile
			// 
			this.dlgOpenFile.Filter = "FiddlerScript 文件 (*.js;*.cs)|*.js;*.cs|所有文件|*.*";
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter1.Location = new System.Drawing.Point(429, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 392);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// pnlClassExplorer
			// 
			this.pnlClassExplorer.Controls.Add(this.tv_Inspector);
			this.pnlClassExplorer.Controls.Add(this.splitter2);
			this.pnlClassExplorer.Controls.Add(this.pnlInfo);
			this.pnlClassExplorer.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlClassExplorer.Location = new System.Drawing.Point(432, 0);
			this.pnlClassExplorer.Name = "pnlClassExplorer";
			this.pnlClassExplorer.Size = new System.Drawing.Size(240, 392);
			this.pnlClassExplorer.TabIndex = 5;
			// 
			// tv_Inspector
			// 
			this.tv_Inspector.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tv_Inspector.Location = new System.Drawing.Point(0, 51);
			this.tv_Inspector.Name = "tv_Inspector";
			treeNode1.Name = "";
			treeNode1.Text = "Placeholder";
			treeNode2.Name = "";
			treeNode2.Tag = "Fiddler.FiddlerScript";
			treeNode2.Text = "FiddlerObject";
			treeNode2.ToolTipText = "名为“FiddlerObject”的全局对象实现FiddlerScript接口.";
			treeNode3.Name = "Node2";
			treeNode3.Text = "Placeholder";
			treeNode4.Name = "Node0";
			treeNode4.Tag = "Fiddler.FiddlerApplication";
			treeNode4.Text = "FiddlerApplication";
			treeNode4.ToolTipText = "FiddlerApplication类公开有用的对象和事件.";
			treeNode5.Name = "Node1";
			treeNode5.Text = "Placeholder";
			treeNode6.Name = "Node0";
			treeNode6.Tag = "Fiddler.frmViewer";
			treeNode6.Text = "FiddlerApplication.UI";
			treeNode6.ToolTipText = "UI对象公开了Fiddler的用户界面和有用的功能.";
			treeNode7.Name = "";
			treeNode7.Text = "Placeholder";
			treeNode8.Name = "";
			treeNode8.Tag = "Fiddler.Proxy";
			treeNode8.Text = "FiddlerApplication.oProxy";
			treeNode8.ToolTipText = "代理对象表示Fiddler的侦听代理,并添加发送新请求的功能";
			treeNode9.Name = "Node3";
			treeNode9.Text = "Placeholder";
			treeNode10.Name = "Node1";
			treeNode10.Tag = "Fiddler.CONFIG";
			treeNode10.Text = "CONFIG";
			treeNode10.ToolTipText = "CONFIG对象公开Fiddler配置设置.";
			treeNode11.Name = "Node1";
			treeNode11.Text = "Placeholder";
			treeNode12.Name = "Node0";
			treeNode12.Tag = "Fiddler.Utilities";
			treeNode12.Text = "Utilities";
			treeNode12.ToolTipText = "实用程序类充满了有用的静态功能.";
			treeNode13.Name = "";
			treeNode13.Text = "Placeholder";
			treeNode14.Name = "";
			treeNode14.Tag = "Fiddler.Session";
			treeNode14.Text = "Session";
			treeNode14.ToolTipText = "Fiddler Session对象通常作为oSession变量传递给事件处理程序.";
			treeNode15.Name = "Node6";
			treeNode15.Text = "Placeholder";
			treeNode16.Name = "Node1";
			treeNode16.Tag = "Fiddler.HTTPRequestHeaders";
			treeNode16.Text = "HTTPRequestHeaders";
			treeNode16.ToolTipText = "通常公开为oSession.oRequest.";
			treeNode17.Name = "Node7";
			treeNode17.Text = "Placeholder";
			treeNode18.Name = "Node0";
			treeNode18.Tag = "Fiddler.HTTPResponseHeaders";
			treeNode18.Text = "HTTPResponseHeaders";
			treeNode18.ToolTipText = "通常公开为oSession.oResponse.";
			treeNode19.Name = "Node1";
			treeNode19.Text = "Placeholder";
			treeNode20.Name = "Node0";
			treeNode20.Tag = "Fiddler.WebSocketMessage";
			treeNode20.Text = "WebSocketMessage";
			treeNode20.ToolTipText = "表示单个 WebSocket 消息.";
			this.tv_Inspector.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																					 treeNode2,
																					 treeNode4,
																					 treeNode6,
																					 treeNode8,
																					 treeNode10,
																					 treeNode12,
																					 treeNode14,
																					 treeNode16,
																					 treeNode18,
																					 treeNode20});
			this.tv_Inspector.Size = new System.Drawing.Size(240, 341);
			this.tv_Inspector.TabIndex = 1;
			this.tv_Inspector.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tv_Inspector_BeforeExpand);
			this.tv_Inspector.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_Inspector_AfterSelect);
			this.tv_Inspector.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tv_Inspector_KeyDown);
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(0, 48);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(240, 3);
			this.splitter2.TabIndex = 6;
			this.splitter2.TabStop = false;
			// 
			// pnlInfo
			// 
			this.pnlInfo.Controls.Add(this.lblInfo);
			this.pnlInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlInfo.Location = new System.Drawing.Point(0, 0);
			this.pnlInfo.Name = "pnlInfo";
			this.pnlInfo.Size = new System.Drawing.Size(240, 48);
			this.pnlInfo.TabIndex = 5;
			// 
			// lblInfo
			// 
			this.lblInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblInfo.Location = new System.Drawing.Point(0, 0);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(240, 48);
			this.lblInfo.TabIndex = 0;
			this.lblInfo.Text = "单击项目以获取信息.";
			this.lblInfo.UseMnemonic = false;
			// 
			// dlgFont
			// 
			this.dlgFont.Color = System.Drawing.SystemColors.ControlText;
			this.dlgFont.FontMustExist = true;
			this.dlgFont.ShowEffects = false;
			// 
			// txtScript
			// 
			this.txtScript.BackColor = System.Drawing.SystemColors.Window;
			this.txtScript.Braces.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.txtScript.Braces.BracesOptions = QWhale.Editor.TextSource.BracesOptions.MarkBraces | QWhale.Editor.TextSource.BracesOptions.MarkScopes;
			this.txtScript.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.txtScript.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtScript.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtScript.Gutter.BrushColor = System.Drawing.SystemColors.Window;
			this.txtScript.Gutter.LineNumbersBackColor = System.Drawing.SystemColors.GrayText;
			this.txtScript.Gutter.Options = QWhale.Editor.GutterOptions.LeftPadding | QWhale.Editor.GutterOptions.Collapsing;
			this.txtScript.HyperText.HighlightHyperText = true;
			this.txtScript.Lexer = this.jScriptNETParser1;
			this.txtScript.LineSeparator.Options = QWhale.Editor.SeparatorOptions.Visible | QWhale.Editor.SeparatorOptions.AllowDuplicates;
			this.txtScript.Location = new System.Drawing.Point(0, 0);
			this.txtScript.Name = "txtScript";
			this.txtScript.Outlining.AllowOutlining = true;
			this.txtScript.Scrolling.Options = QWhale.Editor.ScrollingOptions.CaretVisible | QWhale.Editor.ScrollingOptions.AutoScroll | QWhale.Editor.ScrollingOptions.ShowScrollHint;
			this.txtScript.Selection.Options = QWhale.Editor.SelectionOptions.HideSelection | QWhale.Editor.SelectionOptions.ShowHyperText;
			this.txtScript.Size = new System.Drawing.Size(429, 392);
			this.txtScript.Source = this.docScript;
			this.txtScript.TabIndex = 0;
			this.txtScript.SourceStateChanged += new QWhale.Editor.NotifyEvent(this.txtScript_SourceStateChanged);
			this.txtScript.TextChanged += new System.EventHandler(this.txtScript_TextChanged);
			// 
			// jScriptNETParser1
			// 
			this.jScriptNETParser1.CodeCompletionChars = new char[] {
																		'.',
																		'(',
																		',',
																		'/'};
			this.jScriptNETParser1.DefaultState = 0;
			this.jScriptNETParser1.Options = QWhale.Syntax.SyntaxOptions.LoadPreprocessorNodes | QWhale.Syntax.SyntaxOptions.ParseMectionInNode | QWhale.Syntax.SyntaxOptions.ParseXmlInNode | QWhale.Syntax.SyntaxOptions.EasyApplyInCode;
			this.jScriptNETParser1.XmlScheme = ((string)(resources.GetObject("jScriptNETParser1.XmlScheme")));
			// 
			// docScript
			// 
			this.docScript.BracesOptions = QWhale.Editor.TextSource.BracesOptions.MarkBraces | QWhale.Editor.TextSource.BracesOptions.MarkScopes;
			this.docScript.HighlightHyperText = true;
			this.docScript.Lexer = this.jScriptNETParser1;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(672, 414);
			this.Controls.Add(this.txtScript);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.pnlClassExplorer);
			this.Controls.Add(this.sbStatus);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mnuMain;
			this.Name = "frmMain";
			this.Text = "Fiddler ScriptEditor";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.sbpLocation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sbpStatus)).EndInit();
			this.pnlClassExplorer.ResumeLayout(false);
			this.pnlInfo.ResumeLayout(false);
			this.ResumeLayout(false);
			ldr.d.load_resources(this);
		}
		#endregion

		/// <summary>
		/// Returns true only when the script ended up on disk under its save name; the closing
		/// handler uses this to decide whether to cancel the close.
		/// </summary>
		bool SaveScript()
		{
			// They need to save but don't have a place to save to... save as it is!
			if (CONFIG.SaveScriptFilename == null)
			{
				// Save As to an .htm name only exports HTML and leaves the script dirty, so that
				// does not count as saved.
				return actDoSaveAs() && !CONFIG.bDirty;
			}

			return SaveScript(CONFIG.SaveScriptFilename);
		}

		bool SaveScript(string sFilename)
		{
			bool bRet = false;
			try
			{
				// A false result from SaveFile is turned into an exception so both failure kinds
				// share the catch, which shows the message and leaves the file names and dirty
				// flag unchanged.
				if (!txtScript.SaveFile(sFilename, Encoding.UTF8))
				{
					throw new Exception("unable to save file");
				}

				// After a successful save the file becomes both the open and the save target, e.g.
				// a Save As to a .cs path makes every later Ctrl+S write there.
				CONFIG.OpenScriptFilename = CONFIG.SaveScriptFilename = sFilename;

				CONFIG.bDirty = false;

				bRet = true;
			}
			catch (Exception eX)
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
				MessageBox.Show(eX.Message, "File Save Failure");
			}
			return bRet;
		}

		bool LoadScript(string sFilename)
		{
			bool bRet = false;
			try
			{
				// Cleared up front and set again only after the new text is installed, so a failed
				// load leaves it empty.
				CONFIG.OpenScriptFilename = string.Empty;

				// The true argument lets a byte-order mark in the file override the UTF-8 default.
				StreamReader sr = new StreamReader(sFilename, Encoding.UTF8, true);

				// A new text source per file replaces the old one wholesale, which also starts a
				// fresh undo history; its options repeat the designer settings for docScript so a
				// loaded file highlights the same way.
				this.docScript = new QWhale.Editor.TextSource.TextSource();
				this.docScript.BracesOptions = BracesOptions.MarkBraces | BracesOptions.MarkScopes;
				this.docScript.HighlightHyperText = true;
				this.docScript.Lexer = this.jScriptNETParser1;
				this.docScript.Text = sr.ReadToEnd();
				this.docScript.Lines.UseSpaces = true;

				this.txtScript.Source = this.docScript;
					
				sr.Close();

				CONFIG.OpenScriptFilename = sFilename;
				// A file named SampleRules, whatever its extension, gets no save target, so the
				// first Save goes to Save As instead of overwriting it.
				if (Path.GetFileNameWithoutExtension(sFilename) != "SampleRules")
				{
					CONFIG.SaveScriptFilename = sFilename;
				}
				else
				{
					// No save defined
					CONFIG.SaveScriptFilename = null;
				}

				CONFIG.bDirty = false;

				bRet = true;

				string fileExtension = Path.GetExtension(sFilename);
				// The comparison is exact and case-sensitive: "rules.js" gives JS, while
				// "Rules.JS" or "rules.txt" give null, which disables the language-dependent
				// menus.
				if (fileExtension == ".js")
				{
					this.ScriptLanguage = Fiddler.ScriptLanguage.JS;
				}
				else if (fileExtension == ".cs")
				{
					this.ScriptLanguage = Fiddler.ScriptLanguage.CS;
				}
				else
				{
					this.ScriptLanguage = null;
				}

				// The tracked value drops the leading dot, so ".cs" is reported as "cs"; a file
				// without an extension reports an empty string.
				Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("LoadedFileExtension", fileExtension.Length > 0 ? fileExtension.Substring(1) : fileExtension);
			}
			catch (Exception eX)
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
                MessageBox.Show($"Unable to load:\n\t{sFilename}\n\n{eX.Message}", "File Load Failure");
			}
			return bRet;
		}

		/// <summary>
		/// Inserts a language-specific snippet into the shown document after clearing the editor's
		/// selection; with no language it does nothing beyond tracking, matching the disabled
		/// Insert menu.
		/// </summary>
		private void InsertCodeFor(Fiddler.ScriptElement element)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("InsertCodeFor", element.ToString());
			if (this.ScriptLanguage != null)
			{				
				this.txtScript.Selection.Clear();
				string code = Fiddler.ScriptHelperFactory.Instance.GetHelper(this.ScriptLanguage.Value).GetCodeFor(element);
				this.docScript.InsertBlock(code);
			}
		}

		/// <summary>
		/// Each act wrapper maps one menu choice to its ScriptElement; the two response entries
		/// call InsertCodeFor directly from their click handlers instead.
		/// </summary>
		void actInsertToolsItem()
		{
			this.InsertCodeFor(Fiddler.ScriptElement.ToolsAction);
		}

		void actInsertRulesOption()
		{
			this.InsertCodeFor(Fiddler.ScriptElement.RulesOption);
		}

		void actInsertContextItem()
		{
			this.InsertCodeFor(Fiddler.ScriptElement.ContextAction);
		}

		void actInsertRequestHideHosts()
		{
			this.InsertCodeFor(Fiddler.ScriptElement.RequestHideHosts);
		}

		void actInsertRequestBreakURL()
		{
			this.InsertCodeFor(Fiddler.ScriptElement.RequestBreakOnURL);
		}

		void actDoFind()
		{
			this.txtScript.DisplaySearchDialog();
		}

		void actDoGotoLine()
		{
			// Starts at 1 and is passed by reference, so it is both the dialog's initial value
			// and, on OK, the chosen line; the current line count is passed as the dialog's upper
			// bound.
			int nLine = 1;
			
			if (DialogResult.OK == this.txtScript.GotoLineDialog.Execute(this, this.txtScript.Lines.Count, ref nLine))
			{
				this.txtScript.MoveToLine(nLine);
			}

		}

		void actDoExit()
		{
			this.Close();
		}

		/// <summary>
		/// Returns whether a file was written; Cancel returns false, and an .htm name exports
		/// highlighted HTML without touching the open or save names or the dirty flag.
		/// </summary>
		bool actDoSaveAs()
		{
			this.dlgSaveAs.FileName = String.Empty;
			// The default extension follows the open file, e.g. ".cs" while editing a C# script,
			// so a name typed without extension keeps the language; with no open file it is empty.
			this.dlgSaveAs.DefaultExt = Path.GetExtension(CONFIG.OpenScriptFilename);

			if (DialogResult.OK == this.dlgSaveAs.ShowDialog())
			{
				if (dlgSaveAs.FileName.EndsWith(".htm"))
				{
					// Only a name ending in lowercase ".htm" takes this branch; ".HTM" or ".html"
					// goes through SaveScript as a script file.
					return this.txtScript.SaveFile(dlgSaveAs.FileName, new HtmlExport(), Encoding.UTF8);
				}
				else
				{
					return SaveScript(dlgSaveAs.FileName);
				}
			}
			return false;
		}

		void actDoFileOpen()
		{
			// LoadScript reports its own errors, so its result is not checked here.
			if (DialogResult.OK == this.dlgOpenFile.ShowDialog())
			{
				LoadScript(dlgOpenFile.FileName);
			}
		}

		void actDoAbout()
		{
			// Enable Finalizers to allow objects to clean themselves up
			GC.Collect();
			// Collecting, running finalizers and collecting again lets objects released by
			// finalizers be freed before the memory figures are read.
			GC.WaitForPendingFinalizers();
			GC.Collect();
			// Byte counts are divided by 1048576 as longs, so the figures are whole megabytes
			// shown with two decimals, e.g. 157286400 bytes gives 150 and displays "150.00".
			MessageBox.Show(String.Format("FiddlerScript Editor ({0})\n\n{1}, VM: {2:N2}mb, WS: {3:N2}mb\n{4}\n{5}\n\nCopyright ©2003-2018 Telerik EAD.\nAll rights reserved.",
				Application.ProductVersion, (IntPtr.Size == 8 ? "64-bit" : "32-bit"), 
				Process.GetCurrentProcess().PagedMemorySize64/1048576, 
				Process.GetCurrentProcess().WorkingSet64/1048576, ".NET " + Environment.Version, Environment.OSVersion.VersionString), "关于 FiddlerScript Editor", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void miFileExit_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Exit");
			this.actDoExit();
		}

		private void miHelpAbout_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "About");
			this.actDoAbout();
		}

		/// <summary>
		/// Restores position, size, window state and font size from the current user's registry
		/// key; a missing key leaves the designer values, and a value of an unexpected type throws
		/// into the catch, keeping whatever was applied before it.
		/// </summary>
		public static void RetrieveFormSettings(frmMain f)
		{
			try
			{
				Microsoft.Win32.RegistryKey oSettings = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Fiddler2\\Editor", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);

				if (null == oSettings) return;

				f.Top = (int)oSettings.GetValue(f.Name + "_Top", f.Top); //先获取 f.Top 的属性值，如果没有，则返回  f.Top
				f.Left = (int)oSettings.GetValue(f.Name + "_Left", f.Left);
				f.Height = (int)oSettings.GetValue(f.Name + "_Height", f.Height);
				f.Width = (int)oSettings.GetValue(f.Name + "_Width", f.Width);

				// FromPoint returns the screen holding the saved top-left corner, or the nearest
				// screen when none holds it.
				Screen scrnSaved = Screen.FromPoint(new Point(f.Left, f.Top));
				// The window is moved back to 20,20 when it lies wholly beyond that screen's
				// edges, e.g. on a 1920x1080 screen at 0,0, Left -2000 with Width 800 puts the
				// right edge at -1200, still left of 0, so the test is true.
				if ((((scrnSaved.Bounds.Top > f.Top) || (scrnSaved.Bounds.Left > f.Left)) && ((scrnSaved.Bounds.Left > (f.Left + f.Width)) || (scrnSaved.Bounds.Top > (f.Top + f.Height)))) ||
					(((((scrnSaved.Bounds.Top + scrnSaved.Bounds.Height) < f.Top) || ((scrnSaved.Bounds.Left + scrnSaved.Bounds.Width) < f.Left)) && (((scrnSaved.Bounds.Left + scrnSaved.Bounds.Width) < (f.Left + f.Width)) || (scrnSaved.Bounds.Top + scrnSaved.Bounds.Height) < (f.Top + f.Height)))))
				{
					f.Top = f.Left = 20;
				}
				
				// Restored after the bounds, so a maximized window first gets its normal bounds
				// from the values above.
				f.WindowState = (FormWindowState)oSettings.GetValue(f.Name + "_WState", f.WindowState);

				float fltSize;
				// The size is stored as invariant-culture text, matching SaveFormSettings, so
				// "10.5" parses the same under any locale; a missing or unparsable value leaves
				// fonts unchanged.
				if (float.TryParse((string)oSettings.GetValue("FontSize"), NumberStyles.Float, CultureInfo.InvariantCulture, out fltSize))
				{
					f.SetFontSize(fltSize);
				}
		
				oSettings.Close();
			}
			catch (Exception eX)
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
			}
		}
			
		/// <summary>
		/// Writes the values RetrieveFormSettings reads, creating the key if it does not exist.
		/// </summary>
		public static void SaveFormSettings(frmMain f)
		{
			Microsoft.Win32.RegistryKey oSettings = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Fiddler2\\Editor", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);

			oSettings.SetValue(f.Name + "_WState", (int)f.WindowState);
			// A maximized or minimized window is hidden and returned to Normal so the stored
			// bounds are its restored size; the real state was already stored above.
			if (FormWindowState.Normal != f.WindowState)
			{
				f.Hide();
				f.WindowState = FormWindowState.Normal;
			}

			oSettings.SetValue(f.Name + "_Top", f.Top);
			oSettings.SetValue(f.Name + "_Left", f.Left);
			oSettings.SetValue(f.Name + "_Height", f.Height);
			oSettings.SetValue(f.Name + "_Width", f.Width);

			// Only the info label's size is kept, and on the next start SetFontSize gives that one
			// size to the editor and the tree as well.
			oSettings.SetValue("FontSize", f.lblInfo.Font.Size.ToString(CultureInfo.InvariantCulture));
			oSettings.Close();
		}

		/// <summary>
		/// Order matters: form bounds and font first, then dialog folders, then the script, which
		/// sets ScriptLanguage, and the editor appearance settings last.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			RetrieveFormSettings(this);

			this.dlgSaveAs.InitialDirectory = CONFIG.GetPath("userscriptfolder");
			this.dlgOpenFile.InitialDirectory =  CONFIG.GetPath("userscriptfolder");

			if (CONFIG.OpenScriptFilename != null)
			{
				LoadScript(CONFIG.OpenScriptFilename);
			}

			this.LoadEditorSettings();
		}

		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (CONFIG.bDirty)
			{
				// Cancel is the default button, so pressing Enter keeps the window open.
				DialogResult resProceed = MessageBox.Show("关闭前保存对脚本的更改?", 
					"保存更改?", 
					MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);

				switch (resProceed)
				{
					case DialogResult.Yes:
						// A failed or cancelled save keeps the form open so the edits are not
						// lost.
						bool bSuccess = SaveScript();
						e.Cancel = !bSuccess;
						break;
					case DialogResult.No:
						e.Cancel = false;
						break;
					default:
						e.Cancel = true;
						break;
				}
			}

			// Settings are persisted only when the form really closes, with CONFIG.SaveSettings
			// last.
			if (!e.Cancel)
			{
				SaveFormSettings(this);
				this.SaveEditorSettings();
				CONFIG.SaveSettings();
			}
		}

		private void miFileSaveAs_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "SaveAs");
			this.actDoSaveAs();
		}

		private void miFileOpen_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Open");
			actDoFileOpen();
		}

		private void miFileSave_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Save");
			SaveScript();
		}

		/// <summary>
		/// Re-evaluated each time the Edit menu opens so the items match the current document and
		/// selection; Cut is enabled by the same test as Copy.
		/// </summary>
		private void mnuEdit_Popup(object sender, System.EventArgs e)
		{
			this.miEditUndo.Enabled = this.docScript.CanUndo();
			this.miEditRedo.Enabled = this.docScript.CanRedo();
			this.miEditCopy.Enabled = this.txtScript.Selection.CanCopy();
			this.miEditCut.Enabled = this.txtScript.Selection.CanCopy();
			this.miEditPaste.Enabled	= this.txtScript.Selection.CanPaste();
		}

		private void miEditFind_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Find");
			this.actDoFind();
		}

		private void miEditUndo_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Undo");
			this.docScript.Undo();
		}

		private void miEditRedo_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Redo");
			this.docScript.Redo();
		}

		private void miEditCut_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Cut");
			this.txtScript.Selection.Cut();
		}

		private void miEditCopy_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Copy");
			this.txtScript.Selection.Copy();
		}

		private void miEditPaste_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "Paste");
			this.txtScript.Selection.Paste();
		}

		private void miEditGotoLine_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "GoToLine");
			actDoGotoLine();
		}

		private void miHelpScriptReference_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "ScriptReference");
			using (Process.Start(@"http://www.scriptreference.example/dev/scriptsamples.asp")){};
		}

		private void miInsertToolsItem_Click(object sender, System.EventArgs e)
		{
			this.actInsertToolsItem();
		}

		private void miInsertRulesOption_Click(object sender, System.EventArgs e)
		{
			this.actInsertRulesOption();
		}

		private void miInsertContextItem_Click(object sender, System.EventArgs e)
		{
			this.actInsertContextItem();
		}

		/// <summary>
		/// Every edit event sets the shared dirty flag; only a successful save or load clears it.
		/// </summary>
		private void txtScript_TextChanged(object sender, System.EventArgs e)
		{
			CONFIG.bDirty = true;
		}

		private void miEditExpandBlocks_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "ExpandRegions");
			this.txtScript.Outlining.FullExpand();
		}

		private void miEditCollapseBlocks_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "CollapseRegions");
			this.txtScript.Outlining.CollapseToDefinitions();
		}

		/// <summary>
		/// The menu check and the gutter's line-number flag both start off, and each click flips
		/// both: checked ORs the flag in, unchecked XORs it back out.
		/// </summary>
		private void miViewLineNumbers_Click(object sender, System.EventArgs e)
		{
			MenuItem mnui = sender as MenuItem;
			mnui.Checked = !mnui.Checked;

			this.txtScript.Gutter.Options = mnui.Checked ? this.txtScript.Gutter.Options | GutterOptions.ShowLineNumbers : this.txtScript.Gutter.Options ^ GutterOptions.ShowLineNumbers;
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", String.Format("{0}LineNumbers", (mnui.Checked ? "Show" : "Hide")));
		}

		/// <summary>
		/// Each root node is built with one Placeholder child so it shows an expand glyph; on
		/// expansion ClassExplorer.CalcTreeView fills it for the named type, and child nodes are
		/// not handled.
		/// </summary>
		private void tv_Inspector_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// Process high level nodes (when expanded at root, i.e. top-level)
			if (null == e.Node.Parent)
			{
				try
				{
					string sClassname = e.Node.Text; // Use plain text by default

					// The Tag holds a namespace-qualified type, e.g. the "FiddlerApplication.UI"
					// node carries "Fiddler.frmViewer"; the display text is used only when the Tag
					// is null or empty.
					if (null != e.Node.Tag && ((string)e.Node.Tag).Length > 0) // Use namespace-qualified tag, if present
						sClassname = (string)e.Node.Tag;

					ClassExplorer.CalcTreeView(e.Node, sClassname);
				}
				catch (Exception eX)
				{
					Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
					// The error is shown but the expansion is not cancelled.
					MessageBox.Show(eX.Message, "Class Exploration Failed");
				}
			}
		}

		private void miViewClassExplorer_Click(object sender, System.EventArgs e)
		{
			// Only the panel is hidden; splitter1 stays docked.
			this.miViewClassExplorer.Checked = !this.miViewClassExplorer.Checked;
			this.pnlClassExplorer.Visible = this.miViewClassExplorer.Checked;
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", String.Format("{0}ClassExplorer", (this.miViewClassExplorer.Checked ? "Show" : "Hide")));
		}

		private void tv_Inspector_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Shows the selected node's tooltip; nodes without one, such as the placeholders,
			// clear the label.
			this.lblInfo.Text = e.Node.ToolTipText;
		}

		private void miInsertRequestHideHosts_Click(object sender, System.EventArgs e)
		{
			this.actInsertRequestHideHosts();
		}

		private void miInsertRequestBreakURL_Click(object sender, System.EventArgs e)
		{
			this.actInsertRequestBreakURL();
		}

		private void miInsertResponseHideOnStatus_Click(object sender, System.EventArgs e)
		{
			this.InsertCodeFor(Fiddler.ScriptElement.ResponseHideOnStatus);
		}

		private void miInsertResponseBreakURL_Click(object sender, System.EventArgs e)
		{
			this.InsertCodeFor(Fiddler.ScriptElement.ResponseBreakOnURL);
		}

		private void miConfigureEditor_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "EditorConfiguration");
			this.txtScript.DisplayEditorSettingsDialog();
		}

		private void txtScript_SourceStateChanged(object sender, NotifyEventArgs e)
		{
			// Only caret moves update the panel, written as Y then X, e.g. Y 12 and X 4 gives
			// "12:4".
			if ((e.State & NotifyState.MovePoint) != NotifyState.NoNotify)
			{
				this.sbpLocation.Text = this.txtScript.Position.Y.ToString() + ":" + this.txtScript.Position.X.ToString();
			}
		}

		private void miHelpDiscuss_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "AskQuestion");
			Utilities.LaunchHyperlink("http://www.scriptforum.example/r/?SCRIPTFORUM");
		}

		private void miHelpSendFeedback_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "SendFeedback");
			try
			{
				// Process.Start throws when no mailto handler is registered, which the catch turns
				// into a message; the using disposes any process handle returned.
				using (Process.Start("mailto:feedback@scripteditor.example?Subject=FSE%20v" + Application.ProductVersion)){};
			}
			catch (Exception eX)
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackException(eX);
				MessageBox.Show("Looks like you don't have a mailto: handler installed.\nJust send an email to feedback@scripteditor.example\n" + eX.Message, "Oops");
			}
		}

		private void tv_Inspector_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+C with a node selected copies that node's text; marking the key handled and
			// suppressed stops further processing of it.
			if(e.KeyData == (Keys.Control | Keys.C) && null != tv_Inspector.SelectedNode)
			{
				// Suppress
				e.Handled = e.SuppressKeyPress = true;
				Utilities.CopyToClipboard(tv_Inspector.SelectedNode.Text);
			}
		}

		private void miGoOnBeforeRequest_Click(object sender, System.EventArgs e)
		{
			NavigateTo("OnBeforeRequest");
		}

		private void miGoOnBeforeResponse_Click(object sender, System.EventArgs e)
		{
			NavigateTo("OnBeforeResponse");
		}

		private void miGoOnExecAction_Click(object sender, System.EventArgs e)
		{
			NavigateTo("OnExecAction");
		}

		private void NavigateTo(string methodName)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("GoTo", methodName);
			if (this.ScriptLanguage != null)
			{
				// The helper for the current language builds a regex for the method's signature,
				// and the search runs as regex and whole-word; only a hit sets CaretVisible on the
				// source state.
				Regex regex = Fiddler.ScriptHelperFactory.Instance.GetHelper(this.ScriptLanguage.Value).ComposeRegexMatchingSignatureOf(methodName);
				if (this.txtScript.Find(" ", SearchOptions.Regexp | SearchOptions.WholeWordsOnly, regex))
				{
					this.txtScript.Source.State |= NotifyState.CaretVisible;
				}
			}
		}

		/// <summary>
		/// Only called while restoring settings; each control keeps its own font family and takes
		/// the one size.
		/// </summary>
		private void SetFontSize(float flFontSize)
		{
			this.txtScript.Font = new Font(this.txtScript.Font.FontFamily, flFontSize);
			this.tv_Inspector.Font = new Font(this.tv_Inspector.Font.FontFamily, flFontSize);
			this.lblInfo.Font = new Font(this.lblInfo.Font.FontFamily, flFontSize);
		}

		private void miViewAdjustFont_Click(object sender, System.EventArgs e)
		{
			Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("Menu", "AdjustFont");
			// Seeded with the editor's current family and size; on OK the editor takes the whole
			// chosen font, while the tree and label keep their families and take only its size.
			dlgFont.Font = new Font(this.txtScript.Font.Name, this.txtScript.Font.Size);

			if (DialogResult.OK == dlgFont.ShowDialog())
			{
				this.txtScript.Font = dlgFont.Font;
				this.tv_Inspector.Font = new Font(this.tv_Inspector.Font.FontFamily, dlgFont.Font.Size);
				this.lblInfo.Font = new Font(this.lblInfo.Font.FontFamily, dlgFont.Font.Size);
			}		
		}

		/// <summary>
		/// KeyPreview is on, so these shortcuts reach the form before the editor sees them.
		/// </summary>
		private void frmMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Bump up size
			if (e.KeyData == (Keys.Control | Keys.Add) || e.KeyData == (Keys.Control | Keys.Oemplus))
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("FontSize", "Increase");
				e.Handled = e.SuppressKeyPress = true;
				// The editor is capped at 32 points, e.g. 31.5 goes to 32, not 32.5; the tree is
				// capped at 24 and the label takes the tree's new size, so it follows the tree
				// even if their sizes differed.
				float flSize = Math.Min(this.txtScript.Font.Size + 1, 32);
				this.txtScript.Font = new Font(this.txtScript.Font.FontFamily, flSize);
				flSize = Math.Min(this.tv_Inspector.Font.Size + 1, 24);
				this.tv_Inspector.Font = new Font(this.tv_Inspector.Font.FontFamily, flSize);
				this.lblInfo.Font = new Font(this.lblInfo.Font.FontFamily, flSize);
			}
				// Bump down size
			else if (e.KeyData == (Keys.Control | Keys.Subtract) || e.KeyData == (Keys.Control | Keys.OemMinus))
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("FontSize", "Decrease");
				e.Handled = e.SuppressKeyPress = true;
				// The floors are 2 points for the editor and 8 for the tree, which the label again
				// copies, e.g. an editor at 2.5 drops to 2.
				float flSize = Math.Max(this.txtScript.Font.Size - 1, 2);
				this.txtScript.Font = new Font(this.txtScript.Font.FontFamily, flSize);
				flSize = Math.Max(this.tv_Inspector.Font.Size - 1, 8);
				this.tv_Inspector.Font = new Font(this.tv_Inspector.Font.FontFamily, flSize);
				this.lblInfo.Font = new Font(this.lblInfo.Font.FontFamily, flSize);
			}
				// Reset
            else if (e.KeyData == (Keys.Control | Keys.D0) || e.KeyData == (Keys.Control | Keys.NumPad0))
			{
				Analytics.AnalyticsFactory.Instance.Analytics.TrackFeature("FontSize", "Default");
				e.Handled = e.SuppressKeyPress = true;
				// Reset uses 9, the editor size set in InitializeComponent, and 8.25 for the tree
				// and label.
				this.txtScript.Font = new Font(this.txtScript.Font.FontFamily, 9);
				this.tv_Inspector.Font = new Font(this.tv_Inspector.Font.FontFamily, 8.25F);
				this.lblInfo.Font = new Font(this.lblInfo.Font.FontFamily, 8.25F);
			}
		}
	}
}
