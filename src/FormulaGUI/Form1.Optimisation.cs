using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void Do_Opti_Scilab()
        {
            Do_Opti("scilab-cli -nb -quit -f \"" + MyGUIData.File2 + "\"");
        }

        private void Do_Opti_Matlab()
        {
            Do_Opti("matlab -batch " + Path.GetFileNameWithoutExtension(MyGUIData.OptiMethodFile));
        }

        // Runs on the worker thread: writes the current parameter set to DesignStart.dat in the
        // optimisation folder, runs the method there with the tool and waits for it, then takes
        // the design variables' values from the DesignTarget.dat the method left (an old one is
        // removed first) and shows the result on the form's thread.
        unsafe private void Do_Opti(string command)
        {
            string result = Path.Combine(MyGUIData.Optipath, "DesignTarget.dat");
            MyGUIData.SaveParameter(Path.Combine(MyGUIData.Optipath, "DesignStart.dat"));
            File.Delete(result);
            int status;
            fixed (byte* line = Encoding.UTF8.GetBytes("cd \"" + MyGUIData.Optipath + "\" && " + command + "\0"))
            {
                status = Module1.system((sbyte*)line);
            }
            Invoke((MethodInvoker)delegate
            {
                double[] designs;
                try
                {
                    designs = MyGUIData.ReadDesigns(result);
                }
                catch (Exception e)
                {
                    MessageBox.Show(" " + command + " ended with status " + status + " and left no readable DesignTarget.dat in "
                                    + MyGUIData.Optipath + "\n" + e.Message, "Hint");
                    return;
                }
                CRMOD_K_Formula_Opti* run = MyGUIData.MyRun;
                fixed (double* design = designs)
                {
                    if (run->DiscreteFormula != null)
                        Module1.SetDiscreteParameters(run->DiscreteFormula, run->NewDesign, design, run->fit);
                    else
                        Module1.SetContinuousParameters(run->ContinuousFormula, run->NewDesign, design, run->fit);
                }
                SetAllValues();
                label1.Text = "TargetValue = " + run->TargetValue.ToString("f6");
            });
        }
    }
}
