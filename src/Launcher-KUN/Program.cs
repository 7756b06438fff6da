/*
 * Starts the launcher by enabling visual styles and running FormLauncher's message loop.
 */
using System;
using System.Windows.Forms;

namespace Launcher_KUN
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new FormLauncher());
		}
	}
}
