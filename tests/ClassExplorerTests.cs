/*
 * Drives frmMain's class-explorer tree through its expand and key handlers, and calls
 * ClassExplorer.CalcTreeView directly for a type missing from the host assembly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace FSE.Tests
{
	public class ClassExplorerTests
	{
		[Fact]
		public void ExpandingATypeListsItsMembersOnce()
		{
			frmMain f = Ui.Start(null);
			TreeView tv = Ui.Get<TreeView>(f, "tv_Inspector");
			TreeNode oSession = tv.Nodes.Cast<TreeNode>().First(n => n.Text == "Session");

			// Session is expanded twice, so the later check for distinct names shows that
			// CalcTreeView replaces the child nodes rather than appending to them.
			foreach (TreeNode oNode in new[] { tv.Nodes[0], oSession, oSession })
			{
				Ui.Call(f, "tv_Inspector_BeforeExpand", tv, new TreeViewCancelEventArgs(oNode, false, TreeViewAction.Expand));
				Assert.NotEmpty(oNode.Nodes);
				Assert.All(oNode.Nodes.Cast<TreeNode>(), n => Assert.NotEqual("Placeholder", n.Text));
				// Each tooltip is the member kind, ": " and the member, so it contains the node's
				// name.
				Assert.All(oNode.Nodes.Cast<TreeNode>(), n => Assert.Contains(n.Text, n.ToolTipText));
			}
			string[] asMembers = oSession.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
			Assert.Equal(asMembers.Distinct(), asMembers);
			Assert.Contains("HostnameIs", asMembers);
			Assert.Contains("host", asMembers);
			// get_host is the accessor of the host property, a special name that CalcTreeView
			// leaves out.
			Assert.DoesNotContain("get_host", asMembers);
			Ui.Close(f);
		}

		[Fact]
		public void CtrlCCopiesTheSelectedNodeAndSuppressesTheKey()
		{
			frmMain f = Ui.Start(null);
			TreeView tv = Ui.Get<TreeView>(f, "tv_Inspector");
			tv.SelectedNode = tv.Nodes[1];
			KeyEventArgs e = new KeyEventArgs(Keys.Control | Keys.C);

			Ui.Call(f, "tv_Inspector_KeyDown", tv, e);

			Assert.Equal(tv.Nodes[1].Text, Clipboard.GetText());
			Assert.True(e.SuppressKeyPress);
			Ui.Close(f);
		}

		[Fact]
		public void ATypeTheHostLacksIsNamedInTheError()
		{
			// An unknown type gives a plain Exception whose message names both the type and the
			// assembly path.
			Exception eX = Assert.ThrowsAny<Exception>(() => ClassExplorer.CalcTreeView(new TreeNode("X"), "Fiddler.Missing"));
			Assert.Contains("Fiddler.Missing", eX.Message);
		}
	}
}
