/*
 * Copies the values shown in the rows' second text boxes into the run's new design, then writes
 * the parameter set to a file the user picks in the data path.
 */
using System;
using System.Windows.Forms;

namespace FormulaGUI
{
    public partial class Form1
    {
        unsafe private void SaveParameterFile_Click(Object sender, EventArgs e)
        {
            // With no parameter file loaded, the handler stops with a hint before any dialog
            // opens.
            if (MyGUIData.DataLoaded == 0)
            {
                MessageBox.Show(" Load parameter first", "Hint");
                return;
            }
            var saveFileParameter = new SaveFileDialog();
            saveFileParameter.Filter = "parameter file (*.par)|*.par|All files (*.*)|*.*";
            saveFileParameter.FileName = "";
            saveFileParameter.InitialDirectory = MyGUIData.ConvertCharToString(MyGUIData.MyRun->DataPath);

            if (saveFileParameter.ShowDialog() == DialogResult.OK)
            {
                // The shown rows are saved with their Value*Range values, read as
                // SaveResultFiles_Click reads them; the rows not shown keep their loaded values.
                for (int k = 0; k < Numberofsliders; k++)
                {
                    double localvalue;
                    // TryParse reads with the current culture and leaves 0 when the text does not
                    // parse, so such a row is stored as 0.
                    double.TryParse(mytextBox2[k].Text, out localvalue);
                    MyGUIData.MyRun->NewDesign[k] = localvalue;
                }
                MyGUIData.SaveParameter(saveFileParameter.FileName);
            }
        }
    }
}
