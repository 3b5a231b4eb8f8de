using System;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void Sensitivity_Click(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 6: Sensitivity_Click");
        }

        private void SensitivityAll_Click(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 6: SensitivityAll_Click");
        }

        private void SensitivityAllSelected_Click(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 6: SensitivityAllSelected_Click");
        }

        private void CorneringStiffnessClick(Object sender, EventArgs e)
        {
            throw new NotImplementedException("issue 6: CorneringStiffnessClick");
        }
    }
}
