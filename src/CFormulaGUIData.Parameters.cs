using System;

partial class CFormulaGUIData
{
	unsafe public void LoadParameter()
	{
		throw new NotImplementedException("issue 3: LoadParameter");
	}

	unsafe public void Evaluate()
	{
		throw new NotImplementedException("issue 3: Evaluate");
	}
}
