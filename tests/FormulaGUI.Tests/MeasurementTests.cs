/*
 * Tests how target files load measurement files into the run's arrays, what happens when a target
 * file names a missing file, and how result files are written. Each test sets its state through
 * Gui: it writes the data path straight into the native buffer, answers the next file dialog with
 * a path, and calls handlers by name. The point records are 9 doubles each, laid end to end across
 * the files in load order.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Xunit;

public unsafe class MeasurementTests
{
	static readonly string Data = Path.Combine(Gui.DataDir, "measurements");

	static void SetDataPath(string path)
	{
		// The closing zero byte is copied too, so native code reads DataPath as a terminated
		// string.
		byte[] bytes = Encoding.UTF8.GetBytes(path + "\0");
		Marshal.Copy(bytes, 0, (IntPtr)Gui.Data.MyRun->DataPath, bytes.Length);
	}

	static void LoadMeasurements(string targetFile)
	{
		Gui.ChooseFile(targetFile);
		Gui.Click("LoadReferenceFile_Click");
	}

	static double[] Point(double* record)
	{
		// Only the first 8 of a record's 9 values are compared.
		double[] values = new double[8];
		Marshal.Copy((IntPtr)record, values, 0, 8);
		return values;
	}

	[Fact]
	public void LoadMeasurementsPutsMainFilesFirstAndEachPointInItsSlots()
	{
		SetDataPath(Data);
		LoadMeasurements(Path.Combine(Data, "target.dat"));
		CRMOD_K_Formula_Opti* run = Gui.Data.MyRun;
		Assert.Equal(3, run->MeainfoF);
		Assert.Equal(1, run->MeainfoA);
		Assert.Equal(new[] { 3, 2, 2, 2 }, new[] { run->MeainfoN[0], run->MeainfoN[1], run->MeainfoN[2], run->MeainfoN[3] });
		// x, y, xy; the additional file varies only the slip angle, so it is drawn in Fy.
		Assert.Equal(new[] { 1, 2, 3, 2 }, new[] { run->MeainfoD[0], run->MeainfoD[1], run->MeainfoD[2], run->MeainfoD[3] });
		// fx.dat's header line is skipped: its third point is record 2; the additional file's last
		// point is the last record.
		Assert.Equal(new[] { 0.1, 0, 0.5, 2500, -10, -1, 3000, 12000 }, Point(run->MeaData + 2 * 9));
		// Record 8 is the last one, since there are 3 + 2 + 2 + 2 = 9 records, numbered from 0.
		Assert.Equal(new[] { 0, 2, 0, 0, 1500, -20, 2000, 12000.0 }, Point(run->MeaData + 8 * 9));
		Assert.Equal(1, run->ArraysAllocated);
		Assert.Equal(Path.Combine(Data, "target.dat"), Gui.Data.File3);
		Assert.Equal(1, Gui.Data.ValuesLoaded);
	}

	[Fact]
	public void ATargetFileNamingAMissingFileIsReportedAndKeepsTheEarlierData()
	{
		SetDataPath(Data);
		LoadMeasurements(Path.Combine(Data, "target.dat"));
		// The pointer is kept to show that the failed load neither freed nor replaced the earlier
		// arrays.
		double* before = Gui.Data.MyRun->MeaData;
		string message = null;
		Gui.ChooseFile(Path.Combine(Data, "missing.dat"));
		Gui.OnDialog(box =>
		{
			// The text is read through reflection while the box is open, and closing the box lets
			// the handler's modal call return.
			message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
			box.Close();
		});
		Gui.Click("LoadReferenceFile_Click");
		Assert.Contains("nothere.dat", message);
		Assert.True(before == Gui.Data.MyRun->MeaData);
		Assert.Equal(3, Gui.Data.MyRun->MeainfoF);
		Assert.Equal(Path.Combine(Data, "target.dat"), Gui.Data.File3);
	}

	[Fact]
	public void SaveResultsWritesTheEvaluationAndTheModelFitsItsOwnResultsExactly()
	{
		string examples = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "examples"));
		// A fresh folder for each run keeps the copied example files and the .res files apart from
		// those of other runs.
		string dir = Path.Combine(Path.GetTempPath(), "MeasurementTests" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		foreach (string name in new[] { "tyre201.par", "Target.dat", "Fx_Fz3000.dat", "Fx_Fz5000.dat", "Fy_Fz3000.dat", "Fy_Fz5000.dat" })
			File.Copy(Path.Combine(examples, name), Path.Combine(dir, name));
		Gui.ChooseFile(Path.Combine(dir, "tyre201.par"));
		Gui.Click("LoadParameterFile_Click");
		LoadMeasurements(Path.Combine(dir, "Target.dat"));
		Gui.Click("SaveResultFiles_Click");

		// Fy_Fz5000.dat is the fourth file: its points follow the 75 of the first three.
		CRMOD_K_Formula_Opti* run = Gui.Data.MyRun;
		string[] lines = File.ReadAllLines(Path.Combine(dir, "Fy_Fz5000.dat.res"));
		// The file has one header line and then one line for each of its 25 points.
		Assert.Equal(26, lines.Length);
		for (int i = 0; i < 25; i++)
		{
			double* mea = run->MeaData + (75 + i) * 9;
			double* sim = run->SimData + (75 + i) * 9;
			// Each line holds the inputs and load of the measurement, then the simulated inputs,
			// then the measured and the simulated outputs.
			double[] expected = { mea[0], mea[1], mea[2], mea[6], sim[0], sim[1], sim[2], mea[3], mea[4], mea[5], sim[3], sim[4], sim[5], sim[6] };
			Assert.Equal(expected, Array.ConvertAll(lines[i + 1].Split(' '), v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)));
		}

		// The target file is rewritten to name the .res files, and loading them as measurements
		// with unchanged parameters must give exactly 0.
		File.WriteAllText(Path.Combine(dir, "Results.dat"), File.ReadAllText(Path.Combine(dir, "Target.dat")).Replace(".dat", ".dat.res"));
		LoadMeasurements(Path.Combine(dir, "Results.dat"));
		Assert.Equal(0.0, run->TargetValue);
		// The expected text uses a comma as the decimal separator, so this assertion holds only
		// under a culture that formats numbers that way.
		Assert.Equal("TargetValue = 0,000000", Gui.Field<Label>("label1").Text);
		// Setting the first slider to 60 moves that row off its loaded value, so the fit is no
		// longer exact.
		Gui.Run(f => Gui.Field<TrackBar[]>("mytrackBar")[0].Value = 60);
		Assert.True(run->TargetValue > 1e-6);
		Assert.Empty(Gui.Errors);
		Directory.Delete(dir, true);
	}
}
