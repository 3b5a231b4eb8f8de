using System;
using System.Globalization;
using System.IO;

partial class CFormulaGUIData
{
	// The tyre property file's keys that the curve functions read: each block holds consecutive
	// doubles of CMF5p2 from its offset on.
	static readonly int[] MFKeyOffsets = { 404800, 404848, 405040, 405288, 405592 };
	static readonly string[] MFKeys = {
		"UNLOADED_RADIUS FNOMIN KPUMIN KPUMAX ALPMIN ALPMAX",
		"PCX1 PDX1 PDX2 PDX3 PEX1 PEX2 PEX3 PEX4 PKX1 PKX2 PKX3 PHX1 PHX2 PVX1 PVX2 RBX1 RBX2 RCX1 REX1 REX2 RHX1 PTX1 PTX2 PTX3",
		"LFZO LCX LMUX LEX LKX LHX LVX LGAX LCY LMUY LEY LKY LHY LVY LGAY LTR LRES LGAZ",
		"PCY1 PDY1 PDY2 PDY3 PEY1 PEY2 PEY3 PEY4 PKY1 PKY2 PKY3 PHY1 PHY2 PHY3 PVY1 PVY2 PVY3 PVY4",
		"QBZ1 QBZ2 QBZ3 QBZ4 QBZ5 QBZ9 QBZ10 QCZ1 QDZ1 QDZ2 QDZ3 QDZ4 QDZ6 QDZ7 QDZ8 QDZ9 QEZ1 QEZ2 QEZ3 QEZ4 QEZ5 QHZ1 QHZ2 QHZ3 QHZ4" };

	unsafe public bool LoadMFData()
	{
		var openFileMF = new System.Windows.Forms.OpenFileDialog();
		openFileMF.Filter = "Magic Formula tyre property file (*.tir)|*.tir|All files (*.*)|*.*";
		openFileMF.FileName = "";
		openFileMF.InitialDirectory = ConvertCharToString(MyRun->DataPath);

		if(openFileMF.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			return false;
		foreach(string line in File.ReadAllLines(openFileMF.FileName))
		{
			// "KEY = value" after cutting the $ or ! comment; sections and other keys are passed over.
			string[] pair = line.Split('$', '!')[0].Split('=');
			for(int block = 0; pair.Length == 2 && block < MFKeys.Length; block++)
			{
				int index = Array.IndexOf(MFKeys[block].Split(' '), pair[0].Trim());
				if(index >= 0)
					*(double*)((byte*)MyMF + MFKeyOffsets[block] + 8 * index) = double.Parse(pair[1], CultureInfo.InvariantCulture);
			}
		}
		MFName = Path.GetFileName(openFileMF.FileName);
		return true;
	}
}
