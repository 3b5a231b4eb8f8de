using System;

partial class CFormulaGUIData
{
	unsafe public void LoadMFData()
	{
		throw new NotImplementedException("issue 7: LoadMFData");
	}
}
