using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using FormulaGUI;
using Xunit;

public class MagicFormulaTests
{
	static readonly string Tir = Path.Combine(Path.GetDirectoryName(typeof(MagicFormulaTests).Assembly.Location), "../data/mf52.tir");

	[Fact]
	public unsafe void TirFilePutsItsCoefficientsWhereTheCurvesReadThem()
	{
		Gui.ChooseFile(Tir);
		Gui.Click("LoadMFDataFile");
		Assert.Equal("mf52.tir", Gui.Field<Label>("label8").Text);
		Assert.Equal(1, Gui.Field<int>("MFDataLoaded"));

		CMF5p2* mf = Gui.Data.MyMF;
		mf->Fz[0] = 4000;
		mf->kmax[0] = 10;
		mf->amax[0] = 10;
		Module1.ComputeLongitudinalCurve(mf, 5, 0);
		Module1.ComputeLateralCurve(mf, 5, 0);
		// Point 1 of 5 over +-10: slip 5 %, angle 5 deg. At Fz = FNOMIN, D = Fz, C = 1.5 and
		// B = K / (C D) = +-20 Fz / (1.5 Fz): Fx = D sin(C atan(Bx - E (Bx - atan Bx))) with
		// x = 0.05, E = 0.5 (the $ line's 99 is a comment); -Fy likewise with x = 5 deg, E = 0.
		Assert.Equal(2979.679115, ((double*)mf)[10030 + 1], 6);
		Assert.Equal(3844.749164, ((double*)mf)[15030 + 1], 6);
	}

	[Fact]
	public void CancelledDialogChangesNothingAndRunTargetFromMFAsksForATirFile()
	{
		Gui.Run(f =>
		{
			typeof(Form1).GetField("MFDataLoaded", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, 0);
			Gui.Field<Label>("label8").Text = "DataFileName";
		});
		Gui.ChooseFile(null);
		Gui.Click("LoadMFDataFile");
		Assert.Equal("DataFileName", Gui.Field<Label>("label8").Text);
		Assert.Equal(0, Gui.Field<int>("MFDataLoaded"));

		string caption = null;
		Gui.OnDialog(box => { caption = box.Text; box.Close(); });
		Gui.Click("RunTargetFromMF");
		Assert.Equal("Hint", caption);
	}

	[Fact]
	public unsafe void MFCurvesOfTheActiveLoadCasesBecomeTheReference()
	{
		string dir = Path.Combine(Path.GetTempPath(), "mftest");
		Directory.CreateDirectory(dir);
		byte[] path = Encoding.ASCII.GetBytes(dir + "\0");
		Marshal.Copy(path, 0, (IntPtr)Gui.Data.MyRun->DataPath, path.Length);
		Gui.ChooseFile(Tir);
		Gui.Click("LoadMFDataFile");
		// DefineTargetFromMF: ten load cases, rows 2, 4 and 6 active; row 2 gets 7 points.
		string active = "";
		Gui.OnDialog(target =>
		{
			DataGridView table = (DataGridView)target.Controls[0];
			for (int i = 0; i < table.Rows.Count; i++)
				active += table[5, i].Value;
			// A cleared cell is no error.
			try
			{
				table.CurrentCell = table[0, 3];
				table.CurrentCell.Value = "";
				table.CurrentCell = table[4, 1];
				table.CurrentCell.Value = "7";
			}
			finally { target.Close(); }
		});
		Gui.Click("BuildTargetFromMF");
		Assert.Equal("0101010000", active);
		Assert.Empty(Gui.Errors);

		Gui.Click("RunTargetFromMF");
		// Loaded back: an x and a y file per active case, with its load and points; the first
		// point lies at +20 % slip or +20 deg, where Fx and Fy follow with a positive sign.
		CRMOD_K_Formula_Opti* run = Gui.Data.MyRun;
		Assert.Equal(6, run->MeainfoF);
		double* point = run->MeaData;
		for (int j = 0; j < 6; j++)
		{
			Assert.Equal(j % 2 + 1, run->MeainfoD[j]);
			Assert.Equal(j < 2 ? 7 : 50, run->MeainfoN[j]);
			Assert.Equal(2000.0 * (j / 2 + 1), point[6]);
			Assert.Equal(j % 2 == 0 ? 0.2 : 20.0, point[j % 2], 12);
			Assert.True(point[3 + j % 2] > 0);
			point += 9 * run->MeainfoN[j];
		}
	}
}
