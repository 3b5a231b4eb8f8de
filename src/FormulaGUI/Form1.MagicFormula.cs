using System;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void RunTargetFromMF(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 7: RunTargetFromMF");
        }
    }
}
