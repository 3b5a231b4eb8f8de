using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

partial class CFormulaGUIData
{
	// The measurement files of the loaded target file, in the order of MeainfoN (main files
	// first); EvaluateAll writes a result file beside each.
	public string[] MeaFiles;

	unsafe public void LoadData(int kind)
	{
		var openFileTarget = new System.Windows.Forms.OpenFileDialog();
		openFileTarget.Filter = "target file (*.dat)|*.dat|All files (*.*)|*.*";
		openFileTarget.FileName = "";
		openFileTarget.InitialDirectory = ConvertCharToString(MyRun->DataPath);

		if (openFileTarget.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			LoadTargetData(openFileTarget.FileName);
		}
	}

	// Reads the target file and all its measurement files first; only then are the old arrays
	// freed and the new ones filled, so a file that cannot be read leaves the loaded data as
	// they were.
	unsafe public bool LoadTargetData(string targetFile)
	{
		char[] blanks = { ' ', '\t' };
		double vt = 0.0;
		var files = new List<string>();
		var dirs = new List<int>();
		var added = new List<string>();
		List<double[]>[] points;
		try
		{
			foreach (string line in File.ReadAllLines(targetFile))
			{
				string[] word = line.Trim().Split(blanks, 2, StringSplitOptions.RemoveEmptyEntries);
				if (word.Length < 2)
					continue;
				switch (word[0])
				{
					case "VT": vt = double.Parse(word[1], CultureInfo.InvariantCulture); break;
					case "x": files.Add(word[1].Trim()); dirs.Add(1); break;
					case "y": files.Add(word[1].Trim()); dirs.Add(2); break;
					case "xy": files.Add(word[1].Trim()); dirs.Add(3); break;
					case "a": added.Add(word[1].Trim()); break;
				}
			}
			files.AddRange(added);
			points = new List<double[]>[files.Count];
			for (int j = 0; j < files.Count; j++)
			{
				files[j] = Path.Combine(ConvertCharToString(MyRun->DataPath), files[j]);
				points[j] = new List<double[]>();
				int dir = 0;
				foreach (string line in File.ReadAllLines(files[j]))
				{
					string[] column = line.Split(blanks, StringSplitOptions.RemoveEmptyEntries);
					double value;
					if (column.Length == 0 || !double.TryParse(column[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
						continue;
					// slip, slip angle, camber, Fz, Fx, Fy, Mz
					double[] point = new double[7];
					for (int c = 0; c < 7; c++)
						point[c] = double.Parse(column[c], NumberStyles.Float, CultureInfo.InvariantCulture);
					points[j].Add(point);
					// An additional file is drawn in Fx when its slip varies, in Fy when its slip
					// angle does.
					dir |= (point[0] != 0.0 ? 1 : 0) | (point[1] != 0.0 ? 2 : 0);
				}
				if (j >= dirs.Count)
					dirs.Add(dir);
			}
		}
		catch (Exception e)
		{
			System.Windows.Forms.MessageBox.Show(e.Message, "Error");
			return false;
		}

		int total = 0;
		foreach (List<double[]> file in points)
			total += file.Count;
		Module1.FreeOptimizerArrays(MyRun);
		MyRun->MeaData = (double*)Module1.calloc((uint)total * 9, 8u);
		MyRun->SimData = (double*)Module1.calloc((uint)total * 9, 8u);
		MyRun->MeainfoN = (int*)Module1.malloc((uint)files.Count * 4);
		MyRun->MeainfoD = (int*)Module1.malloc((uint)files.Count * 4);
		MyRun->ArraysAllocated = 1;
		double* mea = MyRun->MeaData;
		for (int j = 0; j < files.Count; j++)
		{
			MyRun->MeainfoN[j] = points[j].Count;
			MyRun->MeainfoD[j] = dirs[j];
			foreach (double[] point in points[j])
			{
				mea[0] = point[0];
				mea[1] = point[1];
				mea[2] = point[2];
				mea[3] = point[4];
				mea[4] = point[5];
				mea[5] = point[6];
				mea[6] = point[3];
				mea[7] = vt;
				mea += 9;
			}
		}
		MyRun->MeainfoF = files.Count - added.Count;
		MyRun->MeainfoA = added.Count;
		MeaFiles = files.ToArray();
		File3 = targetFile;
		ValuesLoaded = 1;
		return true;
	}

	// Evaluates every point and writes <measurement file>.res beside each measurement file. The
	// simulated forces come first, so a result file is itself a measurement file of the model.
	unsafe public void EvaluateAll()
	{
		Evaluate();
		double* mea = MyRun->MeaData;
		double* sim = MyRun->SimData;
		for (int j = 0; j < MyRun->MeainfoF + MyRun->MeainfoA; j++)
		{
			using (var result = new StreamWriter(MeaFiles[j] + ".res"))
			{
				result.WriteLine("# slip[-] slipangle[deg] camber[deg] Fz[N] Fx_sim[N] Fy_sim[N] Mz_sim[Nm] Fx_mea[N] Fy_mea[N] Mz_mea[Nm] Fx_stick[N] Fx_slide[N] Fy_stick[N] Fy_slide[N]");
				for (int i = 0; i < MyRun->MeainfoN[j]; i++, mea += 9, sim += 9)
				{
					double[] row = { mea[0], mea[1], mea[2], mea[6], sim[0], sim[1], sim[2], mea[3], mea[4], mea[5], sim[3], sim[4], sim[5], sim[6] };
					result.WriteLine(string.Join(" ", Array.ConvertAll(row, v => v.ToString("R", CultureInfo.InvariantCulture))));
				}
			}
		}
	}
}
