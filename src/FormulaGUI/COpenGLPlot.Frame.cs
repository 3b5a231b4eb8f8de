using System;

namespace FormulaGUI
{
    unsafe public partial class COpenGLPlot
    {
        public void DoFrame()
        {
            throw new NotImplementedException("issue 5: DoFrame");
        }
    }
}
