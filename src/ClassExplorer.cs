using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace FSE
{
	// Lists the public members of a type of the host program's assembly under that type's node.
	public static class ClassExplorer
	{
		public static void CalcTreeView(TreeNode oNode, string sClassname)
		{
			// LoadFile hands back the assembly that the frmMain constructor loaded from this path.
			string sHostPath = CONFIG.GetPath("Fiddler");
			Type oType = Assembly.LoadFile(sHostPath).GetType(sClassname);
			if (null == oType)
			{
				throw new Exception(String.Format("The type {0} is not in {1}.", sClassname, sHostPath));
			}

			// Accessors of properties and events are special names: they are listed as their member.
			var oMembers = oType.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
				.Where(oMember => oMember is PropertyInfo || oMember is FieldInfo || oMember is EventInfo || (oMember is MethodInfo && !((MethodInfo)oMember).IsSpecialName))
				.OrderBy(oMember => oMember.Name, StringComparer.OrdinalIgnoreCase);

			oNode.Nodes.Clear();
			foreach (MemberInfo oMember in oMembers)
			{
				oNode.Nodes.Add(oMember.Name).ToolTipText = oMember.MemberType + ": " + oMember;
			}
		}
	}
}
