using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FormulaGUI;
using Xunit;

/// <summary>
/// Optimisation runs with test stand-ins for scilab-cli and matlab (tests/data/opti, with the
/// method and the target file) that run the method file with sh.
/// </summary>
public unsafe class OptimisationTests
{
	static readonly string Tools = Path.Combine(Gui.DataDir, "opti");

	/// <summary>
	/// Loads the parameter file (rows 0 and 2 fitted, in discrete201.par also 7) and
	/// opti/target.dat, makes an optimisation folder holding the method file, selects it and
	/// returns the folder.
	/// </summary>
	static string Prepare(string parameterFile, string methodName, string method)
	{
		Gui.ChooseFile(Path.Combine(Gui.DataDir, parameterFile));
		Gui.Click("LoadParameterFile_Click");
		Gui.ChooseFile(Path.Combine(Tools, "target.dat"));
		Gui.Click("LoadReferenceFile_Click");
		string folder = Path.Combine(Path.GetTempPath(), "OptimisationTests" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		File.Copy(method, Path.Combine(folder, methodName));
		Gui.Data.Optipath = folder;
		Gui.ChooseFile(Path.Combine(folder, methodName));
		Gui.Click("LoadOptiMethod_Click");
		return folder;
	}

	/// <summary>Runs the worker as the Run entry's thread does, with the test tools on PATH or without.</summary>
	static void RunWorker(string worker, bool tools)
	{
		string path = Environment.GetEnvironmentVariable("PATH");
		Environment.SetEnvironmentVariable("PATH", tools ? Tools + ":" + path : path);
		try
		{
			typeof(Form1).GetMethod(worker, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Gui.Form, null);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PATH", path);
		}
	}

	static double[] Design()
	{
		double[] values = new double[33];
		for (int i = 0; i < 33; i++)
			values[i] = Gui.Data.MyRun->NewDesign[i];
		return values;
	}

	[Theory]
	[InlineData("Do_Opti_Scilab", "opti.sce", "discrete201.par")]
	[InlineData("Do_Opti_Matlab", "opti.m", "continuous201.par")]
	public void ARunTakesBackTheFittedRowsTheMethodChangedAndLeavesTheOthers(string worker, string methodName, string parameterFile)
	{
		string folder = Prepare(parameterFile, methodName, Path.Combine(Tools, "method.sh"));
		double[] before = Design();
		double target = Gui.Data.MyRun->TargetValue;

		RunWorker(worker, true);

		// DesignStart.dat names the measurements as seen from the optimisation folder.
		CFormulaGUIData.ParameterSet start = CFormulaGUIData.ReadParameterFile(Path.Combine(folder, "DesignStart.dat"));
		Assert.Equal(Gui.DataDir, start.DataPath);
		Assert.Contains("target opti/target.dat", File.ReadAllLines(Path.Combine(folder, "DesignStart.dat")));
		Directory.Delete(folder, true);
		// The method changed the second fitted row (2) and the first unfitted row (1): only the
		// fitted one is taken, and the model is evaluated with it.
		double[] after = Design();
		before[2] *= 1.5;
		Assert.Equal(before, after);
		Gui.Run(f =>
		{
			Assert.Equal(before[2].ToString("f6"), Gui.Field<TextBox[]>("mytextBox1")[2].Text);
			Assert.Equal(before[2], Gui.Data.MyRun->AccParameter[2]);
			Assert.NotEqual(target, Gui.Data.MyRun->TargetValue);
			Assert.Equal("TargetValue = " + Gui.Data.MyRun->TargetValue.ToString("f6"), Gui.Field<Label>("label1").Text);
		});
		Assert.Empty(Gui.Errors);
	}

	[Theory]
	[InlineData("Do_Opti_Scilab", true)]
	[InlineData("Do_Opti_Matlab", false)]
	public void AMethodThatLeavesNoResultOrAToolThatDoesNotStartIsReported(string worker, bool tools)
	{
		string empty = Path.GetTempFileName();
		string folder = Prepare("discrete201.par", worker == "Do_Opti_Scilab" ? "opti.sce" : "opti.m", empty);
		File.Delete(empty);
		double[] before = Design();
		// A result left by an earlier run is not taken.
		File.WriteAllText(Path.Combine(folder, "DesignTarget.dat"), File.ReadAllText(Path.Combine(Gui.DataDir, "discrete201.par")).Replace("KY 0.012 2", "KY 0.5 2"));
		string message = null;
		Gui.OnDialog(box =>
		{
			message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
			box.Close();
		});

		RunWorker(worker, tools);

		Directory.Delete(folder, true);
		Assert.Contains("left no readable DesignTarget.dat", message);
		Assert.Equal(before, Design());
		Assert.Empty(Gui.Errors);
	}
}
