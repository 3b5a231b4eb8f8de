using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Xunit;

public unsafe class MeasurementTests
{
	static readonly string Data = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "data", "measurements"));

	/// <summary>Types the path into Mono's file dialog and presses its Open button.</summary>
	static void Choose(Form dialog, string path)
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object owner = dialog.GetType().GetField("owner", flags).GetValue(dialog);
		((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(owner)).Text = path;
		((Button)dialog.AcceptButton).PerformClick();
	}

	static void SetDataPath(string path)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(path + "\0");
		Marshal.Copy(bytes, 0, (IntPtr)Gui.Data.MyRun->DataPath, bytes.Length);
	}

	static void LoadMeasurements(string targetFile)
	{
		Gui.OnDialog(d => Choose(d, targetFile));
		Gui.Click("LoadReferenceFile_Click");
	}

	static double[] Point(double* record)
	{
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
		double* before = Gui.Data.MyRun->MeaData;
		string message = null;
		Gui.OnDialog(d => Choose(d, Path.Combine(Data, "missing.dat")));
		Gui.OnDialog(box =>
		{
			message = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
			box.Close();
		});
		Gui.Click("LoadReferenceFile_Click");
		Assert.Contains("nothere.dat", message);
		Assert.True(before == Gui.Data.MyRun->MeaData);
		Assert.Equal(3, Gui.Data.MyRun->MeainfoF);
		Assert.Equal(Path.Combine(Data, "target.dat"), Gui.Data.File3);
	}
}
