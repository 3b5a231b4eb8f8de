/*
 * Draws measured and simulated curves into an OpenGL child window placed on a WinForms panel, and
 * can save the rendered frame as a BMP file. The constructor creates the native window, pixel
 * format, rendering context and font display lists. The host then passes raw pointers to two
 * parallel arrays of nine doubles per point, plus per-file point counts and direction codes, and
 * sets display flags, colours and line widths before calling Draw. Draw runs DoScale first and
 * then emits each enabled curve as a line strip through the DoPoint* mappers, which read the
 * extents DoScale stored in fields.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace FormulaGUI
{
    unsafe public partial class COpenGLPlot : NativeWindow, IDisposable
    {
        /// <summary>
        /// Window parameters, reused by every CreateOpenGLWindow call; ReSizeGL also rewrites its
        /// size fields.
        /// </summary>
        private CreateParams OpenGLWindow = new CreateParams();
        public Panel ParentForm;
        /// <summary>
        /// Device context of the child window, from GetDC in CreateOpenGLWindow; it is used for the
        /// pixel format, the font bitmaps and SwapBuffers.
        /// </summary>
        protected HDC__* m_hDC;
        /// <summary>
        /// Rendering context made current by MySetPixelFormat; all gl* calls in this class rely on
        /// it being current.
        /// </summary>
        protected HGLRC__* m_hglrc;
        /// <summary>
        /// First of the 96 display lists made by BuildFont; BitmapOutput offsets the list base by
        /// 32 from it.
        /// </summary>
        protected uint @base;
        protected string File1;
        protected string File2;
        protected string File3;
        protected _iobuf* LOGFILE;
        /// <summary>
        /// When true, DoScale takes every extent from the U* fields instead of measuring the data.
        /// </summary>
        protected bool UserScale;
        /// <summary>
        /// Stays true until the first DoScale that sees at least one file; that call copies the
        /// automatic extents into the U* fields and clears it.
        /// </summary>
        protected bool FristUserScale;
        /// <summary>
        /// The Do* flags are 0 or nonzero; nonzero makes Draw plot the matching curve family.
        /// DoTime switches Draw between the position plots and the sample-index plots.
        /// </summary>
        protected int DoM;
        protected int DoMA;
        protected int DoF;
        protected int DoFST;
        protected int DoFSL;
        protected int DoFiles;
        protected int DoMRange;
        protected int DoTime;
        protected int DoTargetFunction;
        protected int DoTargetPoint;
        /// <summary>
        /// NumberOfFiles counts the main files and NumberOfAdditionalFiles the extra ones stored
        /// after them; PointsPerFile and TargetDirectionPerFile must hold NumberOfFiles +
        /// NumberOfAdditionalFiles entries.
        /// </summary>
        protected int NumberOfFiles;
        protected int NumberOfAdditionalFiles;
        /// <summary>
        /// Index in optidata where the additional files' points begin, which is nine times the
        /// total point count of the main files.
        /// </summary>
        protected int  JRange; 
        /// <summary>
        /// Points in each file, in file order. The loops in this class step nine doubles per point
        /// through optidata and resultdata.
        /// </summary>
        protected int* PointsPerFile;
        /// <summary>
        /// Per-file direction code: 1 plots only the x pair, 2 only the y pair, and 3 both.
        /// </summary>
        protected int* TargetDirectionPerFile;
        /// <summary>
        /// Plot size in pixels, and poff, the margin used by the DoPoint* mappers (18 by default).
        /// </summary>
        protected int pheigth;
        protected int pwidth;
        protected int poff;
        protected int TheMessages;
        /// <summary>
        /// Set to 1 by ReSizeGL and not read elsewhere in this class.
        /// </summary>
        protected float xscale;
        protected float yscale;
        /// <summary>
        /// Colour sets are 0 background, 1 measured, 2 simulated, 3 FST, 4 FSL, 5 accuracy band, 6
        /// additional files, 7 target function and 8 target point. Only the background alpha
        /// reaches OpenGL, because the curves use glColor3f.
        /// </summary>
        protected float ColorA;
        protected float ColorR;
        protected float ColorG;
        protected float ColorB;
        protected float ColorA1;
        protected float ColorR1;
        protected float ColorG1;
        protected float ColorB1;
        protected float ColorA2;
        protected float ColorR2;
        protected float ColorG2;
        protected float ColorB2;
        protected float ColorA3;
        protected float ColorR3;
        protected float ColorG3;
        protected float ColorB3;
        protected float ColorA4;
        protected float ColorR4;
        protected float ColorG4;
        protected float ColorB4;
        protected float ColorA5;
        protected float ColorR5;
        protected float ColorG5;
        protected float ColorB5;
        protected float ColorA6;
        protected float ColorR6;
        protected float ColorG6;
        protected float ColorB6;
        protected float ColorA7;
        protected float ColorR7;
        protected float ColorG7;
        protected float ColorB7;
        protected float ColorA8;
        protected float ColorR8;
        protected float ColorG8;
        protected float ColorB8;
        /// <summary>
        /// Line widths in pixels passed to glLineWidth before each curve family.
        /// </summary>
        protected float MeaLineW;
        protected float MeaLineWA;
        protected float SimLineW;
        protected float FSTLineW;
        protected float FSLLineW;
        protected float TargetFLineW;
        protected float TargetPLineW;
        /// <summary>
        /// Width of the accuracy band as a percentage of the measured value; 5 gives band factors
        /// of 1.05 and 0.95.
        /// </summary>
        protected float AccuracyBound;
        /// <summary>
        /// Host-owned array of nine doubles per point. Slot 0 is the x position, 1 the y position,
        /// 3 and 4 the measured x and y values, and 8 the value drawn by the target-function curve.
        /// </summary>
        protected double* optidata;
        /// <summary>
        /// Host-owned array parallel to optidata, read with the same index i. Slots 0 and 1 hold
        /// simulated values, 3 and 5 the FST values, 4 and 6 the FSL values, and 8 the value drawn
        /// by the target-point curve.
        /// </summary>
        protected double* resultdata;
        /// <summary>
        /// Value extents for the upper (x) and lower (y) plots. The *range fields hold min+max
        /// rather than max-min, and the *delta fields hold max-min.
        /// </summary>
        protected double Fxmax;
        protected double Fxmin;
        protected double Fymax;
        protected double Fymin;
        protected double Fxrange;
        protected double Fyrange;
        protected double Fxdelta;
        protected double Fydelta;
        /// <summary>
        /// Position extents along the horizontal axis for the x and y plots; time-mode plots
        /// overwrite the range and delta fields.
        /// </summary>
        protected double sxmax;
        protected double sxmin;
        protected double symax;
        protected double symin;
        protected double sxrange;
        protected double syrange;
        protected double sxdelta;
        protected double sydelta;
        /// <summary>
        /// User extents: used when UserScale is true, and filled once from the data by the first
        /// DoScale that sees files.
        /// </summary>
        protected double UFxmax;
        protected double UFxmin;
        protected double UFymax;
        protected double UFymin;
        protected double Usxmax;
        protected double Usxmin;
        protected double Usymax;
        protected double Usymin;
        /// <summary>
        /// Divisors for the target curves. DoScale raises each above 1E-12 so that DoPointTX and
        /// DoPointTY never divide by zero.
        /// </summary>
        protected double TargetFmax;
        protected double TargetPmax;
        protected double UTargetFmax;
        protected double UTargetPmax;
        /// <summary>
        /// Sample-index extent. tmin stays 0 and tmax becomes the largest PointsPerFile entry, so
        /// the time plots span 0 to that count.
        /// </summary>
        protected double tmax;
        protected double tmin;
        protected double trange;
        protected double tdelta;
       

        
        /// <summary>
        /// Destroys the native window; the GL context and the font lists are left as they are.
        /// </summary>
        private void DestroyOpenGLWindow()
        {
            // Mono's DestroyWindow casts the NativeWindow registered for the handle to a control's
            // and throws for this plain one: the handle is released first, then destroyed.
            IntPtr handle = Handle;
            // NativeWindow.ReleaseHandle sets Handle to zero, so the handle was copied into a
            // local before this call; the reflected call then destroys the window by that saved
            // value.
            ReleaseHandle();
            // XplatUI.DestroyWindow is internal, so it is reached through reflection on the
            // Windows Forms assembly.
            typeof(NativeWindow).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("DestroyWindow",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { handle });
        }

        /// <summary>
        /// Creates the child window and brings up OpenGL on it in a fixed order: device context,
        /// then pixel format and current context, then viewport, state and font lists. Each later
        /// step needs the one before it.
        /// </summary>
        private void CreateOpenGLWindow(int iWidth, int iHeight)
        {
            // The window sits at the panel's top-left corner and is sized to the requested plot.
            OpenGLWindow.X = 0;
            OpenGLWindow.Y = 0;
            OpenGLWindow.Height = iHeight;
            OpenGLWindow.Width = iWidth;
            this.pheigth = iHeight;
            this.pwidth = iWidth;
            // Reading Handle forces the panel's own window to exist, so it can act as the parent.
            IntPtr hProgram = ParentForm.Handle;
            OpenGLWindow.Parent = hProgram;
            // Mono refuses a window created visible and one without a caption; the stand-in's
            // GetDC shows the window.
            OpenGLWindow.Style = 1577058304 & ~0x10000000;
            // The caption text is never shown; it only gives the window a title.
            OpenGLWindow.Caption = "OpenGL";
            CreateHandle(OpenGLWindow);
            // If GetDC fails, m_hDC stays null, none of the GL setup below runs, and later drawing
            // has no context.
            m_hDC = Module1.GetDC((HWND__*)Handle.ToPointer());

            if (m_hDC != null)
            {
                // This context is not made current; the one MySetPixelFormat creates replaces it
                // in m_hglrc.
                m_hglrc = Module1.wglCreateContext(m_hDC);
                // Passing a null context makes no context current before the pixel format is set.
                Module1.wglMakeCurrent(m_hDC, null);
                // Its return value is ignored, so a failure here shows up only as drawing having
                // no effect.
                MySetPixelFormat(m_hDC);
                // Sets the viewport and a perspective projection; Draw later replaces that
                // projection with an orthographic one on every frame.
                ReSizeGL(pwidth, pheigth);
                InitGL();
                // Needs the current context, because glGenLists and wglUseFontBitmapsW work on it.
                BuildFont();
            }
        }

        /// <summary>
        /// Chooses a double-buffered RGBA format with a depth buffer, sets it, and creates and
        /// makes current the rendering context.
        /// </summary>
        public int MySetPixelFormat(HDC__* hdc)
        {
            // Module1.pixelFormat is shared storage; fixed pins it so its address can be passed to
            // ChoosePixelFormat and SetPixelFormat.
            fixed (tagPIXELFORMATDESCRIPTOR* pfd = &Module1.pixelFormat)
            {
                pfd->nSize = (ushort)sizeof(tagPIXELFORMATDESCRIPTOR);
                pfd->nVersion = 1;
                // PFD_DRAW_TO_WINDOW | PFD_SUPPORT_OPENGL | PFD_DOUBLEBUFFER
                pfd->dwFlags = 0x25;
                // 0 asks for RGBA pixels; 24 colour bits and 16 depth bits are requests, and
                // ChoosePixelFormat returns the closest format it has.
                pfd->iPixelType = 0;
                pfd->cColorBits = 24;
                pfd->cDepthBits = 16;
                pfd->iLayerType = 0;
                int format = Module1.ChoosePixelFormat(hdc, pfd);
                // Returns 0 if no matching format exists or the window's format cannot be set; the
                // context is only created after both succeed.
                if (format == 0 || Module1.SetPixelFormat(hdc, format, pfd) == 0)
                {
                    return 0;
                }
            }
            // A second call on the same window finds the format already set; SetPixelFormat then
            // fails and this method returns 0 before creating a context.
            m_hglrc = Module1.wglCreateContext(hdc);
            if (m_hglrc == null)
            {
                return 0;
            }
            // Nonzero means the new context is current on this thread.
            return Module1.wglMakeCurrent(hdc, m_hglrc);
        }

        /// <summary>
        /// Builds 96 display lists from character 32 on, starting at @base, for BitmapOutput.
        /// </summary>
        public void BuildFont()
        {
            // Reserves lists for character codes 32 to 127; glGenLists returns 0 if it cannot
            // reserve them.
            @base = Module1.glGenLists(96);
            HFONT__* font;
            // Height -12 picks the character height; 400 is FW_NORMAL, 0 ANSI_CHARSET, 4
            // OUT_TT_PRECIS, 4 ANTIALIASED_QUALITY and 49 FF_MODERN | FIXED_PITCH.
            fixed (char* face = "Courier New")
            {
                // Tripled zero arguments leave width, escapement, orientation, italic, underline
                // and strikeout at their defaults.
                font = Module1.CreateFontW(-12, 0, 0, 0, 400, 0, 0, 0, 0, 4, 0, 4, 49, face);
            }
            // The font must be selected into the DC while wglUseFontBitmapsW builds the glyph
            // bitmaps. The previous object is then restored so the font can be deleted; the lists
            // keep the bitmaps.
            void* oldfont = Module1.SelectObject(m_hDC, font);
            Module1.wglUseFontBitmapsW(m_hDC, 32, 96, @base);
            Module1.SelectObject(m_hDC, oldfont);
            Module1.DeleteObject(font);
        }

        /// <summary>
        /// Builds the window and GL state first, through CreateOpenGLWindow, and only then sets the
        /// display defaults. Measured and simulated curves start visible in position mode with a
        /// black background, measured green, simulated red, FST yellow and FSL magenta, and a ±1
        /// user scale.
        /// </summary>
        public COpenGLPlot( Panel parent ,int iWidth, int iHeight)
        {
            ParentForm = parent;
            CreateOpenGLWindow(iWidth, iHeight);
            // CreateOpenGLWindow and ReSizeGL have already stored these sizes; they are set again
            // here with the same values.
            this.pheigth = iHeight;
            this.pwidth = iWidth;
            // poff 18 gives a 32.4-pixel left margin (18 × 1.8) and an 18-pixel bottom margin in
            // the DoPoint* mappers.
            this.poff = 18;
            NumberOfAdditionalFiles = 0;
            DoF = 1;
            DoM = 1;
            DoMA = 0;
            DoFST = 0;
            DoFSL = 0;
            DoFiles = 1;
            DoMRange = 0;
            DoTime = 0;
            DoTargetFunction = 0;
            DoTargetPoint = 0;
            TheMessages = 0;
            ColorA= 0f;
            ColorR= 0f;
            ColorG= 0f;
            ColorB= 0f;

            ColorA1= 0f;
            ColorR1= 0f;
            ColorG1= 1f;
            ColorB1= 0f;

            ColorA2= 0f;
            ColorR2= 1f;
            ColorG2= 0f;
            ColorB2= 0f;

            ColorA3= 0f;
            ColorR3= 1f;
            ColorG3= 1f;
            ColorB3= 0f;

            ColorA4= 0f;
            ColorR4= 1f;
            ColorG4= 0f;
            ColorB4= 1f;

            // Colour sets 5 to 8 start as grey; alpha only matters for the background, set 0.
            ColorA5= 0.5f;
            ColorR5= 0.5f;
            ColorG5= 0.5f;
            ColorB5= 0.5f;

            ColorA6= 0.7f;
            ColorR6= 0.7f;
            ColorG6= 0.7f;
            ColorB6= 0.7f;

            ColorA7= 0.7f;
            ColorR7= 0.7f;
            ColorG7= 0.7f;
            ColorB7= 0.7f;

            ColorA8= 0.7f;
            ColorR8= 0.7f;
            ColorG8= 0.7f;
            ColorB8= 0.7f;

            MeaLineW=2.0f;         
            MeaLineWA = 3.0f; 
            SimLineW=2.0f;         
            FSTLineW=1.0f;         
            FSLLineW=1.0f;         
            TargetFLineW = 1.0f;         
            TargetPLineW = 1.0f;         

             UFxmax = 1.0;
             UFxmin = -1.0;
             UFymax = 1.0;
             UFymin = -1.0;
             Usxmax = 1.0;
             Usxmin = -1.0;
             Usymax = 1.0;
             Usymin = -1.0;
             // Used as the target divisors only under UserScale until the first scaled draw
             // replaces them with the data maxima.
             UTargetFmax = 50.0;
             UTargetPmax = 5.0;
             AccuracyBound = 5.0f;
             // Only stored and replaced by the Set_FileName methods; no method shown here reads
             // them.
             File1 = "DesignStart.dat";
             File2 = "DesignTarget.dat";
             File3 = "DesignTargetMF.dat";
            UserScale = false;
            // Lets the first DoScale with data copy the automatic extents into the U* fields.
            FristUserScale = true;
        }

        private void DestroyPlot()
        {
            this.DestroyOpenGLWindow();
        }

        /// <summary>
        /// MarshalAs U1 makes the flag a one-byte bool for native callers.
        /// </summary>
        public void Set_UserScale([MarshalAs(UnmanagedType.U1)] bool bvalue)
        {
            this.UserScale = bvalue;
        }

        /// <summary>
        /// Stores the host's pointer as given; the array must hold nine doubles for every point of
        /// every main and additional file, and must stay valid for every Draw.
        /// </summary>
        public void Set_MeaData(double* pointer)
        {
            this.optidata = pointer;
        }

        /// <summary>
        /// Same layout and lifetime rules as Set_MeaData, but only the main files' points are read
        /// from it.
        /// </summary>
        public void Set_SimData(double* pointer)
        {
            this.resultdata = pointer;
        }

        /// <summary>
        /// Needs one direction code per main and additional file.
        /// </summary>
        public void Set_MeainfoD(int* pointer)
        {
            this.TargetDirectionPerFile = pointer;
        }

        /// <summary>
        /// Needs one count per main and additional file; DoScale reads NumberOfFiles +
        /// NumberOfAdditionalFiles entries.
        /// </summary>
        public void Set_MeainfoN(int* pointer)
        {
            this.PointsPerFile = pointer;
        }

        public void Set_MeainfoF(int ivalue)
        {
            this.NumberOfFiles = ivalue;
        }

        public void Set_MeainfoA(int ivalue)
        {
            this.NumberOfAdditionalFiles = ivalue;
        }

        public void Set_Logfile(_iobuf* FPOINTER)
        {
            this.LOGFILE = FPOINTER;
        }

        /// <summary>
        /// The Set_ methods with one int store a display flag; the change shows up on the next
        /// Draw.
        /// </summary>
        public void Set_M(int ivalue)
        {
            this.DoM = ivalue;
        }

        public void Set_MA(int ivalue)
        {
            this.DoMA = ivalue;
        }

        public void Set_F(int ivalue)
        {
            this.DoF = ivalue;
        }

        public void Set_FST(int ivalue)
        {
            this.DoFST = ivalue;
        }

        public void Set_FSL(int ivalue)
        {
            this.DoFSL = ivalue;
        }

        public void Set_RANGE(int ivalue)
        {
            this.DoMRange = ivalue;
        }



        public void   Set_Files(int ivalue)
        {
           DoFiles = ivalue;
        }

        public void Set_Time(int ivalue)
        {
            this.DoTime = ivalue;
        }

        /// <summary>
        /// This overload sets the target-function colour from 0–255 channels, while the int
        /// overload below sets its display flag; for example 128 becomes 128/255 ≈ 0.502.
        /// </summary>
        public void Set_TargetF(float a, float r, float g, float b)
        {
            this.ColorA7 = (float)((double)a / 255);
            this.ColorR7 = (float)((double)r / 255);
            this.ColorG7 = (float)((double)g / 255);
            this.ColorB7 = (float)((double)b / 255);
        }

        public void Set_TargetF(int ivalue)
        {
            this.DoTargetFunction = ivalue;
        }

        /// <summary>
        /// Target-point colour from 0–255 channels; the int overload sets the flag instead.
        /// </summary>
        public void Set_TargetP(float a, float r, float g, float b)
        {
            this.ColorA8 = (float)((double)a / 255);
            this.ColorR8 = (float)((double)r / 255);
            this.ColorG8 = (float)((double)g / 255);
            this.ColorB8 = (float)((double)b / 255);
        }

        public void Set_TargetP(int ivalue)
        {
            this.DoTargetPoint = ivalue;
        }

        /// <summary>
        /// The Set_ methods taking a double change the user extents; they affect drawing only when
        /// UserScale is true, and the first scaled draw with data overwrites them.
        /// </summary>
        public void Set_Fxmax(double value)
        {
            this.UFxmax = value;
        }

        public void Set_Fxmin(double value)
        {
            this.UFxmin = value;
        }

        public void Set_Fymax(double value)
        {
            this.UFymax = value;
        }

        public void Set_Fymin(double value)
        {
            this.UFymin = value;
        }

        public void Set_sxmax(double value)
        {
            this.Usxmax = value;
        }

        public void Set_sxmin(double value)
        {
            this.Usxmin = value;
        }

        public void Set_symax(double value)
        {
            this.Usymax = value;
        }

        public void Set_symin(double value)
        {
            this.Usymin = value;
        }

        public void Set_TargetFmax(double value)
        {
            this.UTargetFmax = value;
        }

        public void Set_TargetPmax(double value)
        {
            this.UTargetPmax = value;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Get_UserScale()
        {
            return this.UserScale;
        }

        /// <summary>
        /// Returns the user extents, which equal the data extents once the first scaled draw with
        /// data has run, unless the host changed them.
        /// </summary>
        public double Get_Fxmax()
        {
            return this.UFxmax;
        }

        public double Get_Fxmin()
        {
            return this.UFxmin;
        }

        public double Get_Fymax()
        {
            return this.UFymax;
        }

        public double Get_Fymin()
        {
            return this.UFymin;
        }

        public double Get_sxmax()
        {
            return this.Usxmax;
        }

        public double Get_sxmin()
        {
            return this.Usxmin;
        }

        public double Get_symax()
        {
            return this.Usymax;
        }

        public double Get_symin()
        {
            return this.Usymin;
        }

        public double Get_TargetFmax()
        {
            return this.UTargetFmax;
        }

        public double Get_TargetPmax()
        {
            return this.UTargetPmax;
        }

        /// <summary>
        /// Converts 0–255 channels to the 0–1 range used by glClearColor; only this colour set uses
        /// its alpha.
        /// </summary>
        public void Set_Background(float a, float r, float g, float b)
        {
            this.ColorA = (float)((double)a / 255);
            this.ColorR = (float)((double)r / 255);
            this.ColorG = (float)((double)g / 255);
            this.ColorB = (float)((double)b / 255);
        }

        /// <summary>
        /// Each Set_*Force method fills one colour set in the same way, dividing each channel by
        /// 255.
        /// </summary>
        public void Set_MeaForce(float a, float r, float g, float b)
        {
            this.ColorA1 = (float)((double)a / 255);
            this.ColorR1 = (float)((double)r / 255);
            this.ColorG1 = (float)((double)g / 255);
            this.ColorB1 = (float)((double)b / 255);
        }

        public void Set_SimForce(float a, float r, float g, float b)
        {
            this.ColorA2 = (float)((double)a / 255);
            this.ColorR2 = (float)((double)r / 255);
            this.ColorG2 = (float)((double)g / 255);
            this.ColorB2 = (float)((double)b / 255);
        }

        public void Set_FSTForce(float a, float r, float g, float b)
        {
            this.ColorA3 = (float)((double)a / 255);
            this.ColorR3 = (float)((double)r / 255);
            this.ColorG3 = (float)((double)g / 255);
            this.ColorB3 = (float)((double)b / 255);
        }

        public void Set_FSLForce(float a, float r, float g, float b)
        {
            this.ColorA4 = (float)((double)a / 255);
            this.ColorR4 = (float)((double)r / 255);
            this.ColorG4 = (float)((double)g / 255);
            this.ColorB4 = (float)((double)b / 255);
        }

        public void Set_RangeForce(float a, float r, float g, float b)
        {
            this.ColorA5 = (float)((double)a / 255);
            this.ColorR5 = (float)((double)r / 255);
            this.ColorG5 = (float)((double)g / 255);
            this.ColorB5 = (float)((double)b / 255);
        }

        public void Set_AdditForce(float a, float r, float g, float b)
        {
            this.ColorA6 = (float)((double)a / 255);
            this.ColorR6 = (float)((double)r / 255);
            this.ColorG6 = (float)((double)g / 255);
            this.ColorB6 = (float)((double)b / 255);
        }

        /// <summary>
        /// The argument order differs from the field order: a measured, r simulated, g FST, b FSL,
        /// d accuracy bound, c additional measured, e target function, f target point.
        /// Get_LineWidth uses the same mapping, so the values survive a round trip.
        /// </summary>
        public void Set_LineWidth(float a, float r, float g, float b, float d, float c, float e, float f)
        {
            this.MeaLineW=a;
            this.MeaLineWA = c;
            this.SimLineW=r;
            this.FSTLineW=g;
            this.FSLLineW=b;
            this.AccuracyBound=d;
            this.TargetFLineW = e;
            this.TargetPLineW = f;
        }
        public void Set_FileName1(string s)
        {
            this.File1 = s;
        }

        public void Set_FileName2(string s)
        {
            this.File2 = s;
        }

        public void Set_FileName3(string s)
        {
            this.File3 = s;
        }


        /// <summary>
        /// Writes through all eight pointers, so none may be null.
        /// </summary>
        public void Get_LineWidth(float* a, float* r, float* g, float* b, float* d, float* c, float* e, float* f)
        {
            *a= this.MeaLineW;
            *c = this.MeaLineWA;
            *r = this.SimLineW;
            *g = this.FSTLineW;
            *b = this.FSLLineW;
            *d= this.AccuracyBound;
            *e = this.TargetFLineW;
            *f = this.TargetPLineW;
        }

        public int Get_M()
        {
            return this.DoM;
        }

        public int Get_MA()
        {
            return this.DoMA;
        }

        public int Get_F()
        {
            return this.DoF;
        }

        public int Get_FST()
        {
            return this.DoFST;
        }

        public int Get_FSL()
        {
            return this.DoFSL;
        }

        public int Get_RANGE()
        {
            return this.DoMRange;
        }

        public int Get_Time()
        {
            return this.DoTime;
        }

        public int Get_TargetF()
        {
            return this.DoTargetFunction;
        }

        public int Get_TargetP()
        {
            return this.DoTargetPoint;
        }


        public int Get_Files()
        {
            return this.DoFiles;
        }

        /// <summary>
        /// Renders one frame and returns 1. The position-mode curves and the time-mode curves
        /// exclude each other through DoTime, and the target curves appear only in time mode.
        /// </summary>
        public int Draw()
        {
            // 16640 is the colour plus depth buffer bits, cleared to the current background.
            Module1.glClearColor(this.ColorR, this.ColorG, this.ColorB, this.ColorA);
            // 16640 is GL_COLOR_BUFFER_BIT | GL_DEPTH_BUFFER_BIT.
            Module1.glClear(16640);
            // Resets whichever matrix is current on entry; after the first Draw that is the
            // projection matrix.
            Module1.glLoadIdentity();

            Module1.glViewport(0, 0, this.pwidth, this.pheigth);
            // 5889 is GL_PROJECTION. The orthographic projection that follows maps one unit to one
            // pixel, with the origin at the bottom-left corner, and replaces the perspective from
            // ReSizeGL.
            Module1.glMatrixMode(5889);
            Module1.glLoadIdentity();
            // glOrthographic

            Module1.glOrtho(0, this.pwidth, 0, this.pheigth, 0, this.pheigth);

            // Point size only affects point primitives; the curves here are line strips.
            Module1.glPointSize(6.0f);

            // 2848 is GL_LINE_SMOOTH; switching it off leaves the lines without antialiasing.
            Module1.glDisable(2848);

            // Must come before any plotting, because every DoPoint* call divides by the deltas
            // computed here, and the time plots use tmin and tmax.
            DoScale();
            DoFrame();
            
            // In position mode each family is drawn for direction 1, the upper panel, and then
            // direction 2, the lower panel; the colour is set just before each family.
            if( DoM != 0 && DoTime == 0 )
            {
                Module1.glColor3f(ColorR1, ColorG1, ColorB1);
                DoPlotMea(1, 1.0f);
                DoPlotMea(2, 1.0f);
            }

            if (DoMA != 0 && DoTime == 0)
            {
                Module1.glColor3f(ColorR6, ColorG6, ColorB6);
                DoPlotMeaA(1, 1.0f);
                DoPlotMeaA(2, 1.0f);
            }


            if (DoMRange != 0 && DoTime == 0)
            {
                Module1.glColor3f(ColorR5, ColorG5, ColorB5);
                // Draws the measured curve scaled up and down by AccuracyBound percent. With the
                // default 5, the factors are 1.05 and 0.95, and DoPlotMea halves the line width
                // for both.
                DoPlotMea(1, (float)(AccuracyBound * 0.01f + 1.0));
                DoPlotMea(1, (float)(1.0 - AccuracyBound * 0.01f));
                DoPlotMea(2, (float)(AccuracyBound * 0.01f + 1.0));
                DoPlotMea(2, (float)(1.0 - AccuracyBound * 0.01f));
            }

            if (DoF != 0 && DoTime == 0)
            {
                Module1.glColor3f(ColorR2, ColorG2, ColorB2);
                DoPlotSimF(1);
                DoPlotSimF(2);
            }

            if (DoFST != 0 && DoTime == 0)
            {
                Module1.glColor3f(ColorR3, ColorG3, ColorB3);
                DoPlotSimFST(1);
                DoPlotSimFST(2);
            }

            if( DoFSL != 0 && DoTime == 0 )
            {
                Module1.glColor3f( ColorR4, ColorG4, ColorB4 );
                DoPlotSimFSL(1);
                DoPlotSimFSL(2);
            }

            // Each time-mode method sets its own colour and line width, and replaces the position
            // extents with the sample-index range.
            if (DoTime != 0)
            { 
                  if (DoM != 0)
                  {
                      DoPlotTimeMea(1);
                      DoPlotTimeMea(2);
                  }

                  if (DoMA != 0)
                  {
                      DoPlotTimeMeaA(1);
                      DoPlotTimeMeaA(2);
                  }

                  if (DoF != 0)
                  {
                      DoPlotTimeSim(1);
                      DoPlotTimeSim(2);
                  }

                  if (DoFST != 0)
                  {
                      DoPlotTimeSimFST(1);
                      DoPlotTimeSimFST(2);
                  }

                  if (DoFSL != 0)
                  {
                      DoPlotTimeSimFSL(1);
                      DoPlotTimeSimFSL(2);
                  }

                  // DoPlotTimeTarget draws one curve per flag: direction 1 draws the
                  // target-function values, direction 2 the target-point values.
                  if (DoTargetFunction != 0)
                  {
                      DoPlotTimeTarget(1);
                  }
                  if (DoTargetPoint != 0)
                  {
                      DoPlotTimeTarget(2);
                  }

            }

            // glFinish waits until rendering completes, so the back buffer is complete before the
            // swap and before GeneratePicture reads it.
            Module1.glFlush();
            Module1.glFinish();
            Module1.SwapBuffers(m_hDC);

            // Always 1; failures in the GL calls are not reported.
            return 1;
        }

        /// <summary>
        /// Clears the window to the background colour and swaps without plotting anything.
        /// </summary>
        public int Draw0()
        {
            Module1.glClearColor(this.ColorR, this.ColorG, this.ColorB, this.ColorA);
            Module1.glClear(16640);
            Module1.glLoadIdentity();

            Module1.glViewport(0, 0, this.pwidth, this.pheigth);
            Module1.glMatrixMode(5889);
            Module1.glLoadIdentity();
            // glOrthographic

            Module1.glOrtho(0, this.pwidth, 0, this.pheigth, 0, this.pheigth);

            Module1.glPointSize(6.0f);
            // The colour set here only affects drawing that happens after this call.
            Module1.glColor3f(0.0f, 1.0f, 0.0f);
            Module1.glFlush();
            Module1.glFinish();
            Module1.SwapBuffers(m_hDC);

            return 1;
        }

        /// <summary>
        /// Maps a point of the upper (x) plot to pixels. The x term reduces to 2(x−sxmin)/sxdelta,
        /// running from 0 to 2, then scaled by 0.46·width plus a 32.4-pixel margin. The y term
        /// spans 0.45·height above poff + height/2. Example: width 500, sxmin 0, sxdelta 10 and x 5
        /// give 1·0.46·500 + 32.4 = 262.4.
        /// </summary>
        public void DoPointFX(double x, double y)
        {
            double xrange, yrange, left_offset, xdelta, ydelta, height;

            // The value axis uses the Fx extents and the position axis the sx extents; DoScale
            // computed both.
            ydelta = Fxdelta;
            yrange = Fxrange;
            height = this.pheigth;
            left_offset = this.poff;
            xdelta = sxdelta;
            xrange = sxrange;
            Module1.glVertex2d((x * 2 / xdelta + 1 - xrange / xdelta) * 0.46 * this.pwidth + left_offset * 1.8, (y * 2.0 / ydelta + 1 - yrange / ydelta) * 0.45 * height * 0.5 + left_offset + height * 0.5);

        }

        /// <summary>
        /// Same mapping as DoPointFX, but it uses the y extents and places the value band in the
        /// lower half. With height 400, values from Fymin to Fymax land between 18 and 198 pixels.
        /// </summary>
        public void DoPointFY(double x, double y)
        {
            double xrange, yrange, left_offset, xdelta, ydelta;

            ydelta = Fydelta;
            yrange = Fyrange;
            left_offset = this.poff;
            xdelta = sydelta;
            xrange = syrange;
            Module1.glVertex2d((x * 2 / xdelta + 1 - xrange / xdelta) * 0.46 * this.pwidth + left_offset * 1.8, (y * 2.0 / ydelta + 1 - yrange / ydelta) * 0.45 * this.pheigth * 0.5 + left_offset);
        }

        /// <summary>
        /// Upper-panel mapping for target-function values. y runs from 0 at height/2 + 18 up to
        /// TargetFmax at 0.45·height above that, so negative values fall below the panel's base.
        /// The x axis is the time range while time mode is on.
        /// </summary>
        public void DoPointTX(double x, double y)
        {
            double xrange, left_offset, xdelta, ydelta;

            ydelta = this.pheigth;

            left_offset = this.poff;
            xdelta = sxdelta;
            xrange = sxrange;
            Module1.glVertex2d((x * 2 / xdelta + 1 - xrange / xdelta) * 0.46 * this.pwidth + left_offset * 1.8, y * 2.0 / this.TargetFmax * 0.45 * ydelta * 0.5 + left_offset + ydelta * 0.5);

        }

        /// <summary>
        /// Lower-panel mapping for target-point values: y from 0 to TargetPmax maps to 18 through
        /// 18 + 0.45·height.
        /// </summary>
        public void DoPointTY(double x, double y)
        {
            double xrange, left_offset,  xdelta;
            left_offset = this.poff;
            xdelta = sydelta;
            xrange = syrange;
            Module1.glVertex2d((x * 2 / xdelta + 1 - xrange / xdelta) * 0.46 * this.pwidth + left_offset * 1.8, y * 2.0 / this.TargetPmax * 0.45 * this.pheigth * 0.5 + left_offset);
        }

        /// <summary>
        /// Computes every extent used by the DoPoint* mappers from the current data and flags. It
        /// walks the main files, then the visible additional files, nine doubles per point, and
        /// clamps degenerate deltas to 1.
        /// </summary>
        public void DoScale()
        {
            double maxx = 0.0, minx = 0.0, maxy = 0.0, miny = 0.0;
            double posx, posy;
            int i = 0;
            int j;
            int j2;
            int dir;
            int flagx = 0;
            int flagy = 0;
            // Resets the width left by the previous frame's last curve.
            Module1.glLineWidth(1.0f);
            // The target maxima restart at 0 on each call; under UserScale the user values replace
            // them right after.
            tmin = 0.0;
            tmax = 0.0;
            TargetFmax = 0.0;
            TargetPmax = 0.0;
            TheMessages = 0;
            // Scans every file's point count, additional files included, so the time axis covers
            // the longest file even when additional files are hidden.
            int NumberTotal = this.NumberOfFiles + this.NumberOfAdditionalFiles;
            if (0 < NumberTotal)
            {
                int* tmax_ptr = this.PointsPerFile;
                int remaining = NumberTotal;
                do
                {
                   // Example: counts {3, 7, 5} leave tmax at 7, so tdelta is 7 and trange is 7.
                   if( *tmax_ptr > tmax) tmax = *tmax_ptr;
                    tmax_ptr = tmax_ptr + 1;
                    remaining = remaining - 1;
                }
                while (remaining > 0);
            }
            // The user values are copied before the loop. Under UserScale the loop below only sets
            // flagx and flagy and never changes an extent.
            if (UserScale)
            {
                Fxmax = UFxmax;
                Fxmin = UFxmin;
                Fymax = UFymax;
                Fymin = UFymin;
                sxmax = Usxmax;
                sxmin = Usxmin;
                symax = Usymax;
                symin = Usymin;
                TargetFmax = UTargetFmax;
                TargetPmax = UTargetPmax;
            }
            // i indexes optidata and resultdata together and advances nine doubles per point, so
            // it ends at the start of the additional files.
            j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    j2 = 0;
                    if (0 < PointsPerFile[j])
                    {
                        do
                        {
                            // The position is read for every point, but it enters the sx or sy
                            // extents only if the file's direction code includes that axis.
                            posx = optidata[i];
                            posy = optidata[i + 1];
                            // Codes other than 1, 2 or 3 add nothing to either extent, but the
                            // target maxima below still include the point.
                            dir = TargetDirectionPerFile[j];
                            if (dir == 1 || dir == 3)
                            {
                                //userscale-----------------------------------------
                                maxx = optidata[i + 3];
                                // The value extent starts from the measured value and widens to
                                // cover each simulated family that is shown. Hidden families do
                                // not stretch the scale.
                                minx = maxx;
                                if (DoF != 0)
                                {
                                    maxx = mymax(maxx, resultdata[i]);
                                    minx = mymin(minx, resultdata[i]);
                                }
                                if (DoFST != 0)
                                {
                                    maxx = mymax(maxx, resultdata[i + 3]);
                                    minx = mymin(minx, resultdata[i + 3]);
                                }
                                if (DoFSL != 0)
                                {
                                    maxx = mymax(maxx, resultdata[i + 4]);
                                    minx = mymin(minx, resultdata[i + 4]);
                                }
                                //---------------------------------------------------------------
                                if (0 == flagx)
                                {
                                    // The first point with an x direction seeds the extents, so
                                    // they come from the data and not from zero.
                                    flagx = 1;
                                    if (false == UserScale)
                                    {
                                        Fxmax = maxx;
                                        Fxmin = minx;
                                        sxmax = posx;
                                        sxmin = posx;
                                    }
                                }
                                else if (false == UserScale)
                                {
                                    // Example: seeded at Fxmax 4 and Fxmin 2, a later point
                                    // spanning 1 to 3 widens only the minimum, giving 4 and 1.
                                    if (maxx > Fxmax) Fxmax = maxx;
                                    if (minx < Fxmin) Fxmin = minx;
                                    if (posx > sxmax) sxmax = posx;
                                    if (posx < sxmin) sxmin = posx;
                                }
                            }

                            if (dir == 2 || dir == 3)
                            {
                                //userscale-----------------------
                                maxy = optidata[i + 4];
                                // Same widening for the y pair, using measured slot 4 and
                                // simulated slots 1, 5 and 6.
                                miny = maxy;
                                if (DoF != 0)
                                {
                                    maxy = mymax(maxy, resultdata[i + 1]);
                                    miny = mymin(miny, resultdata[i + 1]);
                                }
                                if (DoFST != 0)
                                {
                                    maxy = mymax(maxy, resultdata[i + 5]);
                                    miny = mymin(miny, resultdata[i + 5]);
                                }
                                if (DoFSL != 0)
                                {
                                    maxy = mymax(maxy, resultdata[i + 6]);
                                    miny = mymin(miny, resultdata[i + 6]);
                                }
                                //---------------------------------------------------------------
                                if (0 == flagy)
                                {
                                    flagy = 1;
                                    if (false == UserScale)
                                    {
                                        Fymax = maxy;
                                        Fymin = miny;
                                        symax = posy;
                                        symin = posy;
                                    }
                                }
                                else if (false == UserScale)
                                {
                                    if (maxy > Fymax) Fymax = maxy;
                                    if (miny < Fymin) Fymin = miny;
                                    if (posy > symax) symax = posy;
                                    if (posy < symin) symin = posy;
                                }
                            }

                            // The target maxima only ever grow from 0.0; one left at 0 is set
                            // to 1 below, as DoPointTX/TY divide by it.
                            if (false == UserScale)
                            {
                                // Includes every point, whatever its direction code; values are
                                // not compared against the opposite sign, so an all-negative
                                // target stays at 0 and is then clamped to 1.
                                double opty = resultdata[i + 8];
                                if( opty  > TargetPmax ) TargetPmax=opty;
                                double optx = optidata[i + 8];
                                if( optx  > TargetFmax ) TargetFmax=optx;
                            }

                            // Nine doubles per point; every array walk in this class uses this
                            // stride.
                            i = i + 9;
                            j2 = j2 + 1;

                        } while (j2 < PointsPerFile[j]);
                    }
                    j = j + 1;
                } while (j < NumberOfFiles);
            }
            // Additional files follow the main files in PointsPerFile, TargetDirectionPerFile and
            // optidata, so i carries on from where the main loop stopped; the additional plots
            // start there. Hidden additional files do not enter the scale.
            this.JRange = i;
            // The additional files are scanned only when DoMA is nonzero; otherwise i is not
            // advanced past them.
            int firstAdditional = this.NumberOfFiles;
            // The condition on DoMA is checked on every pass, so a zero flag skips the whole loop.
            for (j = firstAdditional; j < firstAdditional + this.NumberOfAdditionalFiles && 0 != this.DoMA; j = j + 1)
            {
                j2 = 0;
                if (0 < PointsPerFile[j])
                {
                    do
                    {
                        posx = optidata[i];
                        posy = optidata[i + 1];
                        dir = TargetDirectionPerFile[j];
                        if (dir == 1 || dir == 3)
                        {
                            // For additional files only the measured value counts, with no
                            // simulated values, because resultdata is read only for the main
                            // files.
                            maxx = optidata[i + 3];
                            minx = maxx;
                            if (flagx == 0)
                            {
                                flagx = 1;
                                if (false == UserScale)
                                {
                                    Fxmax = maxx;
                                    Fxmin = minx;
                                    sxmax = posx;
                                    sxmin = posx;
                                }
                            }
                            else if (false == UserScale)
                            {
                                if (maxx > Fxmax)
                                {
                                    Fxmax = maxx;
                                }
                                if (minx < Fxmin)
                                {
                                    Fxmin = minx;
                                }
                                if (posx > sxmax)
                                {
                                    sxmax = posx;
                                }
                                if (posx < sxmin)
                                {
                                    sxmin = posx;
                                }
                            }
                        }
                        if (dir == 2 || dir == 3)
                        {
                            maxy = optidata[i + 4];
                            miny = maxy;
                            if (flagy == 0)
                            {
                                flagy = 1;
                                if (false == UserScale)
                                {
                                    Fymax = maxy;
                                    Fymin = miny;
                                    symax = posy;
                                    symin = posy;
                                }
                            }
                            else if (false == UserScale)
                            {
                                if (maxy > Fymax)
                                {
                                    Fymax = maxy;
                                }
                                if (miny < Fymin)
                                {
                                    Fymin = miny;
                                }
                                if (posy > symax)
                                {
                                    symax = posy;
                                }
                                if (posy < symin)
                                {
                                    symin = posy;
                                }
                            }
                        }
                        i = i + 9;
                        j2 = j2 + 1;
                    }
                    while (j2 < PointsPerFile[j]);
                }
            }
            // delta is the span max−min and range is the sum min+max. The mappers use both in
            // 2x/delta + 1 − range/delta, which equals 2(x−min)/delta.
            this.Fxdelta = this.Fxmax - this.Fxmin;
            this.Fydelta = this.Fymax - this.Fymin;
            this.sxdelta = this.sxmax - this.sxmin;
            this.sydelta = this.symax - this.symin;
            this.Fxrange = this.Fxmin + this.Fxmax;
            this.Fyrange = this.Fymin + this.Fymax;
            this.sxrange = this.sxmin + this.sxmax;
            this.syrange = this.symin + this.symax;
            // tmin is 0, so trange and tdelta both equal tmax.
            this.trange = this.tmin + this.tmax;
            this.tdelta = this.tmax - this.tmin;


            // A span below 1E-12, such as a single point or all-equal values, becomes 1 so the
            // mappers never divide by zero. Example: min = max = 2 gives delta 1 and range 4; the
            // value 2 then maps to 2·2 + 1 − 4 = 1, the centre.
            if (Math.Abs(this.Fxdelta) < 1E-12)
            {
                this.Fxdelta = 1.0;
            }
            if (Math.Abs(this.Fydelta) < 1E-12)
            {
                this.Fydelta = 1.0;
            }
            if (Math.Abs(this.sxdelta) < 1E-12)
            {
                this.sxdelta = 1.0;
            }
            if (Math.Abs(this.sydelta) < 1E-12)
            {
                this.sydelta = 1.0;
            }
            // Target maxima left at 0 become 1, so a target curve of zeros still has a divisor.
            if (Math.Abs(this.TargetFmax) < 1E-12)
            {
                this.TargetFmax = 1.0;
            }
            if (Math.Abs(this.TargetPmax) < 1E-12)
            {
                this.TargetPmax = 1.0;
            }
            // Only on the first scaling with data are the automatic limits copied into the user
            // values, so a later switch to UserScale starts from the data extent and not from the
            // ±1 defaults.
            if (this.FristUserScale && NumberTotal > 0)
            {

                // Copies the extents after clamping, so the U* fields never hold a zero span from
                // the first scaled draw.
                this.UFxmax = this.Fxmax;
                this.UFxmin = this.Fxmin;
                this.UFymax = this.Fymax;
                this.UFymin = this.Fymin;
                this.Usxmax = this.sxmax;
                this.Usxmin = this.sxmin;
                this.Usymax = this.symax;
                this.Usymin = this.symin;
                this.UTargetFmax = TargetFmax;
                this.UTargetPmax = TargetPmax;
                // From here on only the Set_ methods change the user extents.
                this.FristUserScale = false;

            }
        }

        /// <summary>
        /// Draws the measured values of the main files, one line strip per file, scaled by factor.
        /// Points of files whose code lacks the requested direction are skipped, but i still
        /// advances so the arrays stay aligned.
        /// </summary>
        public void DoPlotMea(int idir, float factor)
        {
            Module1.glLineWidth(this.MeaLineW);
            // Any factor more than 0.001 away from 1 is treated as an accuracy-band curve and
            // drawn at half width.
            if (factor > 1.001 || factor < 0.999)
            { Module1.glLineWidth(this.MeaLineW * 0.5f); }
            int i = 0;
            int j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    // 3 is GL_LINE_STRIP: consecutive vertices of one file are joined, and
                    // separate files are never joined.
                    Module1.glBegin(3);
                    int j2 = 0;
                    if (j2 < this.PointsPerFile[j])
                    {
                        do
                        {
                            int iTargetTransdirPerfile = TargetDirectionPerFile[j];
                            if (idir == 1)
                            {
                                if (iTargetTransdirPerfile == 1 || iTargetTransdirPerfile == 3)
                                {
                                    DoPointFX(this.optidata[i], this.optidata[i + 3] * factor);
                                }
                            }
                            else if (idir == 2)
                            {
                                if (iTargetTransdirPerfile == 2 || iTargetTransdirPerfile == 3)
                                {
                                    DoPointFY(this.optidata[i + 1], this.optidata[i + 4] * factor);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }
                        while (j2 < this.PointsPerFile[j]);
                    }
                    Module1.glEnd();
                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }
            // Stores where the main files end in optidata, as DoScale does; DoPlotMeaA and
            // DoPlotTimeMeaA start the additional files from this offset.
            this.JRange = i;
        }


        /// <summary>
        /// Draws the additional files' measured values, starting at JRange. Draw calls it only
        /// after DoScale, and DoPlotMea has set JRange to the same offset by then.
        /// </summary>
        public void DoPlotMeaA(int idir, float factor)
        {
            Module1.glLineWidth(this.MeaLineWA);
            // The band-width override uses MeaLineW, not MeaLineWA; Draw always passes factor 1.0
            // here.
            if (factor > 1.001 || factor < 0.999)
            { Module1.glLineWidth(this.MeaLineW * 0.5f); }        
            // JRange, set by DoScale, is where the main files end in optidata.
            int offset = this.JRange;

            int j;
            int j2;

            int i = this.NumberOfFiles;

            // Additional files are the entries after the first NumberOfFiles in PointsPerFile and
            // TargetDirectionPerFile.
            for (j = i; j < this.NumberOfAdditionalFiles + i; j = j + 1)
            {

                Module1.glBegin(3);
                j2 = 0;
                if (j2 < this.PointsPerFile[j])
                {
                    do
                    {
                        int iTargetTransdirPerfile = TargetDirectionPerFile[j];
                        if (idir == 1)
                        {
                            if (iTargetTransdirPerfile == 1 || iTargetTransdirPerfile == 3)
                            {
                                DoPointFX(optidata[offset], optidata[offset + 3] * factor);
                            }
                        }
                        else if (idir == 2)
                        {
                            if (iTargetTransdirPerfile == 2 || iTargetTransdirPerfile == 3)
                            {
                                DoPointFY(optidata[offset + 1], optidata[offset + 4] * factor);
                            }
                        }
                        offset =offset + 9;
                        j2 = j2 + 1;

                    } while (j2 < this.PointsPerFile[j]);

                }

                Module1.glEnd();
            }
        }


        /// <summary>
        /// Draws simulated values against position for every main file, whatever its direction
        /// code. Slots 0 and 1 of resultdata pair with the positions in optidata slots 0 and 1.
        /// </summary>
        public void DoPlotSimF(int idir)
        {
            Module1.glLineWidth(this.SimLineW);
            int i = 0;
            int j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);
                    int j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {
                        do
                        {
                            // Any idir other than 1 or 2 emits no vertices, but the strips are
                            // still begun and ended.
                            if (idir == 1)
                            {
                                DoPointFX(this.optidata[i], this.resultdata[i]);
                            }
                            else
                            {
                                if (idir == 2)
                                {
                                    DoPointFY(this.optidata[i + 1], this.resultdata[i + 1]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }
                        while (j2 < this.PointsPerFile[j]);
                    }
                    Module1.glEnd();
                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }
        }

        /// <summary>
        /// Same walk as DoPlotSimF, reading resultdata slot 3 for x and slot 5 for y.
        /// </summary>
        public void DoPlotSimFST(int idir)
        {

            Module1.glLineWidth(this.FSTLineW);
            int i = 0;
            int j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);


                    int j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {

                        do
                        {
                            if (idir == 1)
                            {

                                DoPointFX(this.optidata[i], this.resultdata[i + 3]);
                            }
                            else
                            {
                                if (idir == 2)
                                {

                                    DoPointFY(this.optidata[i + 1], this.resultdata[i + 5]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }

                        while (j2 < this.PointsPerFile[j]);

                    }

                    Module1.glEnd();

                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }

        }

        /// <summary>
        /// Same walk as DoPlotSimF, reading resultdata slot 4 for x and slot 6 for y.
        /// </summary>
        public void DoPlotSimFSL(int idir)
        {

            Module1.glLineWidth(this.FSLLineW);
            int i = 0;
            int j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);


                    int j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {

                        do
                        {
                            if (idir == 1)
                            {

                                DoPointFX(this.optidata[i], this.resultdata[i + 4]);
                            }
                            else
                            {
                                if (idir == 2)
                                {

                                    DoPointFY(this.optidata[i + 1], this.resultdata[i + 6]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }

                        while (j2 < this.PointsPerFile[j]);

                    }

                    Module1.glEnd();

                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }

        }

        /// <summary>
        /// Draws measured values against their sample index j2, so every file starts at index 0 on
        /// a shared time axis.
        /// </summary>
        public void DoPlotTimeMea(int idir)
        {

            Module1.glLineWidth(this.MeaLineW);
            Module1.glColor3f(ColorR1, ColorG1, ColorB1);

            double delta;
            int j;
            int j2;
            int dir;
            double range;

            delta = this.tdelta;

            // Replaces the position extents with the time extent so that DoPointFX and DoPointFY
            // map j2 from 0 to tmax across the width. The replacement lasts until the next
            // DoScale. Example: tmax 10 with width 500 puts j2 = 5 at 0.46·500 + 32.4 = 262.4.
            this.sxdelta = delta;
            range = this.trange;

            this.sxrange = range;
            this.sydelta = delta;
            this.syrange = range;
            int i = 0;
            j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);
                    j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {
                        do
                        {
                            dir = TargetDirectionPerFile[j];
                            if (idir == 1)
                            {
                                if (dir == 1 || dir == 3)
                                {
                                    // The value axis still uses the Fx extents from DoScale; only
                                    // the horizontal axis changes.
                                    DoPointFX((double)j2, optidata[i + 3]);
                                }
                            }
                            else if (idir == 2)
                            {
                                if (dir == 2 || dir == 3)
                                {
                                    DoPointFY((double)j2, optidata[i + 4]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }
                        while (j2 < this.PointsPerFile[j]);
                    }

                    Module1.glEnd();
                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }
        }

        /// <summary>
        /// Time-mode version of DoPlotMeaA; it reads from JRange, and j2 restarts at 0 for each
        /// additional file.
        /// </summary>
        public void DoPlotTimeMeaA(int idir)
        {

            Module1.glLineWidth(this.MeaLineWA);
            Module1.glColor3f(ColorR6, ColorG6, ColorB6);

            double delta;
            int j;
            int dir;

            delta = this.tdelta;

            this.sxdelta = delta;
            double range = this.trange;

            this.sxrange = range;
            this.sydelta = delta;
            this.syrange = range;
            // Additional files are read from JRange onward, which DoScale sets.
            int i = this.JRange;
            int k = this.NumberOfFiles;
            for (j = k; j < this.NumberOfAdditionalFiles + k; j = j + 1)
            {
                Module1.glBegin(3);
                int j2 = 0;
                if (0 < this.PointsPerFile[j])
                {
                    do
                    {
                        dir = TargetDirectionPerFile[j];
                        if (idir == 1)
                        {
                            if (dir == 1 || dir == 3)
                            {
                                DoPointFX((double)j2, optidata[i + 3]);
                            }
                        }
                        else if (idir == 2)
                        {
                            if (dir == 2 || dir == 3)
                            {
                                DoPointFY((double)j2, optidata[i + 4]);
                            }
                        }
                        i = i + 9;
                        j2 = j2 + 1;
                    }
                    while (j2 < this.PointsPerFile[j]);
                }

                Module1.glEnd();
            }
        }

        /// <summary>
        /// Draws simulated values against sample index for every main file, whatever its direction
        /// code.
        /// </summary>
        public void DoPlotTimeSim(int idir)
        {
            int j, j2, i;
            double delta;
            double range;

            delta = this.tdelta;

            this.sxdelta = delta;
            range = this.trange;

            this.sxrange = range;
            this.sydelta = delta;
            this.syrange = range;
            Module1.glLineWidth(this.SimLineW);
            Module1.glColor3f(ColorR2, ColorG2, ColorB2);
            i = 0;
            j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);
                    j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {
                        do
                        {
                            if (idir == 1)
                            {
                                DoPointFX((double)j2, this.resultdata[i]);
                            }
                            else
                            {
                                if (idir == 2)
                                {
                                    DoPointFY((double)j2, this.resultdata[i + 1]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }
                        while (j2 < this.PointsPerFile[j]);
                    }

                    Module1.glEnd();
                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }
        }

        /// <summary>
        /// Draws either the target-function curve (idir 1, optidata slot 8, upper panel) or the
        /// target-point curve (any other idir, resultdata slot 8, lower panel), against sample
        /// index.
        /// </summary>
        public void DoPlotTimeTarget(int idir)
        {
            int j, j2, i;
            double delta;
            double range;

            delta = this.tdelta;

            this.sxdelta = delta;
            range = this.trange;

            this.sxrange = range;
            this.sydelta = delta;
            this.syrange = range;
            // Colour and width are chosen here for both branches; the vertex loop below emits
            // points only for idir 1 or 2.
            if (idir == 1){
                Module1.glLineWidth(this.TargetFLineW);
                Module1.glColor3f(ColorR7, ColorG7, ColorB7);
            }
            else 
            {
                Module1.glLineWidth(this.TargetPLineW); 
                Module1.glColor3f(ColorR8, ColorG8, ColorB8);
            }
            i = 0;
            j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);
                    j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {
                        do
                        {
                            if (idir == 1)
                            {
                                // DoPointTX divides by TargetFmax, which DoScale keeps above
                                // 1E-12.
                                DoPointTX((double)j2, this.optidata[i + 8]);
                            }
                            else
                            {
                                if (idir == 2)
                                {
                                    DoPointTY((double)j2, this.resultdata[i + 8]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }
                        while (j2 < this.PointsPerFile[j]);
                    }

                    Module1.glEnd();
                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }
        }

        /// <summary>
        /// Time-mode FST curve: resultdata slot 3 in the upper panel, slot 5 in the lower.
        /// </summary>
        public void DoPlotTimeSimFST(int idir)
        {
            int j, j2, i;
            double delta;
            double range;

            delta = this.tdelta;

            this.sxdelta = delta;
            range = this.trange;

            this.sxrange = range;
            this.sydelta = delta;
            this.syrange = range;
            Module1.glLineWidth(this.FSTLineW);
            Module1.glColor3f(ColorR3, ColorG3, ColorB3);
            i = 0;
            j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);
                    j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {
                        do
                        {

                            if (idir == 1)
                            {
                                DoPointFX((double)j2, this.resultdata[i + 3]);
                            }
                            else
                            {
                                if (idir == 2)
                                {
                                    DoPointFY((double)j2, this.resultdata[i + 5]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }
                        while (j2 < this.PointsPerFile[j]);

                    }

                    Module1.glEnd();
                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }


        }

        /// <summary>
        /// Time-mode FSL curve: resultdata slot 4 in the upper panel, slot 6 in the lower.
        /// </summary>
        public void DoPlotTimeSimFSL(int idir)
        {
            int j, j2, i;
            double delta;
            double range;

            delta = this.tdelta;

            this.sxdelta = delta;
            range = this.trange;

            this.sxrange = range;
            this.sydelta = delta;
            this.syrange = range;
            Module1.glLineWidth(this.FSLLineW);
            Module1.glColor3f(ColorR4, ColorG4, ColorB4);
            i = 0;
            j = 0;
            if (0 < this.NumberOfFiles)
            {
                do
                {
                    Module1.glBegin(3);
                    j2 = 0;
                    if (0 < this.PointsPerFile[j])
                    {
                        do
                        {

                            if (idir == 1)
                            {
                                DoPointFX((double)j2, this.resultdata[i + 4]);
                            }
                            else
                            {
                                if (idir == 2)
                                {
                                    DoPointFY((double)j2, this.resultdata[i + 6]);
                                }
                            }
                            i = i + 9;
                            j2 = j2 + 1;
                        }
                        while (j2 < this.PointsPerFile[j]);

                    }

                    Module1.glEnd();
                    j = j + 1;
                }
                while (j < this.NumberOfFiles);
            }
        }

        public void DestroyGLWindow()
        {
            this.DestroyOpenGLWindow();
        }

        /// <summary>
        /// Recreates the window with a new size and runs the full GL setup again, including a new
        /// set of font lists.
        /// </summary>
        public void CreateGLWindow(int iWidth, int iHeight)
        {
            this.CreateOpenGLWindow(iWidth, iHeight);
        }

       

        /// <summary>
        /// Renders the plot again, reads back the RGB framebuffer and copies it into a bitmap saved
        /// to s as a BMP file.
        /// </summary>
        public void GeneratePicture(string s)
        {

            int j;
            int i;
            int height;
            byte* pixel;
            byte RR;
            byte BB;
            byte GG;
            int bitmapRow;
            int rowStart;
            int bitmapRowOffset;

            Bitmap pic;
            // The framebuffer copy needs 3 bytes per pixel. It is allocated through Module1 and
            // released with Module1.delete below.
            byte* pData = (byte*)Module1.@new((uint)(this.pwidth * this.pheigth * 3));

            // The new bitmap has the plot's size, so GL rows map one to one onto bitmap rows.
            pic = new Bitmap(this.pwidth, this.pheigth);

            Graphics gp = Graphics.FromImage(pic);
            // The bitmap is cleared to this colour first; read-back pixels whose bytes are all
            // zero are not copied and keep it.
            Color col = Color.FromArgb((int)ColorR, (int)ColorG, (int)ColorB);
            gp.Clear(col);
            // Renders a fresh frame so the back buffer holds the current plot.
            Draw();

            // 3333 is GL_PACK_ALIGNMENT. A value of 1 packs rows without padding, so each row is
            // exactly width·3 bytes, as the indexing below assumes. With a width of 5, rows would
            // otherwise be padded from 15 to 16 bytes.
            Module1.glPixelStoref(3333, 1.0f);

            // 1029 is the back buffer, which still holds the picture after Draw's swap (Mesa
            // leaves the front buffer empty to reads).
            Module1.glReadBuffer(1029);
            // GL_RGB with unsigned bytes; rows come bottom-up.
            Module1.glReadPixels(0, 0, this.pwidth, this.pheigth, 6407, 5121, (void*)pData);
            // i counts GL rows from the bottom. Each one is written to bitmap row height−1−i,
            // because bitmaps count rows from the top.
            i = 0;
            height = this.pheigth;
            if (0 < height)
            {
                // Starts at −1 and drops by one per row, so bitmapRow runs height−1, height−2, …
                // down to 0.
                bitmapRowOffset = -1;
                do
                {
                    bitmapRow = bitmapRowOffset + height;
                    // Pixel index of the first pixel in this row; multiplied by 3 to get its byte
                    // offset.
                    rowStart = i * this.pwidth;
                    i = i + 1;
                    j = 0;
                    if (0 < this.pwidth)
                    {
                         // pixel points at the green byte, so [-1] is red and [1] is blue.
                         pixel = pData + ( rowStart * 3  + 1);
                        do
                        {
                            BB = pixel[1];
                            GG = *pixel;
                            RR = pixel[-1];
                            // Skips pure black so it keeps the cleared colour; any other pixel is
                            // copied one SetPixel at a time.
                            if( RR+BB+GG != 0 ) 
                             {
                                 Color col2= Color.FromArgb(RR,GG,BB);
                                 pic.SetPixel(j,bitmapRow,col2);
                             }
                            j = j + 1;
                            pixel = pixel + 3;
                        } while (j < this.pwidth);
                    }

                    height = this.pheigth;
                    bitmapRowOffset--;
                } while ( i < height );
            }
            
            gp.Dispose();
            // Frees the buffer before saving; the bitmap already holds the copied pixels.
            Module1.delete(pData );
            // using disposes the bitmap once the BMP is written, so pic cannot be used afterwards.
            using (pic)
                pic.Save(s, ImageFormat.Bmp);
            
        }





        /// <summary>
        /// Draws a zero-terminated byte string at raster position (x, y) with the font lists;
        /// returns 0 for a null string, otherwise 1.
        /// </summary>
        public int BitmapOutput(float x, float y, sbyte* @string)
        {

            int i;
            sbyte* ptr;

            if (@string == null)
            {
                i = 0;
            }
            else
            {
                Module1.glRasterPos2f(x, y);
                // 131072 is GL_LIST_BIT; pushing it lets glPopAttrib restore the caller's list
                // base.
                Module1.glPushAttrib(131072);
                // With the base moved down by 32, byte c calls list @base + c − 32, so ' ' (32)
                // hits the first list. Bytes below 32 or above 127 fall outside the 96 lists
                // BuildFont made.
                Module1.glListBase((@base - 32));
                ptr = @string;
                // Scans to the terminator; ptr − @string is the byte count, 0 for an empty string,
                // in which case nothing is drawn.
                if (*@string != 0)
                {
                    do
                    {
                        ptr = ptr + 1;
                    }
                    while (*ptr != 0);
                }
                // 5121 is GL_UNSIGNED_BYTE, so each byte is read as an unsigned list offset.
                Module1.glCallLists((int)(ptr - @string), 5121, @string);
                Module1.glPopAttrib();
                i = 1;
            }

            return i;
        }

      
        public void KillFont()		// Delete The Font
        {
            // Frees the same 96-list block BuildFont reserved; the base stays as it was
            // afterwards.
            Module1.glDeleteLists(@base, 96);
        }

        /// <summary>
        /// Stores the new plot size and sets the viewport with a 45° perspective projection. Draw
        /// replaces that projection with an orthographic one on every frame, and the window's own
        /// size is not changed here.
        /// </summary>
        public void ReSizeGL(float width, float heigth)
        {
            // Both scales are set to 1 a few lines below whatever these checks find.
            if (this.xscale == 0)
            { this.xscale = 1.0f; }
            if (this.yscale == 0)
            { this.yscale = 1.0f; }
            this.pwidth = (int)width;
            this.pheigth = (int)heigth;
            this.xscale = 1.0f;
            this.yscale = 1.0f;
            this.OpenGLWindow.X = 0;
            this.OpenGLWindow.Y = 0;
            this.OpenGLWindow.Width = this.pwidth;
            this.OpenGLWindow.Height = this.pheigth;
            Module1.glViewport(0, 0, this.pwidth, this.pheigth);
            Module1.glMatrixMode(5889);
            Module1.glLoadIdentity();
            // The aspect ratio divides width by height; for 500 by 400 it is 1.25.
            Module1.gluPerspective(45.0, (double)this.pwidth / (double)this.pheigth, 0.10000000149011612, 100);
            // 5888 is GL_MODELVIEW, left current and reset to identity.
            Module1.glMatrixMode(5888);
            Module1.glLoadIdentity();


        }


        /// <summary>
        /// Returns value2 when the values are equal or either is NaN; mymin behaves the same way.
        /// </summary>
        public double mymax(double value1, double value2)
        {
            if (value1 > value2)
            { return value1; }
            else
            { return value2; }
        }

        public double mymin(double value1, double value2)
        {
            if (value1 < value2)
            { return value1; }
            else
            { return value2; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool InitGL()
        {
            // 7425 is GL_SMOOTH. Depth testing (2929) with GL_LEQUAL (515) lets later curves at
            // the same depth draw over earlier ones. The hint 3152 asks for GL_NICEST (4354)
            // perspective correction.
            Module1.glShadeModel(7425);
            Module1.glClearDepth(1.0);
            Module1.glEnable(2929);
            Module1.glDepthFunc(515);
            Module1.glHint(3152, 4354);

            // Always returns true; the GL calls above are not checked.
            return true;
        }

        /// <summary>
        /// Only the native window is destroyed, and only when disposing is true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DestroyPlot();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Destroys the native window through Dispose(true) and then asks the runtime not to run a
        /// finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
