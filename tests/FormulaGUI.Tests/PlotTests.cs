using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FormulaGUI;
using Xunit;

public unsafe class PlotTests
{
	// One file in both directions, three points (slip, slip angle, Fx, Fy measured; Fx, Fy
	// simulated); the plot keeps the pointers, so the memory stays.
	static readonly double* mea = Points(new double[,] { { -0.1, -5, 0, -1000, 1500 }, { 0.02, 1, 0, 300, -200 }, { 0.1, 5, 0, 1000, -1500 } });
	static readonly double* sim = Points(new double[,] { { -900, 1400 }, { -300, 400 }, { 800, -1400 } });
	static readonly int* info = (int*)Marshal.AllocHGlobal(8);
	static readonly Color Green = Color.FromArgb(0, 255, 0), Red = Color.FromArgb(255, 0, 0);

	static double* Points(double[,] values)
	{
		double* p = (double*)Marshal.AllocHGlobal(3 * 9 * sizeof(double));
		for (int i = 0; i < 3 * 9; i++)
			p[i] = i % 9 < values.GetLength(1) ? values[i / 9, i % 9] : 0.0;
		return p;
	}

	static COpenGLPlot Plot { get { return Gui.Field<COpenGLPlot>("MyOpenGLPlot"); } }

	/// <summary>Shows the small data set with the plot's defaults and saves the picture.</summary>
	static Bitmap Picture(Action<COpenGLPlot> setup)
	{
		string file = Path.Combine(Path.GetTempPath(), "plottest.bmp");
		Gui.Run(f =>
		{
			COpenGLPlot plot = Plot;
			info[0] = 3;
			info[1] = 3;
			plot.Set_MeaData(mea);
			plot.Set_SimData(sim);
			plot.Set_MeainfoN(info);
			plot.Set_MeainfoD(info + 1);
			plot.Set_MeainfoF(1);
			plot.Set_MeainfoA(0);
			plot.Set_UserScale(false);
			plot.Set_F(1);
			setup(plot);
			plot.GeneratePicture(file);
		});
		using (var saved = new Bitmap(file))
		{
			Assert.Equal(ImageFormat.Bmp, saved.RawFormat);
			return new Bitmap(saved);
		}
	}

	// Where DoPointFX/DoPointFY put (x, y) of an 800 x 800 window over the ranges given, as a
	// bitmap pixel: 0.92 of the width from 1.8*18, 0.45 of the height from 18 (Fy) or 418 (Fx).
	static Point Where(double x, double xmin, double xmax, double y, double ymin, double ymax, bool upper)
	{
		double px = 32.4 + (x - xmin) / (xmax - xmin) * 736;
		double py = (upper ? 418 : 18) + (y - ymin) / (ymax - ymin) * 360;
		return new Point((int)px, 799 - (int)py);
	}

	static bool Near(Bitmap picture, Point p, Color color)
	{
		for (int dx = -2; dx <= 2; dx++)
			for (int dy = -2; dy <= 2; dy++)
				if (picture.GetPixel(p.X + dx, p.Y + dy).ToArgb() == color.ToArgb())
					return true;
		return false;
	}

	static bool Anywhere(Bitmap picture, Color color)
	{
		for (int x = 0; x < picture.Width; x++)
			for (int y = 0; y < picture.Height; y++)
				if (picture.GetPixel(x, y).ToArgb() == color.ToArgb())
					return true;
		return false;
	}

	[Fact]
	public void SavedPictureHasTheFramesAndTheCurvesWhereTheMappersPutThem()
	{
		Bitmap picture = Picture(plot => { });
		Assert.Equal(new Size(800, 800), picture.Size);
		// Middle points: measured green, simulated red; Fx over slip -0.1..0.1 and -1000..1000
		// above, Fy over slip angle -5..5 and -1500..1500 below.
		Assert.True(Near(picture, Where(0.02, -0.1, 0.1, 300, -1000, 1000, true), Green));
		Assert.True(Near(picture, Where(0.02, -0.1, 0.1, -300, -1000, 1000, true), Red));
		Assert.True(Near(picture, Where(1, -5, 5, -200, -1500, 1500, false), Green));
		Assert.True(Near(picture, Where(1, -5, 5, 400, -1500, 1500, false), Red));
		// The frames' left edges and the upper plot's zero line, white on the black background.
		Assert.True(Near(picture, Where(-0.1, -0.1, 0.1, 500, -1000, 1000, true), Color.White));
		Assert.True(Near(picture, Where(-5, -5, 5, 500, -1500, 1500, false), Color.White));
		Assert.True(Near(picture, Where(-0.05, -0.1, 0.1, 0, -1000, 1000, true), Color.White));
	}

