/*
 * Builds the main window of a parameter-fitting tool: a scrolling panel of parameter rows beside a
 * plot that MyOpenGLPlot draws into panel1. Each row has a base value, a 0 to 100 slider, a fit
 * check box, a change box and a computed design value. Every slider move or text edit writes into
 * the run's NewDesign array, asks MyGUIData to Evaluate, has the plot redraw, and shows the run's
 * TargetValue in label1. Nearly every handler first tests MyGUIData.DataLoaded, so the rows do
 * nothing until data is loaded. Menu handlers open small dialogs, built in code, for colours,
 * visibility, scaling, sensitivity ranges, target files, the MF table and optimisation runs.
 */
using System;
using System.IO;
using System.Globalization;
using System.Data;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;

namespace FormulaGUI{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Parallel control arrays indexed by parameter row. myLabel holds the name, mytextBox the
        /// slider position as text, mytextBox1 the base value, mytextBox2 the design value,
        /// mytrackBar the slider and mycheckBox the fit flag. They are static and have 50 slots, of
        /// which AddTrack fills as many as the constructor asks for, 44.
        /// </summary>
        private static Label[] myLabel = new Label[50];
        private static TextBox[] mytextBox = new TextBox[50];
        private static TextBox[] mytextBox1 = new TextBox[50];
        private static TextBox[] mytextBox2 = new TextBox[50];
        private static TrackBar[] mytrackBar = new TrackBar[50];
        private static CheckBox[] mycheckBox = new CheckBox[50];
        /// <summary>
        /// Shared by two dialogs: the Ranges dialog fills slots 0 to 2 and the user-scale dialog
        /// fills all 10. Each dialog reads back only the slots it has just filled.
        /// </summary>
        private static TextBox[] myrangeBox = new TextBox[10];

        /// <summary>
        /// Holds the loaded data and the native run reached through MyRun. Its DataLoaded flag
        /// gates nearly every handler below.
        /// </summary>
        private static CFormulaGUIData MyGUIData = new CFormulaGUIData();

        /// <summary>
        /// Line-width inputs that numericUpDownTextChanged reads together, in the order
        /// Set_LineWidth takes them.
        /// </summary>
        private static NumericUpDown numericUpDown1 = new NumericUpDown();
        private static NumericUpDown numericUpDown2 = new NumericUpDown();
        private static NumericUpDown numericUpDown3 = new NumericUpDown();
        private static NumericUpDown numericUpDown4 = new NumericUpDown();
        private static NumericUpDown numericUpDown5 = new NumericUpDown();
        private static NumericUpDown numericUpDown6 = new NumericUpDown();
        private static NumericUpDown numericUpDown7 = new NumericUpDown();
        private static NumericUpDown numericUpDown8 = new NumericUpDown();
        
        /// <summary>
        /// Both are reset to their default text each time BuildTarget_Click opens its dialog. The
        /// extension box is the search pattern given to Directory.GetFiles.
        /// </summary>
        private static TextBox vtbox = new TextBox();
        private static TextBox extension = new TextBox();

        private IContainer components;
        private FolderBrowserDialog FolderBrowserDialogBox;
        private ProgressBar progressBar1;
        /// <summary>
        /// Scratch references to the row controls being built or handled. AddTrack, ShowTrack and
        /// several handlers overwrite them, so they only mean something within one call.
        /// </summary>
        private TrackBar localtrackBar;
        private TextBox localtextBox;
        private TextBox localtextBox1;
        private TextBox localtextBox2;
        private TextBox RangeBox;
        private ListBox FxBox;
        private ListBox FyBox;
        private ListBox Files;
        private Panel panel1;
        private Panel panel2;
        private Label locallabel;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label9;
        private CheckBox localcheckBox;
        private CheckedListBox ResultStepBox;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem HelpMenue;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem LoadReferenceFile;
        private ToolStripMenuItem LoadParameterFile;
        private ToolStripMenuItem SaveParameterFile;
        private ToolStripMenuItem SaveResultFiles;
        private ToolStripMenuItem utilitiesToolStripMenuItem;
        private ToolStripMenuItem backgroundColorToolStripMenuItem;
        private ToolStripMenuItem curveColorsToolStripMenuItem;
        private ToolStripMenuItem slidingForceColorToolStripMenuItem;
        private ToolStripMenuItem stickingForceColorToolStripMenuItem;
        private ToolStripMenuItem totalForceColorToolStripMenuItem;
        private ToolStripMenuItem referenceColorToolStripMenuItem;
        private ToolStripMenuItem curveLinesWidthToolStripMenuItem;
        private ToolStripMenuItem drawToolStripMenuItem;
        private ToolStripMenuItem AboutToolStrip;
        private ToolStripMenuItem OpenHelpToolStrip;
        private ToolStripMenuItem analysisToolStripMenuItem;
        private ToolStripMenuItem designSensitivityToolStripMenuItem;
        private ToolStripMenuItem sensitivityOptionsToolStripMenuItem;
        private ToolStripMenuItem rangesToolStripMenuItem;
        private ToolStripMenuItem fullSensitivityToolStripMenuItem;
        private ToolStripMenuItem bestValuesToolStripMenuItem;
        private ToolStripMenuItem resetToolStripMenuItem;
        private ToolStripMenuItem buildTargetToolStripMenuItem;
        private ToolStripMenuItem accuracyBoundsColorToolStripMenuItem;
        private ToolStripMenuItem optimisationToolStripMenuItem;
        private ToolStripMenuItem setPathToolStripMenuItem;
        private ToolStripMenuItem runToolStripMenuItem;
        private ToolStripMenuItem runMatlabToolStripMenuItem;
        private ToolStripMenuItem selectFileToolStripMenuItem;
        private ToolStripMenuItem buildTargetFromMFToolStripMenuItem;
        private ToolStripMenuItem loadMFDataFileToolStripMenuItem;
        private ToolStripMenuItem runTargetFromMFToolStripMenuItem;
        private ToolStripMenuItem userScalingToolStripMenuItem;
        private ToolStripMenuItem saveGraphicsToolStripMenuItem;
        private ToolStripMenuItem corneringStiffnessToolStripMenuItem;
        private ToolStripMenuItem additionalReferenceToolStripMenuItem;
        private ToolStripMenuItem selectedSensitivityToolStripMenuItem;
        private ToolStripMenuItem tagetFunctionColotToolStripMenuItem;
        private ToolStripMenuItem targetPointColorToolStripMenuItem;
        
        /// <summary>
        /// Small font used by every dialog built in code.
        /// </summary>
        private Font MyFont;
        /// <summary>
        /// Null until the constructor creates it after InitializeComponent, which is why
        /// MainWindowSizeChange checks for null.
        /// </summary>
        private static COpenGLPlot MyOpenGLPlot;

        /// <summary>
        /// Passed to both the run and the plot in the constructor.
        /// </summary>
        unsafe private _iobuf* LOGFILE;
        /// <summary>
        /// Index of the highlighted row, the one whose base box is light blue. Ranges_Click,
        /// Reset_Click, localtextBox_Changed and localtextBox_Leave act on this row rather than on
        /// the control that raised the event.
        /// </summary>
        int currentslider;
        /// <summary>
        /// Sensitivity step width: 50 at start and after a reset.
        /// </summary>
        int islider;
        /// <summary>
        /// While 0, the sensitivity bounds still follow the current row's base value. Ranges_Click
        /// sets it to 1 once its dialog is confirmed, and entering another row's slider or running
        /// Reset clears it again.
        /// </summary>
        int setrange;
        /// <summary>
        /// Toggled between 0 and 1 by BestValues_Click.
        /// </summary>
        int bestValues;
        int scicalled;
        /// <summary>
        /// Size of the MF table that BuildTargetFromMF builds: 6 columns and 10 load cases, as the
        /// constructor sets them.
        /// </summary>
        int ColumnNumber;
        int RowNumber;

        int MFDataLoaded;
        /// <summary>
        /// While 0, SetChangedValues and SetAllValues store values without evaluating or drawing.
        /// LoadParameterFile_Click uses this to avoid one redraw per row during a load.
        /// </summary>
        int ReDrawOpenGL;

        /// <summary>
        /// Model parameter count handed to the data object and the run, 33 from the constructor.
        /// localcheckBox_Changed only writes fit flags for rows below the run's count.
        /// </summary>
        int Nmodelparameter201;
        /// <summary>
        /// Numberofsliders is the row count of the loaded data set version, and
        /// CurrentNumberofsliders is the count currently shown. Both start at the 44 rows that are
        /// created.
        /// </summary>
        int Numberofsliders;
        int CurrentNumberofsliders;
        /// <summary>
        /// Each is set to 1 once a path and then a method have been chosen. Both run handlers
        /// refuse to start until both flags are set.
        /// </summary>
        int Optipath;
        int Optimethod;
        /// <summary>
        /// Sensitivity bounds, starting at 0.5 and 2. Reset and Ranges recompute them as half and
        /// twice the current row's base value.
        /// </summary>
        double rangemin;
        double rangemax;
        /// <summary>
        /// Read only by MainWindowSizeChange to size the new GL window.
        /// </summary>
        double theWidth;
        double theHeight;

        /// <summary>
        /// The order of the steps matters. InitializeComponent must create panel2 before AddTrack
        /// fills it, and the plot is created only after the rows exist. AddTrack(0, 44) builds all
        /// 44 rows, while HideTracks(44, 44) does nothing because its start is not below its end.
        /// The ShowTrack loop writes each slider's value, 33, into its change box, which raises
        /// localtextBox_Edit; that handler only acts once data is loaded.
        /// </summary>
        public unsafe Form1()
        {
            Nmodelparameter201 = 33;
            Numberofsliders = 44; // max number
            CurrentNumberofsliders = 44; // max number

            InitializeComponent();
            MyGUIData.Nmodelparameter = Nmodelparameter201;
            // MyRun is a native pointer, so the count is written to the run as well as to the
            // managed wrapper.
            MyGUIData.MyRun->Nmodelparameter = Nmodelparameter201;
            MyGUIData.MyRun->LOGFILE = LOGFILE;

            AddTrack(0, Numberofsliders);
            HideTracks(CurrentNumberofsliders, Numberofsliders);

            for (int k = 0; k < Numberofsliders; k++)
                ShowTrack(k);

            // The plot draws into panel1 at 800 by 800 pixels. Draw0 is the drawing used while no
            // data is loaded, as Form1_Activated also shows.
            MyOpenGLPlot = new COpenGLPlot(panel1, 800, 800);
            MyOpenGLPlot.Set_Logfile(LOGFILE);
            MyOpenGLPlot.ReSizeGL(800, 800);
            MyOpenGLPlot.Draw0(); ;
            Update();

            // Row 0 starts as the current row, matching the light blue base box that AddTrack
            // gives it.
            currentslider = 0;

            rangemin = 0.5;
            rangemax = 2;
            setrange = 0;
            islider = 50;
            bestValues = 0;
            scicalled = 0;
            Optipath = 0;
            Optimethod = 0;
            RowNumber = 10;
            ColumnNumber = 6;
            MFDataLoaded = 0;
            ReDrawOpenGL = 1;

            theWidth = 1400;
            theHeight = 900;

            MyFont = new Font("Microsoft Sans Serif", 7.0F, FontStyle.Regular);
        }


        /// <summary>
        /// Disposes the designer container when one exists; Dispose calls this.
        /// </summary>
        private void DisposeComponents()
        {
            IContainer components1 = components;
            if (components1 != null)
                components1.Dispose();
        }


        /// <summary>
        /// Copies row i's slider position into its change box as text. Because mytextBox[i] raises
        /// localtextBox_Edit on TextChanged, this is how a slider move reaches SetChangedValues:
        /// ValueChanged runs localtrackBar_Scroll, which calls ShowTrack, whose text write runs
        /// localtextBox_Edit.
        /// </summary>
        public void ShowTrack(int i)
        {
            TrackBar trackBar = mytrackBar[i];
            localtextBox = mytextBox[i];
            localtrackBar = trackBar;
            localtextBox.Text =  "" + trackBar.Value;
        }

