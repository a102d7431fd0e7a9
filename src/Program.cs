/*
 * Runs a new Board form as the application's main window.
 */
using System;
using System.Windows.Forms;

namespace XsandOs
{
	static class Program
	{
		[STAThread]
		static void Main() {
			Application.Run(new Board());
		}
	}
}
