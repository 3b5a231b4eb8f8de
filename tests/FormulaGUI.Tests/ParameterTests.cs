using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FormulaGUI;
using Xunit;

public unsafe class ParameterTests
{

	static void LoadParameter(string file)
	{
		Gui.ChooseFile(file);
		Gui.Click("LoadParameterFile_Click");
	}

	/// <summary>Types the text into a row's Value box and leaves it, on the UI thread.</summary>
	static void Type(Form1 f, int row, string text)
	{
		TextBox box = Gui.Field<TextBox[]>("mytextBox1")[row];
		typeof(Form1).GetMethod("localtextBox_Enter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { box, EventArgs.Empty });
		box.Text = text;
		typeof(Form1).GetMethod("localtextBox_Leave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { box, EventArgs.Empty });
	}

	/// <summary>Name, Value, Value*Range and DesVar of every shown row.</summary>
	static string[] Rows()
	{
		string[] rows = null;
		Gui.Run(f =>
		{
			Label[] names = Gui.Field<Label[]>("myLabel");
			TextBox[] values = Gui.Field<TextBox[]>("mytextBox1");
			TextBox[] ranged = Gui.Field<TextBox[]>("mytextBox2");
			CheckBox[] desvar = Gui.Field<CheckBox[]>("mycheckBox");
			rows = Enumerable.Range(0, 44).Where(i => names[i].Visible)
				.Select(i => names[i].Text + "|" + values[i].Text + "|" + ranged[i].Text + "|" + desvar[i].Checked).ToArray();
		});
		return rows;
	}

	[Fact]
	public void AParameterFileLoadedChangedSavedAndLoadedAgainShowsTheSameRows()
	{
		LoadParameter(Path.Combine(Gui.DataDir, "discrete201.par"));
		string[] first = Rows();
		Assert.Equal(30, first.Length);
		Assert.Equal("Data set version = 201", Gui.Field<Label>("label9").Text);
		Assert.Equal("Test tyre", Gui.Field<Label>("label8").Text);
		// Value as read, Value*Range as the formula takes it: absolute friction, whole cells, even exponent.
		Assert.Equal("KX|0,015000|0,015000|True", first[0]);
		Assert.Equal("MuXpos|-1,000000|1,000000|False", first[10]);
		Assert.Equal("LengthCells|19,200000|20,000000|False", first[27]);
		Assert.Equal("ShapeExp|5,000000|4,000000|False", first[29]);

		// A slider and a typed value change Value*Range and evaluate with it; the typed 15.5 cells
		// run as 16.
		Gui.Run(f =>
		{
			Gui.Field<TrackBar[]>("mytrackBar")[2].Value = 60;
			Type(f, 27, "15.5");
		});
		string[] changed = Rows();
		Assert.Equal("KY|0,012000|0,016800|True", changed[2]);
		Assert.Equal("LengthCells|15,5|15,500000|False", changed[27]);
		Assert.Equal(0.0168, Gui.Data.MyRun->AccParameter[2], 12);
		Assert.Equal(16.0, Gui.Data.MyRun->AccParameter[27]);

		string saved = Path.Combine(Path.GetTempPath(), "ParameterTests" + Guid.NewGuid().ToString("N") + ".par");
		Gui.ChooseFile(saved);
		Gui.Click("SaveParameterFile_Click");
		LoadParameter(saved);
		File.Delete(saved);
		string[] second = Rows();
		// What showed as Value*Range is now the value read, and the formula runs with it.
		for (int i = 0; i < 30; i++)
		{
			string[] before = changed[i].Split('|');
			string ranged = i == 27 ? "16,000000" : before[2];
			Assert.Equal(before[0] + "|" + before[2] + "|" + ranged + "|" + before[3], second[i]);
		}
		Assert.Equal(0.0168, Gui.Data.MyRun->AccParameter[2], 12);
		// The rows not shown (stress-limit, pressure and output mode), the data path and the
		// coefficient line come back as loaded.
		Assert.Equal(new[] { 1.0, 1.0, 0.0 }, new[] { Gui.Data.baseinput[30], Gui.Data.baseinput[31], Gui.Data.baseinput[32] });
		Assert.Equal(Gui.DataDir, Gui.Data.ConvertCharToString(Gui.Data.MyRun->DataPath));
		Assert.Equal(0.5, Module1.GetDiscreteCoefficient(Gui.Data.MyRun->DiscreteFormula, 1, 3));

		// A cancelled dialog leaves the rows and their fit flags.
		Gui.ChooseFile(null);
		Gui.Click("LoadParameterFile_Click");
		Assert.Equal(second, Rows());
		Assert.Equal(2, Gui.Data.MyRun->fit[0]);

		// Where the culture writes a decimal point, a typed point is one too.
		Gui.Run(f =>
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
			try { Type(f, 28, "9.5"); }
			finally { Thread.CurrentThread.CurrentCulture = culture; }
		});
		Assert.Equal(9.5, Gui.Data.MyRun->NewDesign[28]);

		// A version with fewer rows hides the rows the one before showed.
		string file = Path.Combine(Path.GetTempPath(), "ParameterTests" + Guid.NewGuid().ToString("N") + ".par");
		foreach (string version in new[] { "204", "202" })
		{
			File.WriteAllText(file, File.ReadAllText(Path.Combine(Gui.DataDir, "continuous201.par")).Replace("version 201", "version " + version) + "Extra1 0 0\nExtra2 0 0\n");
			LoadParameter(file);
			Assert.Equal(version == "204" ? 44 : 32, Rows().Length);
		}
		File.Delete(file);
		Assert.Empty(Gui.Errors);
	}

	[Fact]
	public void TheContinuousFormulaEvaluatesEveryPointAndComparesTheMainFilesInTheirDirections()
	{
		Gui.Run(f =>
		{
			Assert.True(Gui.Data.LoadParameterFile(Path.Combine(Gui.DataDir, "continuous201.par")));
			CRMOD_K_Formula_Opti* run = Gui.Data.MyRun;
			Assert.True(run->DiscreteFormula == null);
			Assert.Equal(26, run->Nmodelparameter);

			// No points: the formula still takes NewDesign, and the target value is 0.
			run->ArraysAllocated = 0;
			run->NewDesign[0] = 40.0;
			Gui.Data.Evaluate();
			Assert.Equal(40.0, run->AccParameter[0]);
			Assert.Equal(0.0, run->TargetValue);

			// A main file compared in x (2 points), one in y (1 point), an additional one (1 point).
			double[] points =
			{
				0.05, 0, 0, 900, 0, 0, 3000, 16666,
				-0.1, 0, 0, -3000, 0, 0, 3000, 16666,
				0, 3, 0, 0, 2000, 0, 5000, 16666,
				0.02, 2, 1, 500, 500, 0, 4000, 16666,
			};
			run->MeainfoF = 2;
			run->MeainfoA = 1;
			run->MeainfoN = (int*)Module1.calloc(3, 4);
			run->MeainfoD = (int*)Module1.calloc(3, 4);
			run->MeaData = (double*)Module1.calloc(4 * 9, 8);
			run->SimData = (double*)Module1.calloc(4 * 9, 8);
			run->MeainfoN[0] = 2; run->MeainfoN[1] = 1; run->MeainfoN[2] = 1;
			run->MeainfoD[0] = 1; run->MeainfoD[1] = 2; run->MeainfoD[2] = 3;
			for (int p = 0; p < 4; p++)
				for (int k = 0; k < 8; k++)
					run->MeaData[p * 9 + k] = points[p * 8 + k];
			run->ArraysAllocated = 1;
			Gui.Data.Evaluate();

			double* mea = run->MeaData;
			double* sim = run->SimData;
			// Inputs X: slip, slip angle, camber, Fz, VT from MeaData 0, 1, 2, 6, 7.
			double* X = stackalloc double[5];
			double* Y = stackalloc double[8];
			X[0] = 0.02; X[1] = 2; X[2] = 1; X[3] = 4000; X[4] = 16666;
			Module1.CalculateContinuousFormula(run->ContinuousFormula, X, Y);
			Assert.Equal(new[] { Y[0], Y[1], Y[2] }, new[] { sim[27], sim[28], sim[29] });
			Assert.True(sim[0] > 0 && sim[9] < 0 && sim[19] > 0);

			double[] contribution =
			{
				Math.Pow((sim[0] - 900) / 3000, 2),
				Math.Pow((sim[9] + 3000) / 3000, 2),
				Math.Pow((sim[19] - 2000) / 5000, 2),
				0.0,
			};
			double sum = 0;
			for (int p = 0; p < 4; p++)
			{
				Assert.Equal(contribution[p], sim[p * 9 + 8], 12);
				sum += contribution[p];
				Assert.Equal(sum, mea[p * 9 + 8], 12);
			}
			Assert.Equal(sum / 3, run->TargetValue, 12);
		});
	}

	[Theory]
	[InlineData("no such file", null)]
	[InlineData("version 201\nformula discrete\nKX 0,015 2\n", null)]
	[InlineData("version 205\nformula continuous\n", "205")]
	[InlineData("version 201\nformula brush\n", "brush")]
	[InlineData("version 201\nformula continuous\nCX 37 2\n", "26")]
	[InlineData("version 201\nformula continuous\ndatapath nothere\n", "nothere")]
	public void AFileThatCannotBeReadIsReportedAndLoadsNothing(string text, string reason)
	{
		string file = Path.Combine(Path.GetTempPath(), "ParameterTests" + Guid.NewGuid().ToString("N") + ".par");
		if (text != "no such file")
			File.WriteAllText(file, text);
		Gui.Run(f => Assert.True(Gui.Data.LoadParameterFile(Path.Combine(Gui.DataDir, "continuous201.par"))));
		CRMOD_K_Formula_Opti* run = Gui.Data.MyRun;
		CContinusFormula* formula = run->ContinuousFormula;
		string message = null;
		Gui.OnDialog(box =>
		{
			message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
			box.Close();
		});
		Gui.Run(f => Assert.False(Gui.Data.LoadParameterFile(file)));
		File.Delete(file);
		Assert.Contains(Path.GetFileName(file), message);
		if (reason != null)
			Assert.Contains(reason, message);
		Assert.True(formula == run->ContinuousFormula);
		Assert.Equal(26, run->Nmodelparameter);
		Assert.Equal("CX", CFormulaGUIData.strarray[0]);
		Assert.Equal(Path.Combine(Gui.DataDir, "continuous201.par"), Gui.Data.File1);
	}
}
