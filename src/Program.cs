using System;
using System.IO;
using System.Windows.Forms;

namespace FSE
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			// A script named on the command line is loaded by frmMain_Load.
			if (args.Length > 0)
			{
				CONFIG.OpenScriptFilename = Path.GetFullPath(args[0]);
			}
			Application.Run(new frmMain());
		}
	}
}
