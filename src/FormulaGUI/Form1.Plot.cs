using System;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void curveLinesWidthToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 5: curveLinesWidthToolStripMenuItem_Click");
        }
    }
}
