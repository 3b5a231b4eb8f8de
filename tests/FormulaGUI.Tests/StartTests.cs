/*
 * Checks on the UI thread that the main window is visible, starts with 44 rows, and has a plot
 * window with a handle, and that no errors were recorded.
 */
using FormulaGUI;
using Xunit;

public class StartTests
{
	[Fact]
	public void MainWindowComesUpWithItsRowsAndPlotWindow()
	{
		Gui.Run(f =>
		{
			Assert.True(f.Visible);
			Assert.Equal(44, Gui.RowsShownAtStart);
			COpenGLPlot plot = Gui.Field<COpenGLPlot>("MyOpenGLPlot");
			Assert.NotEqual(System.IntPtr.Zero, plot.Handle);
		});
		Assert.Empty(Gui.Errors);
	}
}
