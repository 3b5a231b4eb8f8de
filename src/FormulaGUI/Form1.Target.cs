using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace FormulaGUI
{
    public partial class Form1
    {
        unsafe private void StoreTargetFile(Object sender, EventArgs e)
        {
            var saveFileTarget = new SaveFileDialog();
            saveFileTarget.Filter = "target file (*.dat)|*.dat|All files (*.*)|*.*";
            saveFileTarget.InitialDirectory = MyGUIData.ConvertCharToString(MyGUIData.MyRun->DataPath);

            if (saveFileTarget.ShowDialog() == DialogResult.OK)
            {
                double vt;
                double.TryParse(vtbox.Text.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator), out vt);
                // The lists hold the data path's files (full paths under Mono); the target file
                // names them relative to the data path. A file in both lists is compared in both.
                using (var target = new StreamWriter(saveFileTarget.FileName))
                {
                    target.WriteLine("VT " + vt.ToString(CultureInfo.InvariantCulture));
                    foreach (object file in FxBox.Items)
                        target.WriteLine((FyBox.Items.Contains(file) ? "xy " : "x ") + Path.GetFileName(file.ToString()));
                    foreach (object file in FyBox.Items)
                        if (!FxBox.Items.Contains(file))
                            target.WriteLine("y " + Path.GetFileName(file.ToString()));
                }
            }
        }

        private void LoadTargetFile(Object sender, EventArgs e)
        {
            LoadReferenceFile_Click(sender, e);
        }
    }
}
