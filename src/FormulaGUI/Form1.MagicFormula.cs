using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace FormulaGUI
{
    public partial class Form1
    {
        // Writes the Magic Formula curves of the active load cases as measurement files and a
        // target file DesignTargetMF.dat into the data path, and loads them as the reference.
        unsafe private void RunTargetFromMF(Object sender, EventArgs e)
        {
            if (MFDataLoaded == 0)
            {
                MessageBox.Show(" Load MF data file first", "Hint");
                return;
            }
            CMF5p2* mf = MyGUIData.MyMF;
            string path = MyGUIData.ConvertCharToString(MyGUIData.MyRun->DataPath);
            var target = new List<string> { "VT 16666" };
            for (int i = 0; i < 10; i++)
            {
                if (mf->compute[i] == 0)
                    continue;
                Module1.ComputeLongitudinalCurve(mf, mf->nmax[i], i);
                Module1.ComputeLateralCurve(mf, mf->nmax[i], i);
                string[] x = new string[mf->nmax[i]], y = new string[mf->nmax[i]];
                for (int p = 0; p < mf->nmax[i]; p++)
                {
                    // Point p: the angle (deg) in amax, then 5000 doubles apart the slip (%), Fx,
                    // -Fy and Mz x 1000.
                    double* a = &mf->amax[i * 500 + p];
                    x[p] = FormattableString.Invariant($"{a[5000] * 0.01} 0 {mf->gmax[i]} {mf->Fz[i]} {a[10000]} 0 0");
                    y[p] = FormattableString.Invariant($"0 {a[0]} {mf->gmax[i]} {mf->Fz[i]} 0 {a[15000]} {a[20000] * 0.001}");
                }
                string name = (i + 1) + ".dat";
                File.WriteAllLines(Path.Combine(path, "DesignTargetMF_x" + name), x);
                File.WriteAllLines(Path.Combine(path, "DesignTargetMF_y" + name), y);
                target.Add("x DesignTargetMF_x" + name);
                target.Add("y DesignTargetMF_y" + name);
            }
            File.WriteAllLines(Path.Combine(path, "DesignTargetMF.dat"), target);
            MyGUIData.LoadTargetData(Path.Combine(path, "DesignTargetMF.dat"));
            ShowReference();
        }
    }
}
