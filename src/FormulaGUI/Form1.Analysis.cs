using System;
using System.Drawing;
using System.Windows.Forms;

namespace FormulaGUI
{
    public partial class Form1
    {
        private void Sensitivity_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                // Without confirmed ranges, the bounds are those Ranges_Click shows: half and
                // double the row's value in 50 steps.
                if (setrange == 0)
                {
                    double localvalue;
                    double.TryParse(mytextBox1[currentslider].Text, out localvalue);
                    Set_rangemin(localvalue * 0.5);
                    Set_rangemax(localvalue * 2.0);
                    Set_islider(50);
                }
                ListBox steps = new ListBox();
                ScanRow(currentslider, rangemin, rangemax, steps);
                ShowResults("DesignSensitivity", steps);
            }
        }

        unsafe private void SensitivityAll_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                // Each row in turn over half to double of its value.
                ListBox rows = new ListBox();
                for (int k = 0; k < CurrentNumberofsliders; k++)
                    rows.Items.Add(ScanRow(k, MyGUIData.MyRun->NewDesign[k] * 0.5, MyGUIData.MyRun->NewDesign[k] * 2.0, null));
                ShowResults("FullSensitivity", rows);
            }
        }

        unsafe private void SensitivityAllSelected_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                // As SensitivityAll_Click, for the rows whose DesVar box is checked.
                ListBox rows = new ListBox();
                for (int k = 0; k < CurrentNumberofsliders; k++)
                {
                    if (mycheckBox[k].Checked)
                        rows.Items.Add(ScanRow(k, MyGUIData.MyRun->NewDesign[k] * 0.5, MyGUIData.MyRun->NewDesign[k] * 2.0, null));
                }
                ShowResults("SelectedSensitivity", rows);
            }
        }

        // Runs row k's value from min to max in islider steps, each evaluated (and listed in
        // steps when given, after the old value, the best marked). The best is the old value
        // unless a step has a smaller target value; the row takes it when best values are used,
        // else it keeps its old value. Returns the row's name, old value and target value, best
        // value and target value.
        unsafe private string ScanRow(int k, double min, double max, ListBox steps)
        {
            double old = MyGUIData.MyRun->NewDesign[k];
            double oldTarget = MyGUIData.MyRun->TargetValue;
            double best = old;
            double bestTarget = oldTarget;
            int bestStep = -1;
            progressBar1.Maximum = islider;
            for (int i = 0; i <= islider; i++)
            {
                double value = min + i * (max - min) / islider;
                MyGUIData.MyRun->NewDesign[k] = value;
                MyGUIData.Evaluate();
                double target = MyGUIData.MyRun->TargetValue;
                if (target < bestTarget)
                {
                    best = value;
                    bestTarget = target;
                    bestStep = i;
                }
                if (steps != null)
                    steps.Items.Add(myToString(value) + "    " + myToString(target));
                progressBar1.Value = i;
                progressBar1.Update();
            }
            if (steps != null)
            {
                steps.Items.Insert(0, myToString(old) + "    " + myToString(oldTarget) + "    old value");
                steps.Items[bestStep + 1] += "    <- best";
            }

            // Only a taken best value is written to the fields: they still show the old one.
            MyGUIData.MyRun->NewDesign[k] = old;
            if (bestValues != 0 && bestStep >= 0)
            {
                mytextBox1[k].Text = myToString(best);
                mytextBox2[k].Text = myToString(best);
                MyGUIData.MyRun->NewDesign[k] = best;
            }
            MyGUIData.Evaluate();
            MyOpenGLPlot.Draw();
            double value1 = MyGUIData.MyRun->TargetValue;
            label1.Text = "TargetValue = " + value1.ToString("f6");
            return myLabel[k].Text + ":  " + myToString(old) + "  (" + myToString(oldTarget) + ")    best " + myToString(best) + "  (" + myToString(bestTarget) + ")";
        }

        unsafe private void CorneringStiffnessClick(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                CRMOD_K_Formula_Opti* run = MyGUIData.MyRun;
                ListBox lines = new ListBox();
                double* X = stackalloc double[5];
                double* Y = stackalloc double[9];
                double* first = run->MeaData;
                for (int f = 0; f < run->MeainfoF; f++)
                {
                    // Files compared in Fy: the file's mean wheel load and camber, its VT; the
                    // measured slope between the points nearest zero slip angle on either side.
                    if (run->MeainfoD[f] >= 2)
                    {
                        double Fz = 0.0;
                        double camber = 0.0;
                        double alphaLow = double.NegativeInfinity;
                        double alphaHigh = double.PositiveInfinity;
                        double FyLow = 0.0;
                        double FyHigh = 0.0;
                        for (double* point = first; point < first + 9 * run->MeainfoN[f]; point += 9)
                        {
                            Fz += point[6] / run->MeainfoN[f];
                            camber += point[2] / run->MeainfoN[f];
                            if (point[1] <= 0.0 && point[1] > alphaLow)
                            {
                                alphaLow = point[1];
                                FyLow = point[4];
                            }
                            if (point[1] > 0.0 && point[1] < alphaHigh)
                            {
                                alphaHigh = point[1];
                                FyHigh = point[4];
                            }
                        }
                        // The model's dFy/dalpha from its Fy at -0.1 and +0.1 deg, no slip.
                        X[0] = 0.0;
                        X[2] = camber;
                        X[3] = Fz;
                        X[4] = first[7];
                        double model = 0.0;
                        for (int s = -1; s <= 1; s += 2)
                        {
                            X[1] = 0.1 * s;
                            if (run->DiscreteFormula != null)
                                Module1.CalculateDiscreteFormula(run->DiscreteFormula, X, Y);
                            else
                                Module1.CalculateContinuousFormula(run->ContinuousFormula, X, Y);
                            model += s * Y[1] / 0.2;
                        }
                        lines.Items.Add("Fz = " + Fz.ToString("f1") + " N, camber = " + camber.ToString("f2") + " deg:    model " + model.ToString("f2") + " N/deg,    measurement " + ((FyHigh - FyLow) / (alphaHigh - alphaLow)).ToString("f2") + " N/deg");
                    }
                    first += 9 * run->MeainfoN[f];
                }
                ShowResults("CorneringStiffness", lines);
            }
        }

        // A dialog with the list and a Close button, in the manner of SelectResults_Click.
        private void ShowResults(string title, ListBox list)
        {
            Form dialog = new Form();
            Button closeButton = new Button();
            dialog.Location = new Point(220, 112);
            dialog.Size = new Size(620, 330);
            dialog.MaximizeBox = false;
            dialog.MinimizeBox = false;
            dialog.ShowIcon = false;
            dialog.StartPosition = FormStartPosition.Manual;
            dialog.Font = MyFont;
            dialog.Text = title;

            list.Location = new Point(5, 15);
            list.Size = new Size(530, 270);

            closeButton.Location = new Point(550, 15);
            closeButton.Size = new Size(50, 23);
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.OK;

            dialog.Controls.Add(list);
            dialog.Controls.Add(closeButton);
            dialog.ShowDialog();
        }
    }
}
