using System;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void StoreTargetFile(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 4: StoreTargetFile");
        }

        private void LoadTargetFile(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 4: LoadTargetFile");
        }
    }
}
