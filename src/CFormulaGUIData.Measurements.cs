using System;

partial class CFormulaGUIData
{
	unsafe public void LoadData(int kind)
	{
		throw new NotImplementedException("issue 4: LoadData");
	}

	unsafe public void EvaluateAll()
	{
		throw new NotImplementedException("issue 4: EvaluateAll");
	}
}
