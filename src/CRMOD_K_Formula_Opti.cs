using System.Runtime.InteropServices;

/// <summary>
/// The fitting run (10696 bytes, as allocated by CFormulaGUIData). Module1 reads the flag at
/// 7512, the array slots at 7520, 7524, 10672, 10680, 10684 and the formula slots at 10688 and
/// 10692 by offset; every one of them is four bytes wide, as in the 32-bit build.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 10696)]
unsafe struct CRMOD_K_Formula_Opti
{
	[FieldOffset(0)] public int Nmodelparameter;
	[FieldOffset(4)] public int version;
	[FieldOffset(8)] public double TargetValue;
	// Number of main files and of additional files (these follow the main ones).
	[FieldOffset(16)] public int MeainfoF;
	[FieldOffset(20)] public int MeainfoA;
	// The C library's stream pointer, a real pointer.
	[FieldOffset(24)] public _iobuf* LOGFILE;
	[FieldOffset(32)] public fixed sbyte DataPath[1024];
	// Fit flag per parameter: 2 when the parameter is a design variable, else 0.
	[FieldOffset(1056)] public fixed int fit[150];
	// The design the GUI shows; Xdes names the same array.
	[FieldOffset(1656)] public fixed double NewDesign[150];
	[FieldOffset(1656)] public fixed double Xdes[150];
	// The parameters the formula runs with, read back after each evaluation.
	[FieldOffset(2856)] public fixed double AccParameter[150];
	// Set when the arrays below are allocated.
	[FieldOffset(7512)] public int ArraysAllocated;
	[FieldOffset(7520)] int meainfoN;
	[FieldOffset(7524)] int meainfoD;
	[FieldOffset(10672)] int meaData;
	[FieldOffset(10680)] int simData;
	[FieldOffset(10688)] int discreteFormula;
	[FieldOffset(10692)] int continuousFormula;

	// Points per file.
	public int* MeainfoN { get { return (int*)meainfoN; } set { meainfoN = (int)value; } }
	// Compared direction per file: 1 x, 2 y, 3 both.
	public int* MeainfoD { get { return (int*)meainfoD; } set { meainfoD = (int)value; } }
	// Nine doubles a point: slip, slip angle, camber, Fx, Fy, Mz, Fz, VT, target sum.
	public double* MeaData { get { return (double*)meaData; } set { meaData = (int)value; } }
	// Nine doubles a point: the formula's outputs Y[0..7] and the target contribution at [8].
	public double* SimData { get { return (double*)simData; } set { simData = (int)value; } }
	public CDiscreteFormula* DiscreteFormula { get { return (CDiscreteFormula*)discreteFormula; } set { discreteFormula = (int)value; } }
	public CContinusFormula* ContinuousFormula { get { return (CContinusFormula*)continuousFormula; } set { continuousFormula = (int)value; } }
}
