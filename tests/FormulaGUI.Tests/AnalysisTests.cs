using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FormulaGUI;
using Xunit;

public unsafe class AnalysisTests
{

	/// <summary>
	/// Loads the parameter file and the test's measurements, then makes the model's own results
	/// the measurements, so that the loaded values give a target value of 0.
	/// </summary>
	static void LoadAgainstOwnResults(string parameterFile)
	{
		Gui.ChooseFile(parameterFile);
		Gui.Click("LoadParameterFile_Click");
		Gui.ChooseFile(Path.Combine(Gui.DataDir, "analysis", "target.dat"));
		Gui.Click("LoadReferenceFile_Click");
		Gui.Run(f =>
		{
			CRMOD_K_Formula_Opti* run = Gui.Data.MyRun;
			int points = 0;
			for (int i = 0; i < run->MeainfoF + run->MeainfoA; i++)
				points += run->MeainfoN[i];
			for (int p = 0; p < points; p++)
			{
				run->MeaData[9 * p + 3] = run->SimData[9 * p];
				run->MeaData[9 * p + 4] = run->SimData[9 * p + 1];
			}
			Gui.Data.Evaluate();
		});
	}

	/// <summary>Types the value into a row's Value box as a user does: enter, type, leave.</summary>
	static void Type(int row, double value)
	{
		Gui.Run(f =>
		{
			TextBox box = Gui.Field<TextBox[]>("mytextBox1")[row];
			Handler(f, "localtextBox_Enter", box);
			box.Text = value.ToString();
			Handler(f, "localtextBox_Leave", box);
		});
	}

	static void Handler(Form1 f, string name, object sender)
	{
		typeof(Form1).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { sender, EventArgs.Empty });
	}

	/// <summary>Runs an Analysis entry and returns the lines its dialog lists.</summary>
	static string[] Analyse(string handler)
	{
		string[] lines = null;
		Gui.OnDialog(d =>
		{
			lines = d.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
			d.Close();
		});
		Gui.Click(handler);
		return lines;
	}

	static void UseBestValues(bool use)
	{
		if ((Gui.Field<int>("bestValues") != 0) != use)
			Gui.Click("BestValues_Click");
	}

	static double Value(string field, int row)
	{
		return double.Parse(Gui.Field<TextBox[]>(field)[row].Text);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DesignSensitivityFindsTheRowsValueBackAndTakesItOnlyWithBestValues(bool best)
	{
		const int row = 2;
		LoadAgainstOwnResults(Path.Combine(Gui.DataDir, "discrete201.par"));
		double loaded = Gui.Data.MyRun->NewDesign[row];
		// Half to double of 0.8 times the value in 50 steps: step 25 is the loaded value.
		Type(row, 0.8 * loaded);
		double moved = Gui.Data.MyRun->NewDesign[row];
		double movedTarget = Gui.Data.MyRun->TargetValue;
		Assert.True(movedTarget > 1e-6);
		UseBestValues(best);
		Gui.Run(f => typeof(Form1).GetMethod("Reset_Click", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(object), typeof(EventArgs) }, null).Invoke(f, new object[] { null, EventArgs.Empty }));

		string[] steps = Analyse("Sensitivity_Click");

		// The old value, then the 51 steps.
		Assert.Equal(52, steps.Length);
		Assert.EndsWith("old value", steps[0]);
		Assert.Equal(new[] { 26 }, Enumerable.Range(0, 52).Where(i => steps[i].EndsWith("<- best")));
		Gui.Run(f =>
		{
			double now = Gui.Data.MyRun->NewDesign[row];
			double target = Gui.Data.MyRun->TargetValue;
			double shown = best ? loaded : moved;
			Assert.Equal(shown, now, Math.Abs(shown) * 1e-9);
			Assert.Equal(shown, Value("mytextBox1", row), Math.Abs(shown) * 1e-5);
			if (best)
			{
				Assert.Equal(shown, Value("mytextBox2", row), Math.Abs(shown) * 1e-5);
				Assert.True(target < 1e-12);
			}
			else
				Assert.Equal(movedTarget, target);
			Assert.Equal("TargetValue = " + target.ToString("f6"), Gui.Field<Label>("label1").Text);
			Assert.Equal(50, Gui.Field<ProgressBar>("progressBar1").Value);
		});
		if (best)
		{
			// Run again at the found value, which is no step: no step does better, the row keeps it.
			double found = Gui.Data.MyRun->NewDesign[row];
			steps = Analyse("Sensitivity_Click");
			Assert.EndsWith("<- best", steps[0]);
			Assert.Equal(found, Gui.Data.MyRun->NewDesign[row]);
		}
	}

	[Fact]
	public void SelectedSensitivityMovesOnlyTheCheckedRows()
	{
		const int scanned = 2;
		const int moved = 0;
		LoadAgainstOwnResults(Path.Combine(Gui.DataDir, "discrete201.par"));
		CheckBox[] boxes = Gui.Field<CheckBox[]>("mycheckBox");
		Gui.Run(f =>
		{
			for (int k = 0; k < 44; k++)
				boxes[k].Checked = k == scanned;
		});
		double loaded = Gui.Data.MyRun->NewDesign[scanned];
		Type(scanned, 0.8 * loaded);
		Type(moved, 0.8 * Gui.Data.MyRun->NewDesign[moved]);
		double[] before = new double[44];
		for (int k = 0; k < 44; k++)
			before[k] = Gui.Data.MyRun->NewDesign[k];
		UseBestValues(true);

		string[] rows = Analyse("SensitivityAllSelected_Click");

		Assert.Single(rows);
		Assert.StartsWith(Gui.Field<Label[]>("myLabel")[scanned].Text + ":", rows[0]);
		for (int k = 0; k < 44; k++)
			if (k != scanned)
				Assert.Equal(before[k], Gui.Data.MyRun->NewDesign[k]);
		Assert.Equal(loaded, Gui.Data.MyRun->NewDesign[scanned], loaded * 1e-9);
	}

	[Fact]
	public void CorneringStiffnessOfTheModelIsItsFySlopeBetweenMinusAndPlusATenthDegree()
	{
		LoadAgainstOwnResults(Path.Combine(Gui.DataDir, "continuous201.par"));

		string[] lines = Analyse("CorneringStiffnessClick");

		// Only the file compared in Fy; its points 2 and 3 are at -0.1 and +0.1 deg.
		double* fy = Gui.Data.MyRun->SimData + 9 * Gui.Data.MyRun->MeainfoN[0];
		string slope = ((fy[9 * 3 + 1] - fy[9 * 2 + 1]) / 0.2).ToString("f2");
		Assert.Equal(new[] { "Fz = 4000,0 N, camber = 0,00 deg:    model " + slope + " N/deg,    measurement " + slope + " N/deg" }, lines);
	}
}
