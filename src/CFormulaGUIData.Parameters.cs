using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

partial class CFormulaGUIData
{
	/// <summary>A parameter file as read (README "Parameter file").</summary>
	public class ParameterSet
	{
		public string Title = " ";
		public int Version = 201;
		public bool Continuous;
		// Absolute; the folder the file's datapath line names.
		public string DataPath;
		// The number of parameters the formula reads for this version.
		public int Count;
		public List<string> Names = new List<string>();
		public List<double> Values = new List<double>();
		public List<int> Fit = new List<int>();
		// j, i, value of each coefficient line.
		public List<double[]> Coefficients = new List<double[]>();
	}

	/// <summary>Reads a parameter file; throws when it cannot be read or does not fit its formula.</summary>
	static public ParameterSet ReadParameterFile(string file)
	{
		CultureInfo invariant = CultureInfo.InvariantCulture;
		ParameterSet set = new ParameterSet();
		string datapath = ".";
		foreach (string raw in File.ReadAllLines(file))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			string[] word = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(word[0].Length).Trim();
			switch (word[0])
			{
			case "title":
				set.Title = rest;
				break;
			case "version":
				set.Version = int.Parse(rest, invariant);
				break;
			case "formula":
				if (rest != "discrete" && rest != "continuous")
					throw new InvalidDataException("unknown formula " + rest);
				set.Continuous = rest == "continuous";
				break;
			case "datapath":
				datapath = rest;
				break;
			case "target":
				break;
			case "coefficient":
				set.Coefficients.Add(new double[] { int.Parse(word[1], invariant), int.Parse(word[2], invariant), double.Parse(word[3], NumberStyles.Float, invariant) });
				break;
			default:
				set.Names.Add(word[0]);
				// No thousands separators: a decimal comma is an error, not a factor of 1000.
				set.Values.Add(double.Parse(word[1], NumberStyles.Float, invariant));
				set.Fit.Add(int.Parse(word[2], invariant));
				break;
			}
		}
		set.DataPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), datapath));
		if (!Directory.Exists(set.DataPath))
			throw new DirectoryNotFoundException("data path " + set.DataPath + " does not exist");
		if (set.Version < 201 || set.Version > 204)
			throw new InvalidDataException("version " + set.Version + " is not 201 to 204");
		// Discrete: 33 entries for 201, two more for 202, nine more from 203, two more for 204.
		// Continuous: 26 for 201, 28 above.
		if (set.Continuous)
			set.Count = set.Version > 201 ? 28 : 26;
		else
			set.Count = new int[] { 33, 35, 42, 44 }[set.Version - 201];
		if (set.Values.Count < set.Count)
			throw new InvalidDataException(set.Values.Count + " parameters, version " + set.Version + " needs " + set.Count);
		return set;
	}

	/// <summary>
	/// The values a parameter file gives the rows the run fits, in row order: the design values
	/// the second Set…Parameters overload takes.
	/// </summary>
	unsafe public double[] ReadDesigns(string file)
	{
		ParameterSet set = ReadParameterFile(file);
		List<double> designs = new List<double>();
		for (int i = 0; i < MyRun->Nmodelparameter; i++)
			if (MyRun->fit[i] != 0)
				designs.Add(set.Values[i]);
		return designs.ToArray();
	}

	unsafe public void LoadParameter()
	{
		var openFileParameter = new System.Windows.Forms.OpenFileDialog();
		openFileParameter.Filter = "parameter file (*.par)|*.par|All files (*.*)|*.*";
		openFileParameter.FileName = "";
		openFileParameter.InitialDirectory = ConvertCharToString(MyRun->DataPath);

		if (openFileParameter.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			LoadParameterFile(openFileParameter.FileName);
	}

	/// <summary>
	/// Loads a parameter file into the run and builds the formula it names; a file that cannot be
	/// read is reported and loads nothing.
	/// </summary>
	unsafe public bool LoadParameterFile(string file)
	{
		ParameterSet set;
		try
		{
			set = ReadParameterFile(file);
		}
		catch (Exception e)
		{
			System.Windows.Forms.MessageBox.Show("Cannot read " + file + "\n" + e.Message, "Hint");
			return false;
		}
		CRMOD_K_Formula_Opti* run = MyRun;
		if (run->DiscreteFormula != null)
			Module1.CloseDiscreteFormula(run->DiscreteFormula);
		Module1.DeleteFormulas(run);
		run->DiscreteFormula = null;
		run->ContinuousFormula = null;

		version = run->version = set.Version;
		Nmodelparameter = run->Nmodelparameter = set.Count;
		uint converted;
		fixed (char* text = set.DataPath)
		{
			Module1.wcstombs_s(&converted, run->DataPath, 1024U, text, 1023U);
		}
		// Rows beyond the file's parameters show empty names and zeros.
		for (int i = 0; i < 150; i++)
		{
			bool inFile = i < set.Values.Count;
			strarray[i] = inFile ? set.Names[i] : "";
			baseinput[i] = newinput[i] = run->NewDesign[i] = inFile ? set.Values[i] : 0.0;
			run->fit[i] = inFile ? set.Fit[i] : 0;
		}
		if (set.Continuous)
		{
			CContinusFormula* continuous = Module1.ConstructContinuousFormula((CContinusFormula*)Module1.@new((uint)sizeof(CContinusFormula)));
			*(int*)((IntPtr)continuous + 8) = set.Version;
			Module1.SetContinuousParameters(continuous, run->NewDesign, set.Count);
			run->ContinuousFormula = continuous;
		}
		else
		{
			CDiscreteFormula* discrete = Module1.ConstructDiscreteFormula((CDiscreteFormula*)Module1.@new((uint)sizeof(CDiscreteFormula)));
			*(int*)((IntPtr)discrete + 88) = set.Version;
			Module1.SetDiscreteParameters(discrete, run->NewDesign, set.Count);
			// The constructor leaves the coefficients unset: those the file does not name are 0.
			for (int j = 1; j <= 2; j++)
				for (int i = 1; i <= 9; i++)
					Module1.SetDiscreteCoefficient(discrete, j, i, 0.0);
			foreach (double[] coefficient in set.Coefficients)
				Module1.SetDiscreteCoefficient(discrete, (int)coefficient[0], (int)coefficient[1], coefficient[2]);
			// The values the formula takes: absolute frictions, whole cell counts, even exponent.
			Module1.GetDiscreteParameters(discrete, newinput);
			run->DiscreteFormula = discrete;
		}
		JobTitle = set.Title;
		File1 = file;
		DataLoaded = 1;
		return true;
	}

	/// <summary>
	/// Writes the run's parameter set (NewDesign, names, fit flags) in the format
	/// ReadParameterFile reads, with the data path relative to the file's folder and, when a
	/// target file is loaded, its name relative to the data path.
	/// </summary>
	unsafe public void SaveParameter(string file)
	{
		CultureInfo invariant = CultureInfo.InvariantCulture;
		CRMOD_K_Formula_Opti* run = MyRun;
		string data = ConvertCharToString(run->DataPath);
		StringBuilder text = new StringBuilder();
		text.AppendLine("title " + JobTitle);
		text.AppendLine("version " + run->version.ToString(invariant));
		text.AppendLine("formula " + (run->ContinuousFormula != null ? "continuous" : "discrete"));
		text.AppendLine("datapath " + RelativePath(Path.GetDirectoryName(Path.GetFullPath(file)), data));
		if (File3 != null)
			text.AppendLine("target " + RelativePath(data, File3));
		for (int i = 0; i < run->Nmodelparameter; i++)
			text.AppendLine(strarray[i] + " " + run->NewDesign[i].ToString("R", invariant) + " " + run->fit[i].ToString(invariant));
		if (run->DiscreteFormula != null)
			for (int j = 1; j <= 2; j++)
				for (int i = 1; i <= 9; i++)
				{
					double value = Module1.GetDiscreteCoefficient(run->DiscreteFormula, j, i);
					if (value != 0.0)
						text.AppendLine("coefficient " + j + " " + i + " " + value.ToString("R", invariant));
				}
		File.WriteAllText(file, text.ToString());
	}

	/// <summary>The path of path seen from the folder, with '/' between parts ("." for the folder itself).</summary>
	static string RelativePath(string folder, string path)
	{
		char separator = Path.DirectorySeparatorChar;
		string[] from = Path.GetFullPath(folder).TrimEnd(separator).Split(separator);
		string[] to = Path.GetFullPath(path).TrimEnd(separator).Split(separator);
		int common = 0;
		while (common < from.Length && common < to.Length && from[common] == to[common])
			common++;
		List<string> parts = new List<string>();
		for (int i = common; i < from.Length; i++)
			parts.Add("..");
		for (int i = common; i < to.Length; i++)
			parts.Add(to[i]);
		return parts.Count == 0 ? "." : string.Join("/", parts);
	}

	/// <summary>
	/// Sets NewDesign as the formula's parameters, reads the effective ones back into
	/// AccParameter, computes every loaded point into SimData and the target value over the
	/// main files' compared directions.
	/// </summary>
	unsafe public void Evaluate()
	{
		CRMOD_K_Formula_Opti* run = MyRun;
		CDiscreteFormula* discrete = run->DiscreteFormula;
		for (int i = 0; i < 150; i++)
			run->AccParameter[i] = run->NewDesign[i];
		if (discrete != null)
		{
			// The first overload allocates the buffers for the cell counts each call: the old ones
			// are freed first.
			Module1.CloseDiscreteFormula(discrete);
			Module1.SetDiscreteParameters(discrete, run->AccParameter, run->Nmodelparameter);
			Module1.GetDiscreteParameters(discrete, run->AccParameter);
		}
		else
			Module1.SetContinuousParameters(run->ContinuousFormula, run->AccParameter, run->Nmodelparameter);
		run->TargetValue = 0.0;
		if (run->ArraysAllocated == 0)
			return;

		double* X = stackalloc double[5];
		double* mea = run->MeaData;
		double* sim = run->SimData;
		double sum = 0.0;
		int compared = 0;
		for (int f = 0; f < run->MeainfoF + run->MeainfoA; f++)
		{
			// Additional files follow the main ones and are computed but not compared.
			int direction = f < run->MeainfoF ? run->MeainfoD[f] : 0;
			for (int p = 0; p < run->MeainfoN[f]; p++, mea += 9, sim += 9)
			{
				X[0] = mea[0];
				X[1] = mea[1];
				X[2] = mea[2];
				X[3] = mea[6];
				X[4] = mea[7];
				if (discrete != null)
					Module1.CalculateDiscreteFormula(discrete, X, sim);
				else
					Module1.CalculateContinuousFormula(run->ContinuousFormula, X, sim);
				sim[8] = 0.0;
				if ((direction & 1) != 0)
				{
					double error = (sim[0] - mea[3]) / mea[6];
					sim[8] += error * error;
					compared++;
				}
				if ((direction & 2) != 0)
				{
					double error = (sim[1] - mea[4]) / mea[6];
					sim[8] += error * error;
					compared++;
				}
				sum += sim[8];
				mea[8] = sum;
			}
		}
		if (compared > 0)
			run->TargetValue = sum / compared;
	}
}
