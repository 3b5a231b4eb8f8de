/*
 * Builds discrete formulas from the example parameter files and checks the forces they return.
 * Each test makes a formula with Formula and then evaluates it through Forces at chosen slips,
 * slip angles, cambers and loads. One formula is reused across several evaluations within a test.
 * The checks cover the balance at zero slip, linearity and symmetry at small slip, sliding near
 * friction times load, and a stored value that changes the side force.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// The discrete solver (Module1.AllocateMatrix, ComputeNodes, SolveContact) as the program runs it: SetDiscreteParameters, then
// CalculateDiscreteFormula, with the example parameter files.
public unsafe class SolverTests
{
	static double[] Parameters(string name)
	{
		string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "examples", name);
		// Only lines of exactly three space-separated words count, and lines starting with "#" or
		// "title" are skipped. The middle word is parsed with the invariant culture, so the values
		// come out in file order. A line with different spacing is silently dropped.
		return File.ReadLines(file).Where(l => !l.StartsWith("#") && !l.StartsWith("title")).Select(l => l.Split(' '))
			.Where(w => w.Length == 3).Select(w => double.Parse(w[1], CultureInfo.InvariantCulture)).ToArray();
	}

	static CDiscreteFormula* Formula(string name, int version)
	{
		double[] values = Parameters(name);
		CDiscreteFormula* formula = Module1.ConstructDiscreteFormula((CDiscreteFormula*)Module1.@new(1080U));
		*(int*)((IntPtr)formula + 88) = version;
		fixed (double* v = values)
			Assert.Equal(0, Module1.SetDiscreteParameters(formula, v, values.Length));
		return formula;
	}

	// Y: Fx, Fy, Mz, sticking Fx, sliding Fx, sticking Fy, sliding Fy.
	static double[] Forces(CDiscreteFormula* formula, double slip, double angle, double camber = 0.0, double Fz = 4000.0)
	{
		// The inputs are slip, slip angle, camber and vertical load, followed by one fixed last
		// value.
		double[] X = { slip, angle, camber, Fz, 16666.0 };
		double[] Y = new double[8];
		fixed (double* x = X, y = Y)
			Module1.CalculateDiscreteFormula(formula, x, y);
		return Y;
	}

	[Fact]
	public void WithoutSlipOnlyCamberPushesAndTheCellsCarryTheLoad()
	{
		CDiscreteFormula* formula = Formula("tyre201.par", 201);
		foreach (double Fz in new[] { 3000.0, 5000.0 })
		{
			double[] Y = Forces(formula, 0.0, 0.0, 0.0, Fz);
			// The tolerance scales with the load: at an Fz of 5000, both |Fx| and |Fy| must stay
			// below 0.005.
			Assert.True(Math.Abs(Y[0]) < 1e-6 * Fz && Math.Abs(Y[1]) < 1e-6 * Fz);
			// Each cell's normal force stays in the row table at 780.
			double sum = 0.0;
			// The row and column counts are read from offsets 44 and 48, and the summed cell
			// forces must match Fz to 6 decimals.
			for (int i = 0; i < *(int*)((IntPtr)formula + 44); i++)
				for (int j = 0; j < *(int*)((IntPtr)formula + 48); j++)
					sum += ((double*)*(int*)(*(int*)((IntPtr)formula + 780) + i * 4))[j];
			Assert.Equal(Fz, sum, 6);
		}
		double[] cambered = Forces(formula, 0.0, 0.0, 3.0);
		// At a load of 4000, a camber of 3 must give an Fy above 80, and a camber of -3 must give
		// its exact negative.
		Assert.True(cambered[1] > 0.02 * 4000.0 && Math.Abs(cambered[0]) < 1e-6);
		Assert.Equal(-cambered[1], Forces(formula, 0.0, 0.0, -3.0)[1], 6);
	}

	[Fact]
	public void ForceIsLinearAtSmallSlipAndSlidesNearFrictionTimesLoad()
	{
		CDiscreteFormula* formula = Formula("tyre201.par", 201);
		double[] values = Parameters("tyre201.par");
		// k 0: Fx over slip, k 1: Fy over slip angle (deg); their sliding frictions are entries 10 and 14.
		for (int k = 0; k < 2; k++)
		{
			double unit = k == 0 ? 0.001 : 0.05;
			double large = k == 0 ? 1.0 : 60.0;
			double[] small = Forces(formula, k == 0 ? unit : 0.0, k == 1 ? unit : 0.0);
			double[] twice = Forces(formula, k == 0 ? 2 * unit : 0.0, k == 1 ? 2 * unit : 0.0);
			double[] backwards = Forces(formula, k == 0 ? -2 * unit : 0.0, k == 1 ? -2 * unit : 0.0);
			double[] sliding = Forces(formula, k == 0 ? large : 0.0, k == 1 ? large : 0.0);
			Assert.True(small[k] > 0.0);
			// Going from 0.001 to 0.002 of slip must double the force to 3 decimals, and -0.002
			// must mirror it.
			Assert.Equal(2.0, twice[k] / small[k], 3);
			Assert.Equal(-twice[k], backwards[k], 6);
			// The sliding force divided by the default load of 4000 must lie within 0.02 of the
			// friction entry read from the file.
			Assert.InRange(sliding[k] / 4000.0, values[k == 0 ? 10 : 14] - 0.02, values[k == 0 ? 10 : 14] + 0.02);
			foreach (double[] Y in new[] { small, sliding })
				Assert.Equal(Y[k], Y[3 + 2 * k] + Y[4 + 2 * k], 6);
			Assert.True(small[3 + 2 * k] > 0.9 * small[k] && sliding[4 + 2 * k] > 0.9 * sliding[k]);
		}
		// Mz follows the slip angle, as in the continuous formula.
		Assert.True(Forces(formula, 0.0, 1.0)[2] > 0.0 && Forces(formula, 0.0, -1.0)[2] < 0.0);
	}

	[Fact]
	public void FeedbackOfVersion204TakesBackPartOfTheSideForce()
	{
		CDiscreteFormula* formula = Formula("tyre204.par", 204);
		double withFeedback = Forces(formula, 0.0, 1.0)[1];
		*(double*)((IntPtr)formula + 616) = 0.0;
		Assert.InRange(withFeedback / Forces(formula, 0.0, 1.0)[1], 0.8, 0.95);
	}
}
