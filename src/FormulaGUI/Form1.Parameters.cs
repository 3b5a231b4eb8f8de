using System;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void SaveParameterFile_Click(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 3: SaveParameterFile_Click");
        }
    }
}
