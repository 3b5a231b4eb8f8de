using System;

namespace FormulaGUI
{
    unsafe public partial class COpenGLPlot
    {
        /// <summary>
        /// Draws the frames of both plots where DoPointFX and DoPointFY map the scaled range, their
        /// zero lines, the figures of DoScale's limits and, with DoFiles, a legend of the curves
        /// drawn in their colours along the top.
        /// </summary>
        public void DoFrame()
        {
            // The time views put the point index 0..tmax on x, as the DoPlotTime* methods do.
            if (DoTime != 0)
            {
                sxdelta = sydelta = tdelta;
                sxrange = syrange = trange;
            }
            double left = poff * 1.8, right = 0.92 * pwidth + left;
            // Black on a light background, white on a dark one.
            float c = ColorR + ColorG + ColorB > 1.5f ? 0.0f : 1.0f;
            Module1.glLineWidth(1.0f);
            for (int k = 1; k <= 2; k++)
            {
                double bottom = poff + (k == 1 ? pheigth * 0.5 : 0.0), top = bottom + 0.45 * pheigth;
                double xmin = DoTime != 0 ? 0.0 : k == 1 ? sxmin : symin;
                double xmax = DoTime != 0 ? tmax : k == 1 ? sxmax : symax;
                double fmin = k == 1 ? Fxmin : Fymin, fmax = k == 1 ? Fxmax : Fymax;
                Module1.glColor3f(c, c, c);
                Module1.glBegin(2);
                Module1.glVertex2d(left, bottom);
                Module1.glVertex2d(right, bottom);
                Module1.glVertex2d(right, top);
                Module1.glVertex2d(left, top);
                Module1.glEnd();
                Module1.glBegin(1);
                if (fmin < 0 && fmax > 0)
                {
                    FramePoint(k, xmin, 0.0);
                    FramePoint(k, xmax, 0.0);
                }
                if (xmin < 0 && xmax > 0)
                {
                    FramePoint(k, 0.0, fmin);
                    FramePoint(k, 0.0, fmax);
                }
                Module1.glEnd();
                // The formats of the UserScaling dialog; point indices without decimals.
                string format = DoTime != 0 ? "f0" : k == 1 ? "f4" : "f2";
                string s = xmax.ToString(format), name = DoTime != 0 ? "point" : k == 1 ? "slip" : "slip angle";
                FrameText(left, bottom - 14, xmin.ToString(format));
                FrameText(right - 7 * s.Length, bottom - 14, s);
                FrameText((left + right - 7 * name.Length) * 0.5, bottom - 14, name);
                FrameText(left + 3, bottom + 3, fmin.ToString("f2"));
                FrameText(left + 3, top - 13, fmax.ToString("f2"));
                FrameText(left + 3, (bottom + top) * 0.5, k == 1 ? "Fx" : "Fy");
            }
            if (DoFiles != 0)
            {
                double x = left, y = poff + 0.95 * pheigth + 6;
                x = LegendEntry(x, y, DoM, "measured", ColorR1, ColorG1, ColorB1);
                x = LegendEntry(x, y, DoMA, "additional", ColorR6, ColorG6, ColorB6);
                x = LegendEntry(x, y, DoF, "simulated", ColorR2, ColorG2, ColorB2);
                x = LegendEntry(x, y, DoFST, "sticking", ColorR3, ColorG3, ColorB3);
                x = LegendEntry(x, y, DoFSL, "sliding", ColorR4, ColorG4, ColorB4);
                x = LegendEntry(x, y, DoTime == 0 ? DoMRange : 0, "accuracy bounds", ColorR5, ColorG5, ColorB5);
                x = LegendEntry(x, y, DoTime != 0 ? DoTargetFunction : 0, "target function", ColorR7, ColorG7, ColorB7);
                LegendEntry(x, y, DoTime != 0 ? DoTargetPoint : 0, "target values", ColorR8, ColorG8, ColorB8);
            }
        }

        private void FramePoint(int idir, double x, double y)
        {
            if (idir == 1)
                DoPointFX(x, y);
            else
                DoPointFY(x, y);
        }

        /// <summary>Writes s at (x, y) with BitmapOutput, as a C string of its low bytes.</summary>
        private void FrameText(double x, double y, string s)
        {
            sbyte* text = stackalloc sbyte[s.Length + 1];
            for (int i = 0; i < s.Length; i++)
                text[i] = (sbyte)s[i];
            text[s.Length] = 0;
            BitmapOutput((float)x, (float)y, text);
        }

        /// <summary>Writes the name in its colour when the curve is on; returns where the next one goes.</summary>
        private double LegendEntry(double x, double y, int on, string name, float r, float g, float b)
        {
            if (on == 0)
                return x;
            Module1.glColor3f(r, g, b);
            FrameText(x, y, name);
            return x + 7 * (name.Length + 2);
        }
    }
}
