using System;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void Do_Opti_Scilab()
        {
            throw new NotImplementedException("issue 8: Do_Opti_Scilab");
        }

        private void Do_Opti_Matlab()
        {
            throw new NotImplementedException("issue 8: Do_Opti_Matlab");
        }
    }
}
