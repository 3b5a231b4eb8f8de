/*
 * Checks that the build leaves a compiled help file holding the index page, and that the help menu
 * item passes the program's own help file to the viewer named in MONO_HELP_VIEWER, even after a
 * parameter file from another folder was loaded.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

public class HelpTests
{
	[Fact]
	public void BuildLeavesAHelpFileHoldingThePage()
	{
		string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin", "GUI.chm");
		string text = Encoding.ASCII.GetString(File.ReadAllBytes(file));
		Assert.StartsWith("ITSF", text);
		Assert.Contains("/index.html", text);
	}

	[Fact]
	public void OpenHelpHandsTheViewerTheProgramsHelpFileAfterAParameterFileFromAnotherFolder()
	{
		string log = Path.GetTempFileName();
		Environment.SetEnvironmentVariable("HELPVIEWER_LOG", log);
		Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", Path.Combine(Gui.DataDir, "helpviewer"));
		Gui.ChooseFile(Path.Combine(Gui.DataDir, "discrete201.par"));
		Gui.Click("LoadParameterFile_Click");
		Gui.Click("OpenHelpToolStrip_Click");
		// The log is polled at most 50 times, 100 ms apart (five seconds), until the viewer has
		// written to it.
		for (int i = 0; i < 50 && new FileInfo(log).Length == 0; i++)
			Thread.Sleep(100);
		Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GUI.chm"), File.ReadAllText(log).Trim());
	}
}
