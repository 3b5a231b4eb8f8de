using System.Runtime.InteropServices;

/// <summary>
/// The Magic Formula 5.2 model (405840 bytes). Ten load cases; curve i uses 500 doubles of each
/// curve block. Coefficients and the remaining blocks are read by offset in Module1.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 405840)]
unsafe struct CMF5p2
{
	[FieldOffset(0)] public fixed int compute[10];
	[FieldOffset(40)] public fixed int nmax[10];
	[FieldOffset(80)] public fixed double Fz[10];
	// Camber in degrees.
	[FieldOffset(160)] public fixed double gmax[10];
	// Slip-angle range in degrees at [i*500], then the curve's angles.
	[FieldOffset(240)] public fixed double amax[5000];
	// Slip range in percent at [i*500], then the curve's slips.
	[FieldOffset(40240)] public fixed double kmax[5000];
}
