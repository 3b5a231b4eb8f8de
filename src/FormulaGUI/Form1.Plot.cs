/*
 * Builds a modal dialog that lists the plot's eight curve line widths, each with a label and one
 * of the form's own number boxes filled from the plot's current widths. Editing a box fires
 * numericUpDownTextChanged, so the plot's widths change while the dialog is still open; the Close
 * button only ends the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FormulaGUI
{
    public partial class Form1
    {
        unsafe private void curveLinesWidthToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            Form dialog = new Form();
            Button closeButton = new Button();
            dialog.Location = new Point(220, 112);
            dialog.Size = new Size(290, 230);
            dialog.MaximizeBox = false;
            dialog.MinimizeBox = false;
            dialog.ShowIcon = false;
            dialog.SizeGripStyle = SizeGripStyle.Hide;
            // A manual start position makes the dialog open at the Location set above, not where
            // Windows Forms would place it.
            dialog.StartPosition = FormStartPosition.Manual;
            dialog.Font = MyFont;
            dialog.Text = "LineProperties";

            closeButton.Location = new Point(220, 15);
            closeButton.Size = new Size(50, 23);
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.OK;

            // The boxes follow Set_LineWidth's parameters, which numericUpDownTextChanged passes
            // in box order.
            NumericUpDown[] boxes = { numericUpDown1, numericUpDown2, numericUpDown3, numericUpDown4,
                                      numericUpDown5, numericUpDown6, numericUpDown7, numericUpDown8 };
            string[] names = { "measured", "simulated", "sticking", "sliding", "accuracy bound %",
                               "additional", "target function", "target point" };
            // Get_LineWidth writes one width through each of the eight pointers, so w[k] belongs
            // to box k.
            float* w = stackalloc float[8];
            MyOpenGLPlot.Get_LineWidth(w, w + 1, w + 2, w + 3, w + 4, w + 5, w + 6, w + 7);
            for (int k = 0; k < 8; k++)
            {
                Label label = new Label();
                // Rows are 20 pixels apart, with each label 2 pixels below its box: row 7 has its
                // label at y = 157 and its box at y = 155, inside the 230-high dialog.
                label.Location = new Point(5, k * 20 + 17);
                label.Size = new Size(130, 18);
                label.Text = names[k];
                // The boxes are the form's own and live on from one dialog to the next: the
                // handler is taken off while the value is set and added once.
                boxes[k].ValueChanged -= new System.EventHandler(numericUpDownTextChanged);
                boxes[k].DecimalPlaces = 1;
                boxes[k].Increment = 0.5m;
                // The NumericUpDown Value setter throws if the width lies outside the box's
                // Minimum to Maximum range.
                boxes[k].Value = (decimal)w[k];
                boxes[k].ValueChanged += new System.EventHandler(numericUpDownTextChanged);
                boxes[k].Location = new Point(140, k * 20 + 15);
                boxes[k].Size = new Size(70, 20);
                dialog.Controls.Add(label);
                // A control has only one parent, so adding a box to this dialog takes it out of
                // the container that held it before.
                dialog.Controls.Add(boxes[k]);
            }
            dialog.Controls.Add(closeButton);
            dialog.ShowDialog();
        }
    }
}
