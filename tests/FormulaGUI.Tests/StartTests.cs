using System.Windows.Forms;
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
			TrackBar[] sliders = Gui.Field<TrackBar[]>("mytrackBar");
			int shown = 0;
			for (int i = 0; i < 44; i++)
				if (sliders[i].Visible)
					shown++;
			Assert.Equal(44, shown);
			COpenGLPlot plot = Gui.Field<COpenGLPlot>("MyOpenGLPlot");
			Assert.NotEqual(System.IntPtr.Zero, plot.Handle);
		});
		Assert.Empty(Gui.Errors);
	}
}