        /// <summary>
        /// Turns row i's slider position into a scale factor on the base value: factor = position *
        /// 3 / 200 + 0.5. Position 0 gives 0.5, position 100 gives 2.0 and the starting 33 gives
        /// 0.995. So a base of 10 at position 50 yields 1.25 * 10 = 12.5.
        /// </summary>
        unsafe public void SetChangedValues(int i)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                double position = mytrackBar[i].Value;
                double baseValue;
                // TryParse leaves 0 when the box holds no number, for example the placeholder text
                // from AddTrack before a load, which makes the design 0.
                double.TryParse(mytextBox1[i].Text, out baseValue);
                double newDesign = (position * 3.0 / 200.0 + 0.5) * baseValue;
                // The design is written to the run first so that Evaluate below sees it; the
                // display box is filled afterwards.
                MyGUIData.MyRun->NewDesign[i] = newDesign;
                mytextBox2[i].Text = myToString(newDesign);
                // Skipped during bulk loads, while ReDrawOpenGL is 0.
                if (ReDrawOpenGL != 0)
                {
                    MyGUIData.Evaluate();
                    MyOpenGLPlot.Draw();
                }
            }
        }

        /// <summary>
        /// After the run holds new designs, shows each shown row's design as both its base and its
        /// design value, so the next slider move scales from it. Each base-box write raises
        /// localtextBox_Changed, which puts the current row's slider back to 33 when data is
        /// loaded.
        /// </summary>
        unsafe public void SetAllValues()
        {
            if (MyGUIData.DataLoaded != 0)
            {
                for (int k = 0; k < CurrentNumberofsliders; k++)
                {
                    // Only rows below CurrentNumberofsliders are touched, so hidden rows keep
                    // their old text.
                    double design = MyGUIData.MyRun->NewDesign[k];
                    mytextBox1[k].Text = myToString(design);
                    mytextBox2[k].Text = myToString(design);
                }

                if (ReDrawOpenGL != 0)
                {
                    MyGUIData.Evaluate();
                    MyOpenGLPlot.Draw();
                }
            }
        }

        /// <summary>
        /// Clamps position i to the slider's 0 to 100 range before assigning it to row j.
        /// TrackBar.Value throws ArgumentOutOfRangeException outside Minimum to Maximum. For
        /// example, 150 becomes 100 and -5 becomes 0.
        /// </summary>
        public void SetSlider(int i, int j)
        {
            if (i < 0)
            {
                i = 0;
            }
            else
            {
                int clamped;
                if (i <= 100)
                {
                    clamped = i;
                }
                else
                {
                    clamped = 100;
                }
                i = clamped;
            }
            mytrackBar[j].Value = i;
        }

        /// <summary>
        /// Creates rows from the first argument up to, but not including, the second; the
        /// parameters hide the fields of the same names. When the start is not below the end, no
        /// rows are made, but the highlight and repositioning below still run, so mytextBox1[0]
        /// must already exist.
        /// </summary>
        public void AddTrack(int Numberofsliders, int CurrentNumberofsliders)
        {
            int n = Numberofsliders;

            if (Numberofsliders < CurrentNumberofsliders)
            {
                // Rows are 25 pixels apart starting at y = 15, so row 0 sits at 15 and row 43 at
                // 1090. That is beyond panel2's height of 758, so panel2 scrolls to reach the
                // later rows.
                int j = Numberofsliders * 25 + 15;
                do
                {
                    localtrackBar = new TrackBar();
                    localtextBox = new TextBox();
                    localtextBox1 = new TextBox();
                    localtextBox2 = new TextBox();
                    locallabel = new Label();
                    localcheckBox = new CheckBox();

                    locallabel.Location = new Point(5, j + 2 + 1);
                    locallabel.Name = "label1";
                    locallabel.AutoEllipsis = true;
                    locallabel.Size = new Size(64, 17);
                    // Placeholder texts that stay until LoadParameterFile_Click fills in names and
                    // values.
                    locallabel.Text = "Paramter" + (n+1).ToString();
                    locallabel.Font = new Font("Microsoft Sans Serif", 8.0F, FontStyle.Regular, GraphicsUnit.Point, 0);

                    localtextBox1.Location = new Point(70, j);
                    localtextBox1.Size = new Size(80, 5);
                    localtextBox1.Text = "Paramter" + (n + 1).ToString();
                    // The row index is stored as text in the base box's Name, the slider's Text,
                    // the check box's Name and the change box's Name. The handlers parse it back
                    // to find their row.
                    localtextBox1.Name = n.ToString();

                    localtrackBar.Location = new Point(155, j + 2);
                    localtrackBar.AutoSize = false;
                    localtrackBar.Size = new Size(200, 20);
                    localtrackBar.Text = n.ToString();

                    localcheckBox.Location = new Point(360, j + 2);
                    localcheckBox.Size = new Size(20, 17);
                    localcheckBox.Checked = false;
                    localcheckBox.Name = n.ToString();

                    localtextBox.Location = new Point(395, j);
                    localtextBox.Size = new Size(28, 5);
                    localtextBox.Name = n.ToString();

                    localtextBox2.Location = new Point(430, j);
                    localtextBox2.Size = new Size(80, 5);
                    localtextBox2.Text = "Paramter" + (n + 1).ToString();
                    // The design box is display-only: code writes it, and SaveResultFiles_Click
                    // reads it back.
                    localtextBox2.Enabled = false;

                    Control[] newctrls = new Control[] { localcheckBox, localtextBox, localtextBox1, localtextBox2, localtrackBar, locallabel };
                    panel2.Controls.AddRange(newctrls);

                    // The starting value 33 lies within the default range 0 to 100 and is the
                    // position that SetChangedValues turns into the factor 0.995.
                    localtrackBar.Maximum = 100;
                    localtrackBar.Value = 33;
                    localtrackBar.TickFrequency = 5;
                    localtrackBar.LargeChange = 10;
                    localtrackBar.SmallChange = 1;

                    // Stored at index n so that an index parsed from a control's Name or Text
                    // selects its partner controls in the other arrays.
                    myLabel[n] = locallabel;
                    mytextBox[n] = localtextBox;
                    mytextBox1[n] = localtextBox1;
                    mytextBox2[n] = localtextBox2;
                    mytrackBar[n] = localtrackBar;
                    mycheckBox[n] = localcheckBox;
                    
                    // Slider changes go through localtrackBar_Scroll, and typed positions through
                    // localtextBox_Edit. Base edits go through localtextBox_Changed while typing
                    // and localtextBox_Leave on leaving the box, and the check box sets the fit
                    // flag. Entering a slider or text box moves the highlight.
                    mytrackBar[n].ValueChanged += new System.EventHandler(localtrackBar_Scroll);
                    mytrackBar[n].Enter += new System.EventHandler(localtrackBar_Enter);
                    mytextBox[n].TextChanged += new System.EventHandler(localtextBox_Edit);
                    mytextBox[n].Enter += new System.EventHandler(localtextBox_Enter);
                    mycheckBox[n].CheckedChanged += new System.EventHandler(localcheckBox_Changed);
                    mytextBox1[n].TextChanged += new System.EventHandler(localtextBox_Changed);
                    mytextBox1[n].Leave += new System.EventHandler(localtextBox_Leave);
                    mytextBox1[n].Enter += new System.EventHandler(localtextBox_Enter);
                    n++;
                    j += 25;
                } while (n < CurrentNumberofsliders);
            }

            // Row 0's base box starts highlighted because currentslider starts at 0.
            Color coll = Color.LightSkyBlue;
            mytextBox1[0].BackColor = coll;
            // 10 pixels below panel2 (825 unscaled), which Mono's AutoScale may have enlarged.
            Point point = new Point(190, panel2.Bottom + 10);
            progressBar1.Location = point;
            Point point1 = new Point(10, panel2.Bottom + 10);
            label1.Location = point1;
        }

        /// <summary>
        /// Hides rows from the first argument up to, but not including, the second, and does
        /// nothing unless the first is smaller. The rows must already exist in the arrays.
        /// </summary>
        public void HideTracks(int Numberofsliders, int CurrentNumberofsliders)
        {
            int n = Numberofsliders;
            if (Numberofsliders < CurrentNumberofsliders)
            {
                do
                {
                    myLabel[n].Hide();
                    mytextBox[n].Hide();
                    mytextBox1[n].Hide();
                    mytextBox2[n].Hide();
                    mytrackBar[n].Hide();
                    mycheckBox[n].Hide();
                    n++;
                } while (n < CurrentNumberofsliders);
            }
        }

        /// <summary>
        /// Mirror of HideTracks: shows rows from start to end - 1 and does nothing when start is
        /// not below end.
        /// </summary>
        public void ShowTracks(int Numberofsliders, int CurrentNumberofsliders)
        {
            int n = Numberofsliders;
            if (Numberofsliders < CurrentNumberofsliders)
            {
                do
                {
                    myLabel[n].Show();
                    mytextBox[n].Show();
                    mytextBox1[n].Show();
                    mytextBox2[n].Show();
                    mytrackBar[n].Show();
                    mycheckBox[n].Show();
                    n++;
                } while (n < CurrentNumberofsliders);
            }
        }

        /// <summary>
        /// Restores the sensitivity defaults for the current row: step width 50, with bounds at
        /// half and twice its base value, so a base of 4 gives 2 and 8. Setting setrange to 0 lets
        /// Ranges_Click recompute these from whichever row is current next time. Nothing happens
        /// when currentslider is outside the rows of the loaded version.
        /// </summary>
        void Reset_Click(Object sender, EventArgs e)
        {
            int k = currentslider;
            if (k >= 0 && k <= Numberofsliders - 1)
            {
                double baseValue;
                double.TryParse(mytextBox1[k].Text, out baseValue);
                islider = 50;
                setrange = 0;
                Set_rangemin(baseValue*0.5);
                Set_rangemax(baseValue*2.0);
                Set_islider(islider);
            }
        }

        /// <summary>
        /// Same reset without event arguments, for calls from code.
        /// </summary>
        public void Reset_Click()
        {
            int k = currentslider;
            if (k >= 0 && k <= Numberofsliders - 1)
            {
                double baseValue;
                double.TryParse(mytextBox1[k].Text, out baseValue);
                islider = 50;
                setrange = 0;
                Set_rangemin(baseValue * 0.5);
                Set_rangemax(baseValue * 2.0);
                Set_islider(islider);
            }
        }

        /// <summary>
        /// Plain accessors for the sensitivity and table settings. Several handlers also set the
        /// same fields directly.
        /// </summary>
        private void Set_rangemin(double value) { rangemin = value; }
        private void Set_rangemax(double value) { rangemax = value; }
        private void Set_islider(int ivalue) { islider = ivalue; }
        private void Set_ColumnNumber(int ivalue) { ColumnNumber = ivalue; }
        private void Set_RowNumber(int ivalue) {RowNumber = ivalue; }

        private double Get_rangemin() { return rangemin; }
        private double Get_rangemax() { return rangemax; }
        private int Get_islider() { return islider; }
        private int Get_ColumnNumber() {return ColumnNumber;}
        private int Get_RowNumber(){return RowNumber;}


        /// <summary>
        /// Creates the menu tree and the fixed controls and wires each menu item to its handler.
        /// SelectMethod and both run items start disabled; SetPathOptimisation_Click and then
        /// LoadOptiMethod_Click enable them. panel1 is the 800 by 800 plot surface and panel2 the
        /// scrolling container for the rows. Both Resize and SizeChanged go to
        /// MainWindowSizeChange.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));

            menuStrip1 = new MenuStrip();
            toolStripMenuItem1 = new ToolStripMenuItem();
            LoadParameterFile = new ToolStripMenuItem();
            LoadReferenceFile = new ToolStripMenuItem();
            loadMFDataFileToolStripMenuItem = new ToolStripMenuItem();
            SaveParameterFile = new ToolStripMenuItem();
            SaveResultFiles = new ToolStripMenuItem();
            utilitiesToolStripMenuItem = new ToolStripMenuItem();
            backgroundColorToolStripMenuItem = new ToolStripMenuItem();

            curveColorsToolStripMenuItem = new ToolStripMenuItem();
            referenceColorToolStripMenuItem = new ToolStripMenuItem();
            additionalReferenceToolStripMenuItem = new ToolStripMenuItem();
            totalForceColorToolStripMenuItem = new ToolStripMenuItem();
            stickingForceColorToolStripMenuItem = new ToolStripMenuItem();
            slidingForceColorToolStripMenuItem = new ToolStripMenuItem();
            tagetFunctionColotToolStripMenuItem = new ToolStripMenuItem();
            targetPointColorToolStripMenuItem = new ToolStripMenuItem();
            accuracyBoundsColorToolStripMenuItem = new ToolStripMenuItem();

            curveLinesWidthToolStripMenuItem = new ToolStripMenuItem();
            drawToolStripMenuItem = new ToolStripMenuItem();
            userScalingToolStripMenuItem = new ToolStripMenuItem();
            buildTargetToolStripMenuItem = new ToolStripMenuItem();
            buildTargetFromMFToolStripMenuItem = new ToolStripMenuItem();
            runTargetFromMFToolStripMenuItem = new ToolStripMenuItem();
            saveGraphicsToolStripMenuItem = new ToolStripMenuItem();
            analysisToolStripMenuItem = new ToolStripMenuItem();
            designSensitivityToolStripMenuItem = new ToolStripMenuItem();

            fullSensitivityToolStripMenuItem = new ToolStripMenuItem();
            selectedSensitivityToolStripMenuItem = new ToolStripMenuItem();
            sensitivityOptionsToolStripMenuItem = new ToolStripMenuItem();
            rangesToolStripMenuItem = new ToolStripMenuItem();
            resetToolStripMenuItem = new ToolStripMenuItem();
            bestValuesToolStripMenuItem = new ToolStripMenuItem();

            corneringStiffnessToolStripMenuItem = new ToolStripMenuItem();

            optimisationToolStripMenuItem = new ToolStripMenuItem();
            setPathToolStripMenuItem = new ToolStripMenuItem();
            selectFileToolStripMenuItem = new ToolStripMenuItem();
            runToolStripMenuItem = new ToolStripMenuItem();
            runMatlabToolStripMenuItem = new ToolStripMenuItem();
            HelpMenue = new ToolStripMenuItem();
            AboutToolStrip = new ToolStripMenuItem();
            OpenHelpToolStrip = new ToolStripMenuItem();
            panel1 = new Panel();
            panel2 = new Panel();
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            label8 = new Label();
            label9 = new Label();
            progressBar1 = new ProgressBar();

            menuStrip1.SuspendLayout();
            SuspendLayout();

            menuStrip1.Items.AddRange(new ToolStripItem[]
			            {toolStripMenuItem1, utilitiesToolStripMenuItem, analysisToolStripMenuItem, optimisationToolStripMenuItem, HelpMenue});
            menuStrip1.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(1380, 24);
            menuStrip1.TabIndex = 1;
            menuStrip1.Text = "menuStrip1";

            toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[]
                                {LoadParameterFile, LoadReferenceFile, loadMFDataFileToolStripMenuItem, SaveParameterFile, SaveResultFiles});
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new Size(42, 20);
            toolStripMenuItem1.Text = "Files";

            LoadParameterFile.Name = "LoadParameterFile";
            LoadParameterFile.Size = new Size(178, 22);
            LoadParameterFile.Text = "LoadParameter";
            LoadParameterFile.Click += new System.EventHandler(LoadParameterFile_Click);

            LoadReferenceFile.Name = "LoadReferenceFile";
            LoadReferenceFile.Size = new Size(178, 22);
            LoadReferenceFile.Text = "LoadMeasurements";
            LoadReferenceFile.Click += new System.EventHandler(LoadReferenceFile_Click);

            loadMFDataFileToolStripMenuItem.Name = "loadMFDataFileToolStripMenuItem";
            loadMFDataFileToolStripMenuItem.Size = new Size(178, 22);
            loadMFDataFileToolStripMenuItem.Text = "LoadMFDataFile";
            loadMFDataFileToolStripMenuItem.Click += new System.EventHandler(LoadMFDataFile);

            SaveParameterFile.Name = "SaveParameterFile";
            SaveParameterFile.Size = new Size(178, 22);
            SaveParameterFile.Text = "SaveParameter";
            SaveParameterFile.Click += new System.EventHandler(SaveParameterFile_Click);

            SaveResultFiles.Name = "SaveResultFiles";
            SaveResultFiles.Size = new Size(178, 22);
            SaveResultFiles.Text = "SaveResults";
            SaveResultFiles.Click += new System.EventHandler(SaveResultFiles_Click);

            utilitiesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
             {backgroundColorToolStripMenuItem, curveColorsToolStripMenuItem, curveLinesWidthToolStripMenuItem,
                drawToolStripMenuItem, userScalingToolStripMenuItem, buildTargetToolStripMenuItem, buildTargetFromMFToolStripMenuItem, runTargetFromMFToolStripMenuItem, saveGraphicsToolStripMenuItem
             });
            utilitiesToolStripMenuItem.Name = "utilitiesToolStripMenuItem";
            utilitiesToolStripMenuItem.Size = new Size(58, 20);
            utilitiesToolStripMenuItem.Text = "Utilities";

            backgroundColorToolStripMenuItem.Name = "backgroundColorToolStripMenuItem";
            backgroundColorToolStripMenuItem.Size = new Size(187, 22);
            backgroundColorToolStripMenuItem.Text = "BackgroundColor";
            backgroundColorToolStripMenuItem.Click += new System.EventHandler(ColorDialog_Click);

            curveColorsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
                {referenceColorToolStripMenuItem, additionalReferenceToolStripMenuItem, totalForceColorToolStripMenuItem, stickingForceColorToolStripMenuItem,
                    slidingForceColorToolStripMenuItem, accuracyBoundsColorToolStripMenuItem, tagetFunctionColotToolStripMenuItem, targetPointColorToolStripMenuItem});
            curveColorsToolStripMenuItem.Name = "curveColorsToolStripMenuItem";
            curveColorsToolStripMenuItem.Size = new Size(187, 22);
            curveColorsToolStripMenuItem.Text = "CurveColor";

            referenceColorToolStripMenuItem.Name = "referenceColorToolStripMenuItem";
            referenceColorToolStripMenuItem.Size = new Size(192, 22);
            referenceColorToolStripMenuItem.Text = "ReferenceForceColor";
            referenceColorToolStripMenuItem.Click += new System.EventHandler(referenceColorToolStripMenuItem_Click);

            additionalReferenceToolStripMenuItem.Name = "additionalReferenceToolStripMenuItem";
            additionalReferenceToolStripMenuItem.Size = new Size(192, 22);
            additionalReferenceToolStripMenuItem.Text = "AdditionalReference";
            additionalReferenceToolStripMenuItem.Click += new System.EventHandler(additionalColorToolStripMenuItem_Click);

            totalForceColorToolStripMenuItem.Name = "totalForceColorToolStripMenuItem";
            totalForceColorToolStripMenuItem.Size = new Size(192, 22);
            totalForceColorToolStripMenuItem.Text = "TotalForceColor";
            totalForceColorToolStripMenuItem.Click += new System.EventHandler(totalForceColorToolStripMenuItem_Click);

            stickingForceColorToolStripMenuItem.Name = "stickingForceColorToolStripMenuItem";
            stickingForceColorToolStripMenuItem.Size = new Size(192, 22);
            stickingForceColorToolStripMenuItem.Text = "StickingForceColor";
            stickingForceColorToolStripMenuItem.Click += new System.EventHandler(stickingForceColorToolStripMenuItem_Click);

            slidingForceColorToolStripMenuItem.Name = "slidingForceColorToolStripMenuItem";
            slidingForceColorToolStripMenuItem.Size = new Size(192, 22);
            slidingForceColorToolStripMenuItem.Text = "SlidingForceColor";
            slidingForceColorToolStripMenuItem.Click += new System.EventHandler(slidingForceColorToolStripMenuItem_Click);

            accuracyBoundsColorToolStripMenuItem.Name = "accuracyBoundsColorToolStripMenuItem";
            accuracyBoundsColorToolStripMenuItem.Size = new Size(192, 22);
            accuracyBoundsColorToolStripMenuItem.Text = "AccuracyBoundsColor";
            accuracyBoundsColorToolStripMenuItem.Click += new System.EventHandler(AccuracyBoundsColor_Click);

            curveLinesWidthToolStripMenuItem.Name = "curveLinesWidthToolStripMenuItem";
            curveLinesWidthToolStripMenuItem.Size = new Size(187, 22);
            curveLinesWidthToolStripMenuItem.Text = "LineProperties";
            curveLinesWidthToolStripMenuItem.Click += new System.EventHandler(curveLinesWidthToolStripMenuItem_Click);

            drawToolStripMenuItem.Name = "drawToolStripMenuItem";
            drawToolStripMenuItem.Size = new Size(187, 22);
            drawToolStripMenuItem.Text = "Visibility";
            drawToolStripMenuItem.Click += new System.EventHandler(SelectResults_Click);

            userScalingToolStripMenuItem.Name = "userScalingToolStripMenuItem";
            userScalingToolStripMenuItem.Size = new Size(187, 22);
            userScalingToolStripMenuItem.Text = "UserScaling";
            userScalingToolStripMenuItem.Click += new System.EventHandler(UserScale_Click);

            buildTargetToolStripMenuItem.Name = "buildTargetToolStripMenuItem";
            buildTargetToolStripMenuItem.Size = new Size(187, 22);
            buildTargetToolStripMenuItem.Text = "BuildTarget";
            buildTargetToolStripMenuItem.Click += new System.EventHandler(BuildTarget_Click);

            buildTargetFromMFToolStripMenuItem.Name = "buildTargetFromMFToolStripMenuItem";
            buildTargetFromMFToolStripMenuItem.Size = new Size(187, 22);
            buildTargetFromMFToolStripMenuItem.Text = "DefineTargetFromMF";
            buildTargetFromMFToolStripMenuItem.Click += new System.EventHandler(BuildTargetFromMF);

            runTargetFromMFToolStripMenuItem.Name = "runTargetFromMFToolStripMenuItem";
            runTargetFromMFToolStripMenuItem.Size = new Size(187, 22);
            runTargetFromMFToolStripMenuItem.Text = "RunTargetFromMF";
            runTargetFromMFToolStripMenuItem.Click += new System.EventHandler(RunTargetFromMF);

            saveGraphicsToolStripMenuItem.Name = "saveGraphicsToolStripMenuItem";
            saveGraphicsToolStripMenuItem.Size = new Size(187, 22);
            saveGraphicsToolStripMenuItem.Text = "SaveGraphics";
            saveGraphicsToolStripMenuItem.Click += new System.EventHandler(SaveGraphis_Click);

            analysisToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
                {designSensitivityToolStripMenuItem, fullSensitivityToolStripMenuItem, selectedSensitivityToolStripMenuItem, sensitivityOptionsToolStripMenuItem, corneringStiffnessToolStripMenuItem});
            analysisToolStripMenuItem.Name = "analysisToolStripMenuItem";
            analysisToolStripMenuItem.Size = new Size(62, 20);
            analysisToolStripMenuItem.Text = "Analysis";

            designSensitivityToolStripMenuItem.Name = "designSensitivityToolStripMenuItem";
            designSensitivityToolStripMenuItem.Size = new Size(171, 22);
            designSensitivityToolStripMenuItem.Text = "DesignSensitivity";
            designSensitivityToolStripMenuItem.Click += new System.EventHandler(Sensitivity_Click);

            fullSensitivityToolStripMenuItem.Name = "fullSensitivityToolStripMenuItem";
            fullSensitivityToolStripMenuItem.Size = new Size(171, 22);
            fullSensitivityToolStripMenuItem.Text = "FullSensitivity";
            fullSensitivityToolStripMenuItem.Click += new System.EventHandler(SensitivityAll_Click);

            selectedSensitivityToolStripMenuItem.Name = "selectedSensitivityToolStripMenuItem";
            selectedSensitivityToolStripMenuItem.Size = new Size(171, 22);
            selectedSensitivityToolStripMenuItem.Text = "SelectedSensitivity";
            selectedSensitivityToolStripMenuItem.Click += new System.EventHandler(SensitivityAllSelected_Click);

            sensitivityOptionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
                {rangesToolStripMenuItem, resetToolStripMenuItem, bestValuesToolStripMenuItem});
            sensitivityOptionsToolStripMenuItem.Name = "sensitivityOptionsToolStripMenuItem";
            sensitivityOptionsToolStripMenuItem.Size = new Size(171, 22);
            sensitivityOptionsToolStripMenuItem.Text = "SensitivityOptions";

            rangesToolStripMenuItem.Name = "rangesToolStripMenuItem";
            rangesToolStripMenuItem.Size = new Size(164, 22);
            rangesToolStripMenuItem.Text = "Ranges";
            rangesToolStripMenuItem.Click += new System.EventHandler(Ranges_Click);

            resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            resetToolStripMenuItem.Size = new Size(164, 22);
            resetToolStripMenuItem.Text = "Reset";
            resetToolStripMenuItem.Click += new System.EventHandler(Reset_Click);

            bestValuesToolStripMenuItem.Name = "bestValuesToolStripMenuItem";
            bestValuesToolStripMenuItem.Size = new Size(164, 22);
            bestValuesToolStripMenuItem.Text = "IgnoreBestValues";
            bestValuesToolStripMenuItem.Click += new System.EventHandler(BestValues_Click);

            corneringStiffnessToolStripMenuItem.Name = "corneringStiffnessToolStripMenuItem";
            corneringStiffnessToolStripMenuItem.Size = new Size(171, 22);
            corneringStiffnessToolStripMenuItem.Text = "CorneringStiffness";
            corneringStiffnessToolStripMenuItem.Click += new System.EventHandler(CorneringStiffnessClick);


            optimisationToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
                {setPathToolStripMenuItem, selectFileToolStripMenuItem, runToolStripMenuItem, runMatlabToolStripMenuItem});
            optimisationToolStripMenuItem.Name = "optimisationToolStripMenuItem";
            optimisationToolStripMenuItem.Size = new Size(88, 20);
            optimisationToolStripMenuItem.Text = "Optimisation";

            setPathToolStripMenuItem.Name = "setPathToolStripMenuItem";
            setPathToolStripMenuItem.Size = new Size(147, 22);
            setPathToolStripMenuItem.Text = "SetPath";
            setPathToolStripMenuItem.Click += new System.EventHandler(SetPathOptimisation_Click);

            selectFileToolStripMenuItem.Enabled = false;
            selectFileToolStripMenuItem.Name = "selectFileToolStripMenuItem";
            selectFileToolStripMenuItem.Size = new Size(147, 22);
            selectFileToolStripMenuItem.Text = "SelectMethod";
            selectFileToolStripMenuItem.Click += new System.EventHandler(LoadOptiMethod_Click);

            runToolStripMenuItem.Enabled = false;			   
            runToolStripMenuItem.Name = "runToolStripMenuItem";
            runToolStripMenuItem.Size = new Size(147, 22);
            runToolStripMenuItem.Text = "Run Scilab";
            runToolStripMenuItem.Click += new System.EventHandler(RunOptimisation_Scilab_Click);

            runMatlabToolStripMenuItem.Enabled = false;
            runMatlabToolStripMenuItem.Name = "runMatlabToolStripMenuItem";
            runMatlabToolStripMenuItem.Size = new Size(147, 22);
            runMatlabToolStripMenuItem.Text = "Run Matlab";
            runMatlabToolStripMenuItem.Click += new System.EventHandler(RunOptimisation_Matlab_Click);

            HelpMenue.DropDownItems.AddRange(new ToolStripItem[]
			            {AboutToolStrip, OpenHelpToolStrip});
            HelpMenue.Name = "HelpMenue";
            HelpMenue.Size = new Size(44, 20);
            HelpMenue.Text = "Help";

            AboutToolStrip.Name = "AboutToolStrip";
            AboutToolStrip.Size = new Size(131, 22);
            AboutToolStrip.Text = "About";
            AboutToolStrip.Click += new System.EventHandler(AboutToolStrip_Click);

            OpenHelpToolStrip.Name = "OpenHelpToolStrip";
            OpenHelpToolStrip.Size = new Size(131, 22);
            OpenHelpToolStrip.Text = "Open Help";
            OpenHelpToolStrip.Click += new System.EventHandler(OpenHelpToolStrip_Click);

            panel1.Location = new Point(550, 54);
            panel1.Name = "panel1";
            panel1.Size = new Size(800, 800);
            panel1.TabIndex = 2;
            panel1.Paint += new System.Windows.Forms.PaintEventHandler(panel1_Paint);

            panel2.AutoScroll = true;
            panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel2.Location = new Point(12, 57);
            panel2.Name = "panel2";
            panel2.Size = new Size(532, 758);
            panel2.TabIndex = 3;

            label1.Location = new Point(5, 840);
            label1.Name = "label1";
            label1.Size = new Size(171, 23);
            label1.TabIndex = 3;
            label1.Text = "TargetValue";

            label2.AutoSize = true;
            label2.Location = new Point(5, 29);
            label2.Name = "label2";
            label2.Size = new Size(35, 13);
            label2.TabIndex = 4;
            label2.Text = "Name";

            label3.AutoSize = true;
            label3.Location = new Point(100, 29);
            label3.Name = "label3";
            label3.Size = new Size(34, 13);
            label3.TabIndex = 5;
            label3.Text = "Value";

            label4.AutoEllipsis = true;
            label4.AutoSize = true;
            label4.Location = new Point(200, 29);
            label4.Name = "label4";
            label4.Size = new Size(86, 13);
            label4.TabIndex = 6;
            label4.Text = "1/2 < Range < 2";

            label5.AutoSize = true;
            label5.Location = new Point(390, 29);
            label5.Name = "label5";
            label5.Size = new Size(44, 13);
            label5.TabIndex = 7;
            label5.Text = "Change";

            label6.AutoSize = true;
            label6.Location = new Point(440, 29);
            label6.Name = "label6";
            label6.Size = new Size(70, 13);
            label6.TabIndex = 8;
            label6.Text = "Value*Range";

            label7.AutoSize = true;
            label7.Location = new Point(340, 29);
            label7.Name = "label7";
            label7.Size = new Size(42, 13);
            label7.TabIndex = 10;
            label7.Text = "DesVar";
            label7.TextAlign = ContentAlignment.TopCenter;

            label8.AutoSize = true;
            label8.Location = new Point(550, 29);
            label8.Name = "label8";
            label8.Size = new Size(190, 13);
            label8.TabIndex = 11;
            label8.Text = "DataFileName";
            label8.TextAlign = ContentAlignment.MiddleCenter;

            label9.AutoSize = true;
            label9.Location = new Point(850, 29);
            label9.Name = "label9";
            label9.Size = new Size(74, 13);
            label9.TabIndex = 11;
            label9.Text = "Version";
            label9.TextAlign = ContentAlignment.MiddleCenter;

            progressBar1.Location = new Point(164, 842);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(272, 12);
            progressBar1.TabIndex = 9;

            tagetFunctionColotToolStripMenuItem.Name = "tagetFunctionColotToolStripMenuItem";
            tagetFunctionColotToolStripMenuItem.Size = new Size(192, 22);
            tagetFunctionColotToolStripMenuItem.Text = "TargetFunctionColor";
            tagetFunctionColotToolStripMenuItem.Click += new System.EventHandler(targetFunctionColor_Click);

            targetPointColorToolStripMenuItem.Name = "targetPointColorToolStripMenuItem";
            targetPointColorToolStripMenuItem.Size = new Size(192, 22);
            targetPointColorToolStripMenuItem.Text = "TargetPointColor";
            targetPointColorToolStripMenuItem.Click += new System.EventHandler(targetPointColor_Click);

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            ClientSize = new Size(1380, 900);

            Controls.Add(this.panel2);
            Controls.Add(this.label9);
            Controls.Add(this.label8);
            Controls.Add(this.label7);
            Controls.Add(this.label6);
            Controls.Add(this.label5);
            Controls.Add(this.label4);
            Controls.Add(this.label3);
            Controls.Add(this.label2);
            Controls.Add(this.label1);
            Controls.Add(this.panel1);
            Controls.Add(this.menuStrip1);
            Controls.Add(this.progressBar1);
            HelpButton = true;

            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            Name = "Form1";
            SizeGripStyle = SizeGripStyle.Show;
            Text = "RMOD-K Formula GUI";

            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
            this.SizeChanged += new System.EventHandler(this.MainWindowSizeChange);
            Activated += new System.EventHandler(Form1_Activated);
            this.Click += new System.EventHandler(this.Form1_Click);
            this.Resize += new System.EventHandler(MainWindowSizeChange);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        // conversion of the double to a string optimizes the displayed precision
        private string myToString(double value)
        {
            // Magnitudes strictly between 0.0001 and 10000 get six fixed decimals, and all others
            // get scientific notation with five decimals, both in the current culture. For
            // example, 12.5 gives 12.500000, 25000 gives 2.50000e+004, and 0 also takes the
            // scientific form.
            double magnitude = Math.Abs(value);
            if (magnitude < 10000.0 && magnitude > 0.0001)
            {
                double d1 = value;
                return d1.ToString("f6");
            }
            else
            {
                double d1 = value;
                return d1.ToString("e5");
            }
        }   // end myToString


        /// <summary>
        /// Runs on ValueChanged, so both dragging and code that sets Value reach it. It finds the
        /// row from the slider's Text and calls ShowTrack, whose text write runs localtextBox_Edit
        /// to recompute the design; the draw and target value here then show the result.
        /// </summary>
        unsafe private void localtrackBar_Scroll(Object sender, EventArgs e)
        {
            TrackBar trackBar = (TrackBar)sender;
            localtrackBar = trackBar;
            int parsetmp;
            // The slider's Text holds its row index, set in AddTrack.
            int.TryParse(trackBar.Text,out parsetmp);
            ShowTrack(parsetmp);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
                double value = MyGUIData.MyRun->TargetValue;
                label1.Text = "TargetValue = " + value.ToString("f6");
            }
        }  // end localtrackBar_Scroll


        /// <summary>
        /// Moves the highlight to the entered slider's row and clears setrange, so the Ranges
        /// dialog next takes its defaults from the new row. Entering the row that is already
        /// current changes nothing.
        /// </summary>
        private void localtrackBar_Enter(Object sender, EventArgs e)
        {
            int index;
            TrackBar trackBar = (TrackBar)sender;
            localtrackBar = trackBar;
            int.TryParse(trackBar.Text, out index);
            if (index != currentslider)
            {
                Color color;
                Color color1 = Color.White;
                mytextBox1[currentslider].BackColor = color1;
                color = Color.LightSkyBlue;
                mytextBox1[index].BackColor = color;
                currentslider = index;
                setrange = 0;
                if (MyGUIData.DataLoaded != 0)
                {
                    MyOpenGLPlot.Draw();
                }
            }
        } // end localtrackBar_Enter()


        /// <summary>
        /// Handles typing in a change box as well as the text that ShowTrack writes. The text is
        /// read as a position, clamped by SetSlider and applied to the slider, and text that is not
        /// a whole number gives 0. If the clamp changes the slider, the slider's own handler writes
        /// the clamped value back: typing 150 leaves 100 in the box when the slider was not already
        /// at 100.
        /// </summary>
        unsafe private void localtextBox_Edit(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                int row;
                TextBox box = (TextBox)sender;
                localtextBox = box;
                int position;
                // The position comes from the box text and the row from the box Name.
                int.TryParse(box.Text, out position);
                int.TryParse(localtextBox.Name, out row);
                SetSlider(position, row);
                SetChangedValues(row);
                MyOpenGLPlot.Draw();
                double value = MyGUIData.MyRun->TargetValue;
                label1.Text = "TargetValue = " + value.ToString("f6");
                // The edited row becomes current without the base-box highlight being moved.
                currentslider = row;
            }
        }   // end localtextBox_Edit


        /// <summary>
        /// Marks the row as fitted (fit = 2) when checked and as fixed (fit = 0) when unchecked,
        /// and makes it the highlighted current row. With the constructor's count of 33, rows 33 to
        /// 43 keep their flag. With no data loaded the handler does nothing, which
        /// LoadParameterFile_Click relies on to clear the boxes without touching fit.
        /// </summary>
        unsafe private void localcheckBox_Changed(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                int row;
                CheckBox checkBox = (CheckBox)sender;
                localcheckBox = checkBox;
                // The row comes from the check box Name set in AddTrack.
                int.TryParse(checkBox.Name, out row);
                Color highlightColor;
                Color normalColor = Color.White;
                mytextBox1[currentslider].BackColor = normalColor;
                highlightColor = Color.LightSkyBlue;
                mytextBox1[row].BackColor = highlightColor;
                currentslider = row;
                if (localcheckBox.CheckState == CheckState.Checked)
                {
                    CRMOD_K_Formula_Opti* run;
                    run = MyGUIData.MyRun;
                    if (row > -1)
                    {
                        if (row < run->Nmodelparameter)
                        {
                            run->fit[row] = 2;
                        }
                    }
                }

                if (localcheckBox.CheckState == CheckState.Unchecked)
                {
                    CRMOD_K_Formula_Opti* run;
                    run = MyGUIData.MyRun;
                    if (row > -1)
                    {
                        if (row < run->Nmodelparameter)
                        {
                            run->fit[row] = 0;
                        }
                    }
                }
            }
        }   // end localcheckBox_Changed


        /// <summary>
        /// Each keystroke in a base box puts the current row's slider back to 33, the starting
        /// position, so the next slider move scales from the new base. It acts on currentslider,
        /// which localtextBox_Enter set when the box was entered.
        /// </summary>
        private void localtextBox_Changed(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                // Setting Value raises localtrackBar_Scroll only when the slider was not already
                // at 33.
                mytrackBar[currentslider].Value = 33;
            }
        }    // end localtextBox_Changed


        /// <summary>
        /// Commits the current row's typed base value when the box loses focus, then evaluates and
        /// redraws. Text that is not a number gives 0.
        /// </summary>
        unsafe private void localtextBox_Leave(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                string text = mytextBox1[currentslider].Text;
                // Decimal points are turned into the culture's decimal separator before parsing,
                // so a point is read as a decimal point in any culture. The rewritten text is also
                // stored back in the box.
                mytextBox1[currentslider].Text = text.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                double value;
                double.TryParse(mytextBox1[currentslider].Text, out value);
                // The typed value goes into NewDesign and Value*Range directly, without the slider factor.
                MyGUIData.MyRun->NewDesign[currentslider] = value;
                mytextBox2[currentslider].Text = myToString(value);
                MyGUIData.Evaluate();
                MyOpenGLPlot.Draw();
                double value1 = MyGUIData.MyRun->TargetValue;
                label1.Text = "TargetValue = " + value1.ToString("f6");
            }
        }


        /// <summary>
        /// Attached to both the change box and the base box of every row, and moves the highlight
        /// to the entered row. Before data is loaded, the highlight stays where it is.
        /// </summary>
        private void localtextBox_Enter(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                int index;
                TextBox box = (TextBox)sender;
                localtextBox = box;
                int.TryParse(box.Name,out index);
                Color color;
                Color color1 = Color.White;
                mytextBox1[currentslider].BackColor = color1;
                color = Color.LightSkyBlue;
                mytextBox1[index].BackColor = color;
                currentslider = index;
            }
        }   // end localtextBox_Enter


        /// <summary>
        /// Whether ShowReference does anything depends on the DataLoaded flag that LoadData leaves
        /// behind.
        /// </summary>
        unsafe private void LoadReferenceFile_Click(Object sender, EventArgs e)
        {
            MyGUIData.LoadData(1);
            ShowReference();
        }    // end LoadReferenceFile_Click


        // Hands the loaded reference to the plot and evaluates the model against it.
        unsafe private void ShowReference()
        {
            // Passes the run's measured and simulated data, its info arrays and the three file
            // names to the plot before drawing.
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Set_MeaData(MyGUIData.MyRun->MeaData);
                MyOpenGLPlot.Set_SimData(MyGUIData.MyRun->SimData);
                MyOpenGLPlot.Set_MeainfoD(MyGUIData.MyRun->MeainfoD);
                MyOpenGLPlot.Set_MeainfoN(MyGUIData.MyRun->MeainfoN);
                MyOpenGLPlot.Set_MeainfoF(MyGUIData.MyRun->MeainfoF);
                MyOpenGLPlot.Set_MeainfoA(MyGUIData.MyRun->MeainfoA);
                MyOpenGLPlot.Set_FileName1(MyGUIData.File1);
                MyOpenGLPlot.Set_FileName2(MyGUIData.File2);
                MyOpenGLPlot.Set_FileName3(MyGUIData.File3);
                MyOpenGLPlot.Draw();
                double value = MyGUIData.MyRun->TargetValue;
                label1.Text = "TargetValue = " + value.ToString("f6");
            }

            if (MyGUIData.DataLoaded != 0)    // evaluate tyre for the new starting values
            {
                // SetAllValues copies the run's NewDesign into both boxes of each row after
                // Evaluate and GetData, and the draw that follows shows the updated state.
                MyGUIData.Evaluate();
                MyGUIData.GetData();
                SetAllValues();
                MyOpenGLPlot.Draw();
                double value = MyGUIData.MyRun->TargetValue;
                label1.Text = "TargetValue = " + value.ToString("f6");
            }
        }    // end ShowReference


        /// <summary>
        /// Loads a parameter file and rebuilds the rows for its data set version. ReDrawOpenGL
        /// stays 0 during the updates, so the many text and check box events store values without a
        /// redraw each; one Evaluate and Draw follow at the end.
        /// </summary>
        unsafe private void LoadParameterFile_Click(Object sender, EventArgs e)
        {
            ReDrawOpenGL = 0;
            int Numberofslidersm1;

            // The boxes are unchecked first, with DataLoaded cleared so the run's fit flags stay
            // for a cancelled dialog. Checked boxes are then restored from the fit array.
            int loaded = MyGUIData.DataLoaded;
            MyGUIData.DataLoaded = 0;
            for (int i1 = 0; i1 < Numberofsliders; i1++)
            {
                mycheckBox[i1].Checked = false;
            }
            MyGUIData.DataLoaded = loaded;

            MyGUIData.LoadParameter();

            // The data path becomes the process's current directory, so relative names used later,
            // such as app.ico in the About dialog, are looked up there.
            Directory.SetCurrentDirectory(MyGUIData.ConvertCharToString(MyGUIData.MyRun->DataPath));
            label8.Text = MyGUIData.JobTitle;

            // The data set version decides how many parameter rows are shown: 201 and unknown
            // versions show 30, 202 shows 32, 203 shows 42, and 204 shows 44. Rows are hidden
            // when the count shrinks and shown when it grows.
            switch (MyGUIData.MyRun->version)
            {

                // Going from 44 rows to 30 hides rows 30 to 43, and going from 30 to 30 changes
                // nothing.
                case 201:
                    Numberofsliders = 30;
                    Numberofslidersm1 = CurrentNumberofsliders;
                    if (Numberofsliders < Numberofslidersm1)
                    {
                        HideTracks(Numberofsliders, Numberofslidersm1);
                    }
                    CurrentNumberofsliders = Numberofsliders;
                break;

                case 202:
                    Numberofsliders = 32;
                    Numberofslidersm1 = CurrentNumberofsliders;
                    if (Numberofsliders > Numberofslidersm1)
                    {
                        ShowTracks(Numberofslidersm1, Numberofsliders);
                    }
                    // Called unconditionally, but it does nothing when the count grew. For
                    // example, going from 30 to 32 shows rows 30 and 31, and this call then gets
                    // start 32 and end 30.
                    HideTracks(Numberofsliders, Numberofslidersm1);
                    CurrentNumberofsliders = Numberofsliders;
                break;

                case 203:
                    Numberofsliders = 42;
                    Numberofslidersm1 = CurrentNumberofsliders;
                    if (Numberofsliders > Numberofslidersm1)
                    {
                        ShowTracks(Numberofslidersm1, Numberofsliders);
                    }
                    HideTracks(Numberofsliders, Numberofslidersm1);
                    CurrentNumberofsliders = Numberofsliders;
                break;

                case 204:
                    Numberofsliders = 44;
                    Numberofslidersm1 = CurrentNumberofsliders;
                    if (Numberofsliders > Numberofslidersm1)
                    {
                        ShowTracks(Numberofslidersm1, Numberofsliders);
                    }
                    HideTracks(Numberofsliders, Numberofslidersm1);
                    CurrentNumberofsliders = Numberofsliders;
                break;

                default:
                    Numberofsliders = 30;
                    Numberofslidersm1 = CurrentNumberofsliders;
                    if (Numberofsliders < Numberofslidersm1)
                    {
                        HideTracks(Numberofsliders, Numberofslidersm1);
                    }
                    CurrentNumberofsliders = Numberofsliders;
                break;
            }

            // The version number is shown in the heading beside the job title.
            int version = MyGUIData.MyRun->version;
            label9.Text = "Data set version = " + version.ToString();
            // For each row: the name comes from strarray, the slider text is set to 33, and the
            // base and design values come from baseinput and newinput. With data loaded, the
            // change-box write raises localtextBox_Edit and the base write raises
            // localtextBox_Changed, both without a redraw while ReDrawOpenGL is 0.
            for (int i1 = 0; i1 < Numberofsliders; i1++)
            {
                myLabel[i1].Text = CFormulaGUIData.strarray[i1];
                mytextBox[i1].Text = "33";
                mytextBox1[i1].Text = myToString(MyGUIData.baseinput[i1]);
                mytextBox2[i1].Text = myToString(MyGUIData.newinput[i1]);
                // A slider moved before the load set this row's design from the old value.
                MyGUIData.MyRun->NewDesign[i1] = MyGUIData.baseinput[i1];

                // With data loaded, checking a box raises localcheckBox_Changed, which writes fit
                // = 2 for the row and makes it current. After the loop, the last fitted row is
                // therefore highlighted.
                if (MyGUIData.MyRun->fit[i1] != 0)
                {
                    mycheckBox[i1].Checked = true;
                }
            }

            // Drawing is re-enabled before the single evaluation of the new starting values.
            ReDrawOpenGL = 1;
            if (MyGUIData.DataLoaded != 0)    // evaluate tyre for the new starting values
            {
                MyGUIData.Evaluate();
                MyOpenGLPlot.Draw();
                double value = MyGUIData.MyRun->TargetValue;
                label1.Text = "TargetValue = " + value.ToString("f6");
            }

        }   // end LoadParameterFile_Click


        /// <summary>
        /// Reads every row's design box back into NewDesign before EvaluateAll, so the results use
        /// the values as myToString displays them. For example, a design of 0.0001234567 is shown
        /// as 0.000123, and that is what gets stored. Text that cannot be read gives 0.
        /// </summary>
        unsafe private void SaveResultFiles_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                for (int k = 0; k < Numberofsliders; k++)
                {
                    string localtext = mytextBox2[k].Text;
                    double localvalue;
                    double.TryParse(localtext, out localvalue);
                    MyGUIData.MyRun->NewDesign[k] = localvalue;
                }

                MyGUIData.EvaluateAll();
                if (MyGUIData.DataLoaded != 0)
                {
                    MyOpenGLPlot.Draw();
                }
            }
        }


        /// <summary>
        /// SaveGraphis decides whether to save; the picture is written to File4 only when it
        /// returns true.
        /// </summary>
        private void SaveGraphis_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.SaveGraphis())
            {
                MyOpenGLPlot.GeneratePicture(MyGUIData.File4);
            }
        }


        /// <summary>
        /// Opens a modal list of ten curve and overlay switches whose checks mirror the plot's
        /// current flags. The order of the items must match the indices in
        /// ResultStepBox_SelectedIndexChanged, which maps index 0 to Set_M through index 9 to
        /// Set_TargetP. After the dialog closes, the plot is rescaled and redrawn.
        /// </summary>
        private void SelectResults_Click(Object sender, EventArgs e)
        {
            Form dialog = new Form();
            // A field because the selection handler reads it; each opening of the dialog replaces
            // it.
            ResultStepBox = new CheckedListBox();
            Button closeButton = new Button();
            dialog.Location = new Point(220, 112);
            dialog.Size = new Size(290, 200);
            dialog.MaximumSize = new Size(290, 370);
            dialog.MinimumSize = new Size(290, 200);
            dialog.MaximizeBox = false;
            dialog.MinimizeBox = false;
            dialog.ShowIcon = false;
            dialog.SizeGripStyle = SizeGripStyle.Hide;
            dialog.StartPosition = FormStartPosition.Manual;
            dialog.Font = MyFont;
            dialog.Text = "SelectComponents";


            ResultStepBox.Location = new Point(5, 15);
            ResultStepBox.Size = new Size(200, 140);
            ResultStepBox.Items.Clear();
            // CheckOnClick makes a single click toggle an item's check.
            ResultStepBox.CheckOnClick = true;
            ResultStepBox.SelectionMode = SelectionMode.One;
            ResultStepBox.SelectedIndexChanged += new System.EventHandler(ResultStepBox_SelectedIndexChanged);

            closeButton.Location = new Point(220, 15);
            closeButton.Size = new Size(50, 23);
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.OK;

            string referenceItem = "Reference Force F (Measurement)";
            // Each item starts checked when the matching plot flag is nonzero.
            if (MyOpenGLPlot.Get_M() != 0)
            {
                ResultStepBox.Items.Add(referenceItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(referenceItem, CheckState.Unchecked);
            }

            string additionalItem = "Additional Reference";
            if (MyOpenGLPlot.Get_MA() != 0)
            {
                ResultStepBox.Items.Add(additionalItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(additionalItem, CheckState.Unchecked);
            }

            string totalForceItem = "Total Force F";
            if (MyOpenGLPlot.Get_F() != 0)
            {
                ResultStepBox.Items.Add(totalForceItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(totalForceItem, CheckState.Unchecked);
            }

            string stickingForceItem = "Sticking Force F";
            if (MyOpenGLPlot.Get_FST() != 0)
            {
                ResultStepBox.Items.Add(stickingForceItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(stickingForceItem, CheckState.Unchecked);
            }

            string slidingForceItem = "Sliding Force F";
            if (MyOpenGLPlot.Get_FSL() != 0)
            {
                ResultStepBox.Items.Add(slidingForceItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(slidingForceItem, CheckState.Unchecked);
            }

            string boundsItem = "Accuracy bounds";
            if (MyOpenGLPlot.Get_RANGE() != 0)
            {
                ResultStepBox.Items.Add(boundsItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(boundsItem, CheckState.Unchecked);
            }

            string legendItem = "Plot Legend";
            if (MyOpenGLPlot.Get_Files() != 0)
            {
                ResultStepBox.Items.Add(legendItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(legendItem, CheckState.Unchecked);
            }

            string trackDataItem = "Track Data";
            if (MyOpenGLPlot.Get_Time() != 0)
            {
                ResultStepBox.Items.Add(trackDataItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(trackDataItem, CheckState.Unchecked);
            }

            string targetFunctionItem = "Target Function";
            if (MyOpenGLPlot.Get_TargetF() != 0)
            {
                ResultStepBox.Items.Add(targetFunctionItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(targetFunctionItem, CheckState.Unchecked);
            }

            string targetValuesItem = "Target Values";
            if (MyOpenGLPlot.Get_TargetP() != 0)
            {
                ResultStepBox.Items.Add(targetValuesItem, CheckState.Checked);
            }
            else
            {
                ResultStepBox.Items.Add(targetValuesItem, CheckState.Unchecked);
            }

            dialog.Controls.Add(this.ResultStepBox);
            dialog.Controls.Add(closeButton);
            // Modal; flags change while it is open, through the selection handler.
            dialog.ShowDialog();

            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.DoScale();
                MyOpenGLPlot.Draw();
            }
        }


        /// <summary>
        /// Opens the target-file dialog. The left list shows the data path's files that match the
        /// extension pattern, and the Add and Del buttons move selections into sorted Fx and Fy
        /// lists. The create and load buttons hand over to StoreTargetFile and LoadTargetFile.
        /// </summary>
        unsafe private void BuildTarget_Click(Object sender, EventArgs e)
        {
            // DataPath is read from the run below, so data must be loaded first.
            if (MyGUIData.DataLoaded == 0)
            {
                MessageBox.Show(" Load parameter first", "Hint");
            }
            else
            {
                Form target = new Form();
                // Fields rather than locals because the Add, Del and extension handlers reach
                // them.
                FxBox = new ListBox();
                FyBox = new ListBox();
                Files = new ListBox();

                Label dataFilesLabel = new Label();
                Label fxLabel = new Label();
                Label fyLabel = new Label();
                Label vtLabel = new Label();
                Label extensionLabel = new Label();

                Button addFxButton = new Button();
                Button delFxButton = new Button();
                Button addFyButton = new Button();
                Button delFyButton = new Button();
                Button createButton = new Button();
                Button loadButton = new Button();

                target.Location = new Point(220, 112);
                target.Size = new Size(480, 320);
                target.MaximumSize = new Size(490, 370);
                target.MinimumSize = new Size(290, 170);
                target.MaximizeBox = false;
                target.MinimizeBox = false;
                target.ShowIcon = false;
                target.SizeGripStyle = SizeGripStyle.Hide;
                target.StartPosition = FormStartPosition.Manual;
                target.Font = MyFont;
                target.Text = "SelectReferenceDataFiles";

                dataFilesLabel.Location = new Point(5, 5);
                dataFilesLabel.Size = new Size(100, 20);
                dataFilesLabel.Text = "DataFiles";

                fxLabel.Location = new Point(265, 5);
                fxLabel.Size = new Size(100, 20);
                fxLabel.Text = "Selected Fx";

                fyLabel.Location = new Point(265, 135);
                fyLabel.Size = new Size(100, 20);
                fyLabel.Text = "Selected Fy";

                vtLabel.Location = new Point(350, 262);
                vtLabel.Size = new Size(30, 20);
                vtLabel.Text = "VT =";

                extensionLabel.Location = new Point(240, 262);
                extensionLabel.Size = new Size(55, 20);
                extensionLabel.Text = "extension";

                Files.Location = new Point(5, 20);
                Files.Size = new Size(200, 225);
                Files.Items.Clear();
                Files.ScrollAlwaysVisible = true;
                // MultiExtended allows Shift and Ctrl selection, which the Add buttons take as a
                // group.
                Files.SelectionMode = SelectionMode.MultiExtended;

                FxBox.Location = new Point(265, 20);
                FxBox.Size = new Size(200, 100);
                FxBox.Items.Clear();
                FxBox.Sorted = true;
                FxBox.ScrollAlwaysVisible = true;
                FxBox.SelectionMode = SelectionMode.MultiExtended;

                FyBox.Location = new Point(265, 150);
                FyBox.Size = new Size(200, 100);
                FyBox.Items.Clear();
                FyBox.Sorted = true;
                FyBox.ScrollAlwaysVisible = true;
                FyBox.SelectionMode = SelectionMode.MultiExtended;

                addFxButton.Location = new Point(217, 50);
                addFxButton.Size = new Size(40, 23);
                addFxButton.Text = "Add";
                addFxButton.Click += new System.EventHandler(BuildTarget_AddFx);

                delFxButton.Location = new Point(217, 75);
                delFxButton.Size = new Size(40, 23);
                delFxButton.Text = "Del";
                delFxButton.Click += new System.EventHandler(BuildTarget_DelFx);

                addFyButton.Location = new Point(217, 170);
                addFyButton.Size = new Size(40, 23);
                addFyButton.Text = "Add";
                addFyButton.Click += new System.EventHandler(BuildTarget_AddFy);

                delFyButton.Location = new Point(217, 195);
                delFyButton.Size = new Size(40, 23);
                delFyButton.Text = "Del";
                delFyButton.Click += new System.EventHandler(BuildTarget_DelFy);

                createButton.Location = new Point(5, 257);
                createButton.Size = new Size(120, 23);
                createButton.Text = "create new target file";
                createButton.Click += new System.EventHandler(StoreTargetFile);

                loadButton.Location = new Point(130, 257);
                loadButton.Size = new Size(100, 23);
                loadButton.Text = "load target file";
                loadButton.Click += new System.EventHandler(LoadTargetFile);

                vtbox.Location = new Point(385, 260);
                vtbox.Size = new Size(80, 20);
                vtbox.Text = "16666";

                extension.Location = new Point(299, 260);
                extension.Size = new Size(40, 20);
                extension.Text = "*.dat";
                extension.Leave += new System.EventHandler(BuildTarget_Extension);

                target.Controls.Add(this.Files);
                target.Controls.Add(this.FxBox);
                target.Controls.Add(this.FyBox);
                target.Controls.Add(addFxButton);
                target.Controls.Add(delFxButton);
                target.Controls.Add(addFyButton);
                target.Controls.Add(delFyButton);
                target.Controls.Add(createButton);
                target.Controls.Add(loadButton);
                target.Controls.Add(dataFilesLabel);
                target.Controls.Add(fxLabel);
                target.Controls.Add(fyLabel);
                target.Controls.Add(vtLabel);
                target.Controls.Add(extensionLabel);

                target.Controls.Add(vtbox);
                target.Controls.Add(extension);


                // Directory.GetFiles returns full paths, and the list shows the name after the
                // last backslash. When there is no backslash, LastIndexOf gives -1 and
                // Substring(0) keeps the whole path.
                string[] paths = Directory.GetFiles(MyGUIData.ConvertCharToString(MyGUIData.MyRun->DataPath), extension.Text);

                for (int k = 0; k < paths.Length; k++)
                {
                    int lastBackslash = paths[k].LastIndexOf("\\");
                    Files.Items.Add(paths[k].Substring(lastBackslash + 1));
                }

                // Modal; the lists are filled before it opens.
                target.ShowDialog();
            }
        }


        /// <summary>
        /// Maps the selected item's index to the matching plot flag, 1 when checked and 0 when not,
        /// then rescales and redraws. The indices follow the order in which SelectResults_Click
        /// adds the items, and an index outside 0 to 9 sets no flag.
        /// </summary>
        private void ResultStepBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            bool isChecked;
            int index;
            index = Convert.ToInt32(ResultStepBox.SelectedIndex);
            // The checked state of the selected item decides whether its flag becomes 1 or 0.
            isChecked = ResultStepBox.GetItemChecked(index);

            switch (index)
            {
                case 0:
                    if (isChecked==true)
                    {
                        MyOpenGLPlot.Set_M(1);
                    }
                    else
                    {
                        MyOpenGLPlot.Set_M(0);
                    }
                break;
	          
                case 1:
                    if (isChecked==true)
                    {
                        MyOpenGLPlot.Set_MA(1);
                    }
                    else
                    {
                        MyOpenGLPlot.Set_MA(0);
                    }
                break;

                case 2:
                    if (isChecked==true)
                    {
                        MyOpenGLPlot.Set_F(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_F(0);
                    }
                break;

                case 3:
                    if (isChecked==true)
                    {
                        MyOpenGLPlot.Set_FST(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_FST(0);
                    }
                break;

                case 4:
                    if (isChecked==true)
                    {
                        MyOpenGLPlot.Set_FSL(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_FSL(0);
                    }
                break;

                case 5:
                    if(isChecked==true)
                    {
                        MyOpenGLPlot.Set_RANGE(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_RANGE(0);
                    }
                break;

                case 6:
                    if (isChecked==true)
                    {
                        MyOpenGLPlot.Set_Files(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_Files(0);
                    }
                break;

                case 7:
                    if (isChecked == true)
                    {
                        MyOpenGLPlot.Set_Time(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_Time(0);
                    }
                break;

                case 8:
                    if (isChecked == true)
                    {
                        MyOpenGLPlot.Set_TargetF(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_TargetF(0);
                    }
                break;
	                
                case 9:
                    if (isChecked == true)
                    {
                        MyOpenGLPlot.Set_TargetP(1);
                    }	  
                    else
                    { 
                        MyOpenGLPlot.Set_TargetP(0);
                    }
          break;

            }   // end switch

            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.DoScale();
                MyOpenGLPlot.Draw();
            }
        }   // end ResultStepBox_SelectedIndexChanged


        /// <summary>
        /// With one file selected, its text is added; with several, each selected item is added.
        /// FxBox is sorted and accepts duplicates, and nothing is added when no file is selected.
        /// </summary>
        private void BuildTarget_AddFx(Object sender, EventArgs e)
        {
            if (Files.SelectedItems.Count == 1)
            {
                FxBox.Items.Add(Files.Text);
            }
            else
            {
                foreach (object element in Files.SelectedItems)
                {
                    FxBox.Items.Add(element);
                }
            }
        }


        /// <summary>
        /// Same as BuildTarget_AddFx, for the Fy list.
        /// </summary>
        private void BuildTarget_AddFy(Object sender, EventArgs e)
        {
            if (Files.SelectedItems.Count == 1)
            {
                FyBox.Items.Add(Files.Text);
            }
            else
            {
                foreach (object element in Files.SelectedItems)
                {
                    FyBox.Items.Add(element);
                }
            }
        }


        /// <summary>
        /// Removes one entry per click: the one at SelectedIndex, which in a multi-selection list
        /// is the first selected item.
        /// </summary>
        private void BuildTarget_DelFx(Object sender, EventArgs e)
        {
            if (FxBox.SelectedItems.Count > 0)
            {
                FxBox.Items.RemoveAt(FxBox.SelectedIndex);
            }
        }


        /// <summary>
        /// Same removal, for the Fy list.
        /// </summary>
        private void BuildTarget_DelFy(Object sender, EventArgs e)
        {
            if (FyBox.SelectedItems.Count > 0)
            {
                FyBox.Items.RemoveAt(FyBox.SelectedIndex);
            }
        }


        /// <summary>
        /// Refills the file list from DataPath using the pattern in the extension box, so *.txt
        /// lists only those files. The Fx and Fy lists are left as they are.
        /// </summary>
        unsafe private void BuildTarget_Extension(Object sender, EventArgs e)
        {
            string[] paths = Directory.GetFiles(MyGUIData.ConvertCharToString(MyGUIData.MyRun->DataPath), extension.Text);
            Files.Items.Clear();
            for (int k = 0; k < paths.Length; k++)
            {
                int lastBackslash = paths[k].LastIndexOf("\\");
                Files.Items.Add(paths[k].Substring(lastBackslash + 1));
            }
        }   // end BuildTarget_Extension


        /// <summary>
        /// Passes all eight widths at once, converted from decimal to float, so a change in any one
        /// box resends every width. The plot redraws only when data is loaded.
        /// </summary>
        private void numericUpDownTextChanged(Object sender, EventArgs e)
        {
            float LineWidthr = (float)numericUpDown1.Value;
            float LineWidthsim = (float)numericUpDown2.Value;
            float LineWidtha = (float)numericUpDown3.Value;
            float LineWidthx = (float)numericUpDown4.Value;
            float LineWidthy = (float)numericUpDown5.Value;
            float LineWidthz = (float)numericUpDown6.Value;
            float LineWidthtf = (float)numericUpDown7.Value;
            float LineWidthtp = (float)numericUpDown8.Value;

            MyOpenGLPlot.Set_LineWidth(LineWidthr, LineWidthsim, LineWidtha, LineWidthx,
                                            LineWidthy, LineWidthz, LineWidthtf, LineWidthtp);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end numericUpDownTextChanged


        /// <summary>
        /// Redraws when the window is activated. Only DataLoaded == 1 counts as loaded here, while
        /// most other handlers test != 0; otherwise Draw0 draws the no-data view.
        /// </summary>
        private void Form1_Activated(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded == 1)
            {
                MyOpenGLPlot.Draw();
            }
            else
            {
                MyOpenGLPlot.Draw0();
            }
        }    // end Form1_Activated


        /// <summary>
        /// A click on the form background redraws when DataLoaded is 1.
        /// </summary>
        private void Form1_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded == 1)
            {
                MyOpenGLPlot.Draw();
            }
        }    // end Form1_Click


        /// <summary>
        /// Sets the plot's background colour, redrawing only when data is loaded.
        /// </summary>
        private void ColorDialog_Click(Object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            // The chosen colour is passed as separate A, R, G, B bytes; a cancelled dialog
            // changes nothing.
            MyOpenGLPlot.Set_Background(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }

        }   // end ColorDialog_Click


        /// <summary>
        /// Colour of the reference force curve, sent through Set_MeaForce.
        /// </summary>
        private void referenceColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_MeaForce(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end referenceColorToolStripMenuItem_Click

        
        /// <summary>
        /// Colour of the additional reference curve, sent through Set_AdditForce.
        /// </summary>
        private void additionalColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_AdditForce(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end additionalColorToolStripMenuItem_Click

        
        /// <summary>
        /// Colour of the total force curve, sent through Set_SimForce.
        /// </summary>
        private void totalForceColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_SimForce(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end totalForceColorToolStripMenuItem_Click


        /// <summary>
        /// Colour of the sticking force curve, sent through Set_FSTForce.
        /// </summary>
        private void stickingForceColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_FSTForce(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end stickingForceColorToolStripMenuItem_Click


        /// <summary>
        /// Colour of the sliding force curve, sent through Set_FSLForce.
        /// </summary>
        private void slidingForceColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_FSLForce(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end slidingForceColorToolStripMenuItem_Click


        /// <summary>
        /// Colour of the accuracy bounds, sent through Set_RangeForce.
        /// </summary>
        private void AccuracyBoundsColor_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_RangeForce(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end AccuracyBoundsColor_Click


        /// <summary>
        /// Shows the step width and the upper and lower bounds as three editable "label = value"
        /// boxes for the current row. While setrange is 0, they are first reset from the row's base
        /// value, so a base of 4 gives 50, 8 and 2. On Close, the text after each "=" is parsed
        /// back and setrange becomes 1, so the entered values last until another row's slider is
        /// entered or Reset runs.
        /// </summary>
        private void Ranges_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.DataLoaded != 0)
            {
                string text;
                Form dialog = new Form();
                int k;
                TextBox box;
                Button closeButton = new Button();
                double localvalue;
                double.TryParse(mytextBox1[currentslider].Text, out localvalue);

                if (setrange == 0)
                {
                    islider = 50;
                    Set_rangemin(localvalue * 0.5);
                    Set_rangemax(localvalue * 2.0);
                    Set_islider(islider);
                }

                dialog.Location = new Point(220, 112);
                dialog.Size = new Size(290, 130);
                dialog.MaximumSize = new Size(290, 370);
                dialog.MinimumSize = new Size(290, 110);
                dialog.MaximizeBox = false;
                dialog.MinimizeBox = false;
                dialog.ShowIcon = false;
                dialog.SizeGripStyle = SizeGripStyle.Hide;
                dialog.StartPosition = FormStartPosition.Manual;
                dialog.Font = MyFont;
                dialog.Text = "SelectRanges";

                closeButton.Location = new Point(220, 15);
                closeButton.Size = new Size(50, 23);
                closeButton.Text = "Close";
                closeButton.DialogResult = DialogResult.OK;

                // Box 0 holds the step width, box 1 the upper bound and box 2 the lower bound; the
                // read-back below relies on this order.
                for (k = 0; k < 3; k++)
                {
                    box = new TextBox();
                    box.Location = new Point(5, k * 20 + 15);
                    box.Size = new Size(210, 20);
                    switch (k)
                    {
                        case 0:
                            {
                                int stepWidth = Get_islider();
                                // The d2 format pads to at least two digits: 50 shows as 50 and 5
                                // as 05.
                                text = "Stepwidth Sensitivity    = " + stepWidth.ToString("d2");
                                box.Text = text;
                            }
                        break;

                        case 1:
                            text = "upper bound Sensitivity = " + myToString(Get_rangemax());
                            box.Text = text;
                            break;

                        case 2:
                            text = "lower bound Sensitivity = " + myToString(Get_rangemin());
                            box.Text = text;
                            break;
                    }   // end switch

                    // myrangeBox keeps the references after the dialog closes so the values can be
                    // read back.
                    myrangeBox[k] = box;
                    dialog.Controls.Add(myrangeBox[k]);   
                }   // end for

                dialog.Controls.Add(closeButton);

                // Closing with the window's close box returns Cancel, which keeps the old values
                // and leaves setrange as it was.
                if (dialog.ShowDialog()==DialogResult.OK)
                {
                    setrange = 1;
                    int j;
                    text = myrangeBox[0].Text;
                    j = text.IndexOf("=");
                    int newStepWidth;
                    // If the "=" is deleted, IndexOf gives -1 and the whole text is parsed; that
                    // fails and yields 0. int.TryParse accepts spaces around the number.
                    int.TryParse(text.Substring(j + 1),out newStepWidth);

                    Set_islider(newStepWidth);

                    text = myrangeBox[1].Text;
                    int s;
                    s = text.IndexOf("=");
                    double bound;
                    double.TryParse(text.Substring(s + 1),out bound);
                    Set_rangemax(bound);

                    text = myrangeBox[2].Text;
                    int g;
                    g = text.IndexOf("=");
                    double.TryParse(text.Substring(g + 1),out bound);
                    Set_rangemin(bound);
                    if (MyGUIData.DataLoaded != 0)
                    {
                        MyOpenGLPlot.Draw();
                    }
                }   // end if dialog.ShowDialog()
            }   // end if (MyGUIData.DataLoaded != 0)
        }   // end Ranges_Click


        /// <summary>
        /// Toggles user scaling, and the menu text names the mode the next click switches to.
        /// Turning it on with data loaded opens a dialog of ten "name = value" limits filled from
        /// the plot, and on Close all ten are parsed back and sent to the plot. Without data, or on
        /// Cancel, user scaling stays on with the plot's existing limits.
        /// </summary>
        private void UserScale_Click(Object sender, EventArgs e)
        {
            // A true result means user scaling is active, so this click returns to automatic
            // scaling.
            if (MyOpenGLPlot.Get_UserScale() == true)
            {
                userScalingToolStripMenuItem.Text = "UserScale";
                MyOpenGLPlot.Set_UserScale(false);
            }
            else
            {
                userScalingToolStripMenuItem.Text = "AutoScale";
                MyOpenGLPlot.Set_UserScale(true);

                if (MyGUIData.DataLoaded != 0)
                {
                    double limit;
                    Form dialog = new Form();
                    TextBox box;
                    int i;
                    Button closeButton = new Button();
                    dialog.Location = new Point(220, 112);
                    dialog.Size = new Size(290, 260);
                    dialog.MaximumSize = new Size(290, 370);
                    dialog.MinimumSize = new Size(290, 260);
                    dialog.MaximizeBox = false;
                    dialog.MinimizeBox = false;
                    dialog.ShowIcon = false;
                    dialog.SizeGripStyle = SizeGripStyle.Hide;
                    dialog.StartPosition = FormStartPosition.Manual;
                    dialog.Font = MyFont;
                    dialog.Text = "SelectRanges";

                    closeButton.Location = new Point(220, 15);
                    closeButton.Size = new Size(50, 23);
                    closeButton.Text = "Close";
                    closeButton.DialogResult = DialogResult.OK;

                    // Box i follows the order Fxmax, Fxmin, Fymax, Fymin, sxmax, sxmin, symax,
                    // symin, TargetFmax, TargetPmax, and the read-back repeats that order.
                    for (i = 0; i < 10; i++)
                    {
                        box = new TextBox();
                        box.Location = new Point(5, i * 20 + 15);
                        box.Size = new Size(210, 20);
                        switch (i)
                        {
                            case 0:
                                {
                                    limit = MyOpenGLPlot.Get_Fxmax();
                                    box.Text = "Fxmax = " + limit.ToString("f2");
                                }
                            break;

                            case 1:
                                {
                                    limit = MyOpenGLPlot.Get_Fxmin();
                                    box.Text = "Fxmin = " + limit.ToString("f2");
                                }
                            break;

                            case 2:
                                {
                                    limit = MyOpenGLPlot.Get_Fymax();
                                    box.Text = "Fymax = " + limit.ToString("f2");
                                }
                            break;

                            case 3:
                                {
                                    limit = MyOpenGLPlot.Get_Fymin();
                                    box.Text = "Fymin = " + limit.ToString("f2");
                                }
                            break;

                            case 4:
                                {
                                    limit = MyOpenGLPlot.Get_sxmax();
                                    // The sx limits show four decimals and the others two. Since
                                    // all ten boxes are written back on Close, a limit of 0.123456
                                    // comes back as 0.1235 even when left untouched.
                                    box.Text = "sxmax = " + limit.ToString("f4");
                                }
                            break;

                            case 5:
                                {
                                    limit = MyOpenGLPlot.Get_sxmin();
                                    box.Text = "sxmin = " + limit.ToString("f4");
                                }
                            break;

                            case 6:
                                {
                                    limit = MyOpenGLPlot.Get_symax();
                                    box.Text = "symax = " + limit.ToString("f2");
                                }
                            break;

                            case 7:
                                {
                                    limit = MyOpenGLPlot.Get_symin();
                                    box.Text = "symin = " + limit.ToString("f2");
                                }
                            break;

                            case 8:
                                {
                                    limit = MyOpenGLPlot.Get_TargetFmax();
                                    box.Text = "TargetFmax = " + limit.ToString("f2");
                                }
                            break;
	                        
                            case 9:
                                {
                                    limit = MyOpenGLPlot.Get_TargetPmax();
                                    box.Text = "TargetPmax = " + limit.ToString("f2");
                                }
                            break;
                         
                        }   // end switch

                        myrangeBox[i] = box;
                        dialog.Controls.Add(myrangeBox[i]);
                    }   // end for

                    dialog.Controls.Add(closeButton);

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        int equalsIndex;
                        string entry;
                        entry = myrangeBox[0].Text;
                        equalsIndex = entry.IndexOf("=");
                        // A box without "=" is parsed whole, which fails and sets that limit to 0.
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_Fxmax(limit);
                        entry = myrangeBox[1].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_Fxmin(limit);
                        entry = myrangeBox[2].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_Fymax(limit);
                        entry = myrangeBox[3].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_Fymin(limit);
                        entry = myrangeBox[4].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_sxmax(limit);
                        entry = myrangeBox[5].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_sxmin(limit);
                        entry = myrangeBox[6].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_symax(limit);
                        entry = myrangeBox[7].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_symin(limit);
                        entry = myrangeBox[8].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_TargetFmax(limit);
                        entry = myrangeBox[9].Text;
                        equalsIndex = entry.IndexOf("=");
                        double.TryParse(entry.Substring(equalsIndex + 1), out limit);
                        MyOpenGLPlot.Set_TargetPmax(limit);

                        if (MyGUIData.DataLoaded != 0)
                        {
                            MyOpenGLPlot.Draw();
                        }
                    }   // end if (dialog.ShowDialog() == DialogResult.OK)
                }   // if (MyGUIData.DataLoaded != 0)
            }   // end if else
        }   // end UserScale_Click


        /// <summary>
        /// Flips bestValues between 0 and 1. The menu reads IgnoreBestValues after switching to 1
        /// and UseBestValues after switching to 0.
        /// </summary>
        private void BestValues_Click(Object sender, EventArgs e)
        {
            if (bestValues == 0)
            {
                bestValuesToolStripMenuItem.Text = "IgnoreBestValues";
                bestValues = 1;
            }
            else
            {
                bestValuesToolStripMenuItem.Text = "UseBestValues";
                bestValues = 0;
            }
        }   // end BestValues_Click


        /// <summary>
        /// Builds an information dialog with four fixed text labels, plus the image from app.ico
        /// when that file exists in the current directory, which a parameter load sets to the data
        /// path. The dialog and the image are disposed once the modal dialog closes.
        /// </summary>
        private void AboutToolStrip_Click(Object sender, EventArgs e)
        {
            Form dialog = new Form();
            PictureBox logoBox;
            Label guiVersionLabel;
            Label formulaVersionLabel;
            Label copyrightLabel;
            Label infoLabel;
            logoBox = new PictureBox();
            bool logofound = false;
            if (File.Exists("app.ico") == true)
            {
                Bitmap logo = new Bitmap("app.ico");
                logoBox.Location = new Point(10, 20);
                logoBox.Name = "pictureBox1";
                logoBox.Size = new Size(40, 40);
                logoBox.Image = (Image)logo;
                logofound = true;
            }

            dialog.Location = new Point(220, 112);
            dialog.Size = new Size(340, 170);
            dialog.MaximumSize = new Size(340, 360);
            dialog.MinimumSize = new Size(340, 160);
            dialog.MaximizeBox = false;
            dialog.MinimizeBox = false;
            dialog.ShowIcon = false;
            dialog.SizeGripStyle = SizeGripStyle.Hide;
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.Font = MyFont;
            dialog.Text = "Information";
            dialog.BackColor = Color.LightGray;

            guiVersionLabel = new Label();
            guiVersionLabel.Location = new Point(55, 15);
            guiVersionLabel.Size = new Size(315, 20);
            guiVersionLabel.Text = "RMOD-K Formula GUI Version 2.07 from 05.04.2021 ";

            formulaVersionLabel = new Label();
            formulaVersionLabel.Location = new Point(55, 40);
            formulaVersionLabel.Size = new Size(255, 20);
            formulaVersionLabel.Text = "RMOD-K FormulaVersion 2.07 from 05.04.2021 ";

            copyrightLabel = new Label();
            copyrightLabel.Location = new Point(55, 65);
            copyrightLabel.Size = new Size(255, 20);
            copyrightLabel.Text = "Copyright ZALVAVIA Dynamics 05.04.2021 ";

            infoLabel = new Label();
            infoLabel.Location = new Point(55, 90);
            infoLabel.Size = new Size(255, 20);
            infoLabel.Text = "Further Information www.product-site.example";

            dialog.Controls.Add(guiVersionLabel);
            dialog.Controls.Add(formulaVersionLabel);
            dialog.Controls.Add(copyrightLabel);
            dialog.Controls.Add(infoLabel);
            if (logofound == true)
            {
                dialog.Controls.Add(logoBox);
            }

            dialog.ShowDialog();
            dialog.Dispose();
            if (logoBox.Image != null) logoBox.Image.Dispose();
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }  // end AboutToolStrip_Click


        private void OpenHelpToolStrip_Click(Object sender, EventArgs e)
        {
            // The help file is taken from the application's base directory, so it is found
            // whatever current directory a parameter load has set.
            Help.ShowHelp(this, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GUI.chm"));
        }


        /// <summary>
        /// Opens the folder browser at the data path. On OK, the chosen folder becomes the
        /// optimisation path and SelectMethod is enabled; the required order is path, then method,
        /// then run.
        /// </summary>
        unsafe private void SetPathOptimisation_Click(Object sender, EventArgs e)
        {
            FolderBrowserDialogBox = new FolderBrowserDialog();

            FolderBrowserDialogBox.SelectedPath = MyGUIData.ConvertCharToString(MyGUIData.MyRun->DataPath);
            // Cancelling leaves Optipath and the SelectMethod item as they were.
            if (FolderBrowserDialogBox.ShowDialog() == DialogResult.OK)
            {
                MyGUIData.Optipath = FolderBrowserDialogBox.SelectedPath;
                Optipath = 1;
                selectFileToolStripMenuItem.Enabled = true;
            }
            if (MyGUIData.DataLoaded == 1)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end SetPathOptimisation_Click


        /// <summary>
        /// Checks the path flag and then the method flag, and only then starts Do_Opti_Scilab on a
        /// new thread so the window stays responsive. A thread made with new Thread is a foreground
        /// thread and keeps the process running until it finishes. The draw below runs at once, not
        /// after the optimisation.
        /// </summary>
        private void RunOptimisation_Scilab_Click(Object sender, EventArgs e)
        {
            if (Optipath == 0)
            {
               MessageBox.Show(" Select optimisation path first", "Hint");
            }   // end if (Optipath == 0)
            else
            {
                if (Optimethod == 0)
                {
                    MessageBox.Show(" Select optimisation method first", "Hint");
                }   // end if (Optimethod == 0)

                else
                {
                    Thread oThread1 = new Thread(new ThreadStart(Do_Opti_Scilab));
                    oThread1.Start();   // Start the thread
                    if (MyGUIData.DataLoaded == 1)
                    {
                        MyOpenGLPlot.Draw();
                    }
                }   // end if else
            }   // end if else
        }   // end RunOptimisation_Scilab_Click


        /// <summary>
        /// Same checks and threading as the other run handler, starting Do_Opti_Matlab.
        /// </summary>
        private void RunOptimisation_Matlab_Click(Object sender, EventArgs e)
        {
            if (Optipath == 0)
            {
               MessageBox.Show(" Select optimisation path first", "Hint");
            }   // end if (Optipath == 0)
            else
            {
                if (Optimethod == 0)
                {
                    MessageBox.Show(" Select optimisation method first", "Hint");
                }   // end if (Optimethod == 0)

                else
                {
                    Thread oThread1 = new Thread(new ThreadStart(Do_Opti_Matlab));
                    oThread1.Start();   // Start the thread
                    if (MyGUIData.DataLoaded == 1)
                    {
                        MyOpenGLPlot.Draw();
                    }
                }   // end if else
            }   // end if else
        }   // end RunOptimisation_Matlab_Click


        /// <summary>
        /// A successful LoadOptiMethod sets Optimethod and enables both run items; a failure leaves
        /// them as they were.
        /// </summary>
        private void LoadOptiMethod_Click(Object sender, EventArgs e)
        {
            if (MyGUIData.LoadOptiMethod()==true)
            {
                Optimethod = 1;
                runMatlabToolStripMenuItem.Enabled = true;
                runToolStripMenuItem.Enabled = true;
            }
            if (MyGUIData.DataLoaded == 1)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end LoadOptiMethod_Click


        /// <summary>
        /// On success, shows the MF name in the heading label and sets MFDataLoaded; on failure
        /// nothing changes.
        /// </summary>
        private void LoadMFDataFile(Object sender, EventArgs e)
        {
            if (!MyGUIData.LoadMFData())
                return;
            label8.Text = MyGUIData.MFName;
            MFDataLoaded = 1;
        }    // end LoadMFDataFile


        /// <summary>
        /// Shows the loaded MF load cases as an editable table with one row per case and six
        /// columns. Edits go straight into the native MF arrays through Table_CellValueChanged, so
        /// closing the window keeps them. The six header names are written regardless of
        /// ColumnNumber, which must therefore be at least 6.
        /// </summary>
        unsafe private void BuildTargetFromMF(Object sender, EventArgs e)
        {
            DataGridView Table;
            string[] columns;

            Form target = new Form();
            Table = new DataGridView();

            target.Location = new Point(220, 112);
            target.Size = new Size(620, 329);
            target.MaximumSize = new Size(620, 360);
            target.MinimumSize = new Size(620, 329);
            target.MaximizeBox = false;
            target.MinimizeBox = false;
            target.ShowIcon = false;
            target.SizeGripStyle = SizeGripStyle.Hide;
            target.StartPosition = FormStartPosition.Manual;
            target.Font = MyFont;
            target.Text = "RunMFParameter";

            System.Data.DataTable dtbl = new System.Data.DataTable();
            // RowNumber and ColumnNumber come from the fields the constructor set to 10 and 6.
            RowNumber = Get_RowNumber();
            int columnCount = Get_ColumnNumber();
            ColumnNumber = columnCount;
            columns = new string[columnCount];
            columns[0] = "wheel load [N]";
            columns[1] = "slip max   [%]";
            columns[2] = "yaw  max   [deg]";
            columns[3] = "camber     [deg]";
            columns[4] = "# of points";
            columns[5] = "activate";

            // A DataColumn created without a type holds strings, so each number is stored in the
            // table as text.
            for (int j = 0; j < ColumnNumber; j++)
            {
                dtbl.Columns.Add(new DataColumn(columns[j]));
            }

            for (int i = 0; i < RowNumber; i++)
            {
                DataRow dr = dtbl.NewRow();
                // kmax and amax are read at index i * 500, so row 3 shows element 1500. The other
                // arrays are read at index i.
                dr[columns[0]] = MyGUIData.MyMF->Fz[i];
                dr[columns[1]] = MyGUIData.MyMF->kmax[i * 500];
                dr[columns[2]] = MyGUIData.MyMF->amax[i * 500];
                dr[columns[3]] = MyGUIData.MyMF->gmax[i];
                dr[columns[4]] = MyGUIData.MyMF->nmax[i];
                dr[columns[5]] = MyGUIData.MyMF->compute[i];
                dtbl.Rows.Add(dr);
            }

            Table.AllowUserToAddRows = false;
            Table.AllowUserToDeleteRows = false;
            Table.AllowUserToResizeRows = false;
            Table.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right;
            DataGridViewCellStyle TableDefaultCellStyle = new DataGridViewCellStyle();
            Color TableForeColor = SystemColors.WindowText;
            TableDefaultCellStyle.ForeColor = TableForeColor;
            Color TableSelectionColor = SystemColors.Highlight;
            TableDefaultCellStyle.SelectionBackColor = TableSelectionColor;
            Color TableConrtrolLightLight = SystemColors.HighlightText;
            TableDefaultCellStyle.SelectionForeColor = TableConrtrolLightLight;
            TableDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            TableDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Color TableBackColor = SystemColors.Window;
            TableDefaultCellStyle.BackColor = TableBackColor;
            Font tableDefaultFont = new Font("Microsoft Sans Serif", 8.0F,
                     FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            TableDefaultCellStyle.Font = tableDefaultFont;
            DataGridViewCellStyle tablecolumnHeadercellStyle = new DataGridViewCellStyle();
            Color tablecolumnHeadercellForeColor = SystemColors.InfoText;
            tablecolumnHeadercellStyle.ForeColor = tablecolumnHeadercellForeColor;
            tablecolumnHeadercellStyle.WrapMode = DataGridViewTriState.True;
            tablecolumnHeadercellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Color tablecolumnHeadercellBackColor = SystemColors.Control;
            tablecolumnHeadercellStyle.BackColor = tablecolumnHeadercellBackColor;
            Font tableconferam = new Font("Microsoft Sans Serif", 8.0F,
                     FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tablecolumnHeadercellStyle.Font = tableconferam;
            Table.ColumnHeadersDefaultCellStyle = tablecolumnHeadercellStyle;
            Table.DefaultCellStyle = TableDefaultCellStyle;
            Table.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Table.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            // EditOnEnter starts editing as soon as a cell is entered.
            Table.EditMode = DataGridViewEditMode.EditOnEnter;
            Table.Location = new Point(5, 10);
            Table.Name = "Table";
            Table.RowHeadersVisible = false;
            Table.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            Table.Size = new Size(600, 300);
            Table.TabIndex = 0;
            Table.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(Table_CellValueChanged);
            // Binding the filled DataTable makes the grid show its rows; with AllowUserToAddRows
            // off, no empty new row appears.
            Table.DataSource = dtbl;
            Table.AutoResizeColumns();
            target.Controls.Add(Table);
            target.ShowDialog();
        }  // end BuildTargetFromMF


        /// <summary>
        /// Rebuilds the GL window at a size scaled from theWidth and theHeight. With the
        /// constructor's 1400 and 900, both come out as 800. The form sends both Resize and
        /// SizeChanged here, so one resize can rebuild the window twice.
        /// </summary>
        private void MainWindowSizeChange(Object sender, EventArgs e)
        {
            int height;
            // Mono's AutoScale resizes the form before the constructor has made the plot.
            if (MyOpenGLPlot == null) return;
            int width = (int)(theWidth * 800.0 / 1400.0);
            height = (int)(theHeight * 800.0 / 900.0);

            // The old GL window is destroyed before a new one is made at the computed size.
            MyOpenGLPlot.DestroyGLWindow();
            MyOpenGLPlot.CreateGLWindow(width, height);
        }  // end  MainWindowSizeChange


        /// <summary>
        /// Colour of the target function curve, set through the four-argument overload of
        /// Set_TargetF; the one-argument overload switches its visibility.
        /// </summary>
        private void targetFunctionColor_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_TargetF(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end targetFunctionColor_Click


        /// <summary>
        /// Colour of the target points, set through the four-argument overload of Set_TargetP; the
        /// one-argument overload switches their visibility.
        /// </summary>
        private void targetPointColor_Click(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog(this) != DialogResult.OK) return;
            Color color = ColorDialog1.Color;
            MyOpenGLPlot.Set_TargetP(color.A, color.R, color.G, color.B);
            if (MyGUIData.DataLoaded != 0)
            {
                MyOpenGLPlot.Draw();
            }
        }   // end targetPointColor_Click


        /// <summary>
        /// Writes an edited cell into the MF array for its column: 0 Fz, 1 kmax, 2 amax, 3 gmax, 4
        /// nmax, 5 compute. The last two are whole numbers and are cast with truncation, so 12.7
        /// becomes 12 and -1.5 becomes -1.
        /// </summary>
        unsafe void Table_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView table = (DataGridView)sender;
            int column;
            string text;
            // The column comes from the current cell, which is the cell just edited.
            column = table.CurrentCellAddress.X;
            // The load case is the edited row's place in the table, which a sorted view no longer
            // shows in order.
            int loadCase = ((DataTable)table.DataSource).Rows.IndexOf(((DataRowView)table.CurrentRow.DataBoundItem).Row);
            text = table.CurrentCell.Value.ToString();
            // The edited text gets the culture's decimal separator before conversion, matching the
            // parameter fields; text that is no number changes nothing. Row i of kmax and amax
            // writes element i*500.
            text = text.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            double value;
            if (!double.TryParse(text, out value)) return;

            switch (column)
            {
                case 0:
                    MyGUIData.MyMF->Fz[loadCase] = value;
                    break;
                case 1:
                    MyGUIData.MyMF->kmax[loadCase * 500] = value;
                    break;
                case 2:
                    MyGUIData.MyMF->amax[loadCase * 500] = value;
                    break;
                case 3:
                    MyGUIData.MyMF->gmax[loadCase] = value;
                    break;
                case 4:
                    MyGUIData.MyMF->nmax[loadCase] = (int)value;
                    break;
                case 5:
                    MyGUIData.MyMF->compute[loadCase] = (int)value;
                    break;
            }   // end switch
        }   // end Table_CellValueChanged


        /// <summary>
        /// Each repaint of the form redraws the plot when DataLoaded is 1.
        /// </summary>
        private void Form1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (MyGUIData.DataLoaded == 1)
            {
                MyOpenGLPlot.Draw();
            }
        } // end Form1_Paint


        /// <summary>
        /// Each repaint of the plot panel redraws the plot when DataLoaded is 1.
        /// </summary>
        private void panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (MyGUIData.DataLoaded == 1)
            {
                MyOpenGLPlot.Draw();
            }
        } // end panel1_Paint


        /// <summary>
        /// When disposing, DisposeComponents runs first and base.Dispose(true) sits in finally, so
        /// the base form is disposed even if the container throws. The path without disposing only
        /// passes false to the base.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }   // end if
            else
            {
                base.Dispose(false);
            }
        }   // end Dispose 
    }  // end Form1
}  // end namespace
