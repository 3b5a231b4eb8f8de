using System;
using System.Drawing;
using System.Windows.Forms;

namespace FormulaGUI
{
    public partial class Form1
    {
        unsafe private void curveLinesWidthToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            Form local1 = new Form();
            Button local2 = new Button();
            local1.Location = new Point(220, 112);
            local1.Size = new Size(290, 230);
            local1.MaximizeBox = false;
            local1.MinimizeBox = false;
            local1.ShowIcon = false;
            local1.SizeGripStyle = SizeGripStyle.Hide;
            local1.StartPosition = FormStartPosition.Manual;
            local1.Font = MyFont;
            local1.Text = "LineProperties";

            local2.Location = new Point(220, 15);
            local2.Size = new Size(50, 23);
            local2.Text = "Close";
            local2.DialogResult = DialogResult.OK;

            // The boxes follow Set_LineWidth's parameters, which numericUpDownTextChanged passes
            // in box order.
            NumericUpDown[] boxes = { numericUpDown1, numericUpDown2, numericUpDown3, numericUpDown4,
                                      numericUpDown5, numericUpDown6, numericUpDown7, numericUpDown8 };
            string[] names = { "measured", "simulated", "sticking", "sliding", "accuracy bound %",
                               "additional", "target function", "target point" };
            float* w = stackalloc float[8];
            MyOpenGLPlot.Get_LineWidth(w, w + 1, w + 2, w + 3, w + 4, w + 5, w + 6, w + 7);
            for (int k = 0; k < 8; k++)
            {
                Label local3 = new Label();
                local3.Location = new Point(5, k * 20 + 17);
                local3.Size = new Size(130, 18);
                local3.Text = names[k];
                // The boxes are the form's own and live on from one dialog to the next: the
                // handler is taken off while the value is set and added once.
                boxes[k].ValueChanged -= new System.EventHandler(numericUpDownTextChanged);
                boxes[k].DecimalPlaces = 1;
                boxes[k].Increment = 0.5m;
                boxes[k].Value = (decimal)w[k];
                boxes[k].ValueChanged += new System.EventHandler(numericUpDownTextChanged);
                boxes[k].Location = new Point(140, k * 20 + 15);
                boxes[k].Size = new Size(70, 20);
                local1.Controls.Add(local3);
                local1.Controls.Add(boxes[k]);
            }
            local1.Controls.Add(local2);
            local1.ShowDialog();
        }
    }
}