	[Fact]
	public void UserScalingMovesWhereAPointLands()
	{
		Bitmap picture = Picture(plot =>
		{
			plot.Set_UserScale(true);
			plot.Set_Fxmax(2000);
			plot.Set_Fxmin(-2000);
			plot.Set_sxmax(0.1);
			plot.Set_sxmin(-0.1);
			plot.Set_Fymax(1500);
			plot.Set_Fymin(-1500);
			plot.Set_symax(5);
			plot.Set_symin(-5);
		});
		Gui.Run(f => Plot.Set_UserScale(false));
		Assert.True(Near(picture, Where(0.02, -0.1, 0.1, 300, -2000, 2000, true), Green));
		Assert.False(Near(picture, Where(0.02, -0.1, 0.1, 300, -1000, 1000, true), Green));
	}

	[Fact]
	public void EveryCurveShownEntersTheScale()
	{
		// The sticking force of the middle point goes up to 2000 with the total force shown too.
		sim[9 + 3] = 2000;
		Bitmap picture = Picture(plot => plot.Set_FST(1));
		Gui.Run(f => Plot.Set_FST(0));
		sim[9 + 3] = 0;
		Assert.True(Near(picture, Where(0.02, -0.1, 0.1, 300, -1000, 2000, true), Green));
		Assert.False(Near(picture, Where(0.02, -0.1, 0.1, 300, -1000, 1000, true), Green));
	}

	[Fact]
	public void TrackDataDrawsTheAdditionalFileFromItsOwnPoints()
	{
		// A main file of point 0 and an additional one of points 1 and 2, over the point index.
		int* files = stackalloc int[] { 1, 2, 3, 3 };
		Color blue = Color.FromArgb(0, 0, 255);
		Bitmap picture = Picture(plot =>
		{
			plot.Set_MeainfoN(files);
			plot.Set_MeainfoD(files + 2);
			plot.Set_MeainfoA(1);
			plot.Set_Time(1);
			plot.Set_M(0);
			plot.Set_MA(1);
			plot.Set_F(0);
			plot.Set_AdditForce(0, 0, 0, 255);
		});
		Gui.Run(f =>
		{
			Plot.Set_Time(0);
			Plot.Set_M(1);
			Plot.Set_MA(0);
			Plot.Set_MeainfoA(0);
			// files lives on this test's stack: the plot goes back to the lasting arrays.
			Plot.Set_MeainfoN(info);
			Plot.Set_MeainfoD(info + 1);
		});
		// Halfway from (0, 300) to (1, 1000) in Fx, from (0, -200) to (1, -1500) in Fy.
		Assert.True(Near(picture, Where(0.5, 0, 2, 650, -1000, 1000, true), blue));
		Assert.True(Near(picture, Where(0.5, 0, 2, -850, -1500, 1500, false), blue));
	}

	[Fact]
	public void AHiddenCurveLeavesNoPixelsOfItsColour()
	{
		Bitmap picture = Picture(plot => plot.Set_F(0));
		Gui.Run(f => Plot.Set_F(1));
		Assert.False(Anywhere(picture, Red));
		Assert.True(Anywhere(picture, Green));
	}

	[Fact]
	public void LinePropertiesShowsTheWidthsAndSendsAChangeToThePlot()
	{
		float* w = stackalloc float[8];
		decimal shown = 0;
		Gui.OnDialog(d =>
		{
			NumericUpDown[] boxes = d.Controls.OfType<NumericUpDown>().ToArray();
			shown = boxes[0].Value;
			// The third box is the sticking force's width.
			boxes[2].Value = 4;
			d.Close();
		});
		Gui.Click("curveLinesWidthToolStripMenuItem_Click");
		Gui.Run(f => Plot.Get_LineWidth(w, w + 1, w + 2, w + 3, w + 4, w + 5, w + 6, w + 7));
		Assert.Equal(2, shown);
		Assert.Equal(4f, w[2]);
		// The boxes are reused when the dialog opens again.
		Gui.OnDialog(d =>
		{
			NumericUpDown[] boxes = d.Controls.OfType<NumericUpDown>().ToArray();
			shown = boxes[2].Value;
			boxes[2].Value = 1;
			d.Close();
		});
		Gui.Click("curveLinesWidthToolStripMenuItem_Click");
		Assert.Equal(4, shown);
	}
}
