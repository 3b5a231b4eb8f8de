/*
 * Computes contact forces from slip, slip angle, camber and load, using a continuous closed-form
 * brush formula, a discrete cell-by-cell solver and curve tables built from Magic Formula style
 * expressions; it also sets up an optimizer record and handles module loading and app-domain exit.
 * The model state sits in caller-owned native blocks that are addressed by byte offsets. Each
 * Set…Parameters method reads a flat double array in a fixed order, and the matching Calculate
 * method later reads the fields it wrote. For the discrete model the calls go
 * ConstructDiscreteFormula, the first SetDiscreteParameters overload, then
 * CalculateDiscreteFormula (which drives SolveContact through ComputePatchSize, ComputePressure
 * and LimitShearStress), and finally CloseDiscreteFormula. At load, InitializeLanguageSupport
 * builds a reference-counted lock and an encoded exit list, and DomainUnload runs that list once,
 * in reverse order.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// Each ...Infinity field is set to positive infinity by its Initialize method, and a second
	/// method copies it into its ...Copy partner. A copy holds infinity only if the first method
	/// ran before the copying one, because before that it reads the default 0.
	/// </summary>
	internal static double continuousInfinity;

	internal static double continuousInfinityCopy;

	/// <summary>
	/// Both tables are 32 bytes of 4-byte pointers, allocated by ConstructDataPointerContainer.
	/// They are static, so every discrete formula construction replaces the pointers the previous
	/// one set. SetDiscreteParameters writes into the second slot of patchOutputs when it allocates
	/// the grids.
	/// </summary>
	internal unsafe static patchinput** patchInputs;

	internal unsafe static patchoutput** patchOutputs;

	internal static double discreteInfinity;

	internal static double discreteInfinityCopy;

	internal static double guiInfinity;

	internal static double guiInfinityCopy;

	internal static double mainInfinity;

	internal static double mainInfinityCopy;

	internal static double formInfinity;

	internal static double formInfinityCopy;

	internal static int M_CLL;

	internal static int M_CCH;

	internal static int M_RDZ;

	internal static double magicFormulaInfinity;

	internal static int M_WLD;

	internal static int M_VERT;

	internal static int M_PIN;

	internal static int M_CANG;

	internal static int M_SIM;

	internal static double magicFormulaInfinityCopy;

	internal static int M_DRA;

	internal static int M_WLDM;

	internal static int M_WLF;

	internal static int M_CLH;

	internal unsafe static double* OUTPAR;

	internal static h.bk INPRFNFILE;

	internal static int M_VXKM;

	internal static bool L_TDI;

	internal static double TDX_XOFFSET;

	internal static int M_ILOAD;

	internal static int M_LOAD;

	internal static int M_CCL;

	internal static tagPIXELFORMATDESCRIPTOR pixelFormat;

	internal static double openGlInfinity;

	internal static double openGlInfinityCopy;

	internal static uint displayListBase;

	internal static double optimizerInfinity;

	internal static double optimizerInfinityCopy;

	/// <summary>
	/// initialized becomes 1 once loading has finished, and DomainUnload ignores events until then.
	/// uninitialized is flipped from 0 to 1 exactly once, so the domain exit list runs only the
	/// first time.
	/// </summary>
	internal static int uninitialized;

	internal static double supportInfinity;

	/// <summary>
	/// These progress states follow the load stages. InitializeNativeAndPerProcess and
	/// InitializePerAppDomain move them forward, and the Reset methods return them to
	/// Uninitialized.
	/// </summary>
	internal static CrtImplementationDetails.Progress.State initializedPerAppDomain;

	internal static double supportInfinityCopy;

	internal static bool isDefaultDomain;

	internal static CrtImplementationDetails.Progress.State initializedNative;

	internal static int initialized;

	internal static CrtImplementationDetails.Progress.State initializedVtables;

	internal static CrtImplementationDetails.Progress.State initializedPerProcess;

	/// <summary>
	/// The app-domain exit list is a capacity counted in entries plus begin and end pointers that
	/// are kept in EncodePointer form. _atexit_helper appends to it and grows it, and
	/// _app_exit_callback runs it and frees it.
	/// </summary>
	internal static uint __exit_list_size_app_domain;

	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// SetLockObject clears lockHandle, and GetLockHandle only reads it. The object that Monitor
	/// actually locks on is lockObject, whose lifetime lockCount tracks through AddLockReference
	/// and RemoveLockReference.
	/// </summary>
	internal unsafe static void* lockHandle;

	internal static object lockObject;

	internal static int lockCount;

	/// <summary>
	/// This static root starts the type-name list freed by __clean_type_info_names_internal. Its
	/// next pointer sits at byte offset 4, and the root itself is never freed.
	/// </summary>
	internal static __type_info_node __type_info_root_node;

	/// <summary>
	/// Decodes the begin and end pointers of the exit list, which _atexit_helper and
	/// _initatexit_app_domain store only in encoded form. A stored value is not usable as an
	/// address until it passes through this call.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	public static extern unsafe void* DecodePointer(void* Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	public static extern unsafe void* EncodePointer(void* Ptr);

	/// <summary>
	/// _lock and _unlock bracket the type-name cleanup and must be given the same number.
	/// __clean_type_info_names_internal pairs them through its locked flag.
	/// </summary>
	[DllImport("msvcr120.dll", EntryPoint = "_unlock", CallingConvention = CallingConvention.Cdecl)]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[SecurityCritical]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _unlock(int _File);

	[DllImport("msvcr120.dll", EntryPoint = "_lock", CallingConvention = CallingConvention.Cdecl)]
	[SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _lock(int _File);

	/// <summary>
	/// These are C runtime allocation entries. Blocks from malloc and calloc go back through free,
	/// and the garbage collector tracks none of them. Their addresses are kept in 4-byte int fields
	/// throughout the model code.
	/// </summary>
	[DllImport("MSVCR120.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* malloc(uint p0);

	/// <summary>
	/// Allocates the raw block for the data pointer container in ConstructDiscreteFormula. The
	/// finally block there returns that block through delete if construction throws.
	/// </summary>
	[DllImport("MSVCR120.dll", EntryPoint = "??2@YAPAXI@Z", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* @new(uint p0);

	[DllImport("MSVCR120.dll", EntryPoint = "exit", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void exit(int p0);

	[DllImport("MSVCR120.dll", EntryPoint = "fclose", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fclose(_iobuf* p0);

	[DllImport("MSVCR120.dll", EntryPoint = "??3@YAXPAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0);

	[DllImport("MSVCR120.dll", EntryPoint = "fopen", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _iobuf* fopen(sbyte* p0, sbyte* p1);

	[DllImport("MSVCR120.dll", EntryPoint = "fflush", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fflush(_iobuf* p0);

	[DllImport("MSVCR120.dll", EntryPoint = "rewind", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void rewind(_iobuf* p0);

	[DllImport("MSVCR120.dll", EntryPoint = "calloc", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* calloc(uint p0, uint p1);

	[DllImport("MSVCR120.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void free(void* p0);

	[DllImport("MSVCR120.dll", EntryPoint = "fgets", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* fgets(sbyte* p0, int p1, _iobuf* p2);

	[DllImport("MSVCR120.dll", EntryPoint = "system", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int system(sbyte* p0);

	[DllImport("MSVCR120.dll", EntryPoint = "strstr", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strstr(sbyte* p0, sbyte* p1);

	/// <summary>
	/// Converts the current directory into the narrow DataPath buffer in ConstructFormulaOpti. The
	/// first argument receives the number of characters converted.
	/// </summary>
	[DllImport("MSVCR120.dll", EntryPoint = "wcstombs_s", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int wcstombs_s(uint* p0, sbyte* p1, uint p2, char* p3, uint p4);

	[DllImport("MSVCR120.dll", EntryPoint = "strtok", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strtok(sbyte* p0, sbyte* p1);

	[DllImport("MSVCR120.dll", EntryPoint = "strncpy", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);

	/// <summary>
	/// The OpenGL, GLU, GDI and USER entries below use StdCall, as the Windows API expects, while
	/// the C runtime entries above use Cdecl. Mixing the two up breaks the call on x86.
	/// </summary>
	[DllImport("OPENGL32.dll", EntryPoint = "glLoadIdentity", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glLoadIdentity();

	[DllImport("OPENGL32.dll", EntryPoint = "glHint", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glHint(uint p0, uint p1);

	[DllImport("OPENGL32.dll", EntryPoint = "glColor3f", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glColor3f(float p0, float p1, float p2);

	[DllImport("OPENGL32.dll", EntryPoint = "glFlush", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glFlush();

	[DllImport("OPENGL32.dll", EntryPoint = "glEnable", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glEnable(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glLineWidth", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glLineWidth(float p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glGenLists", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern uint glGenLists(int p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glViewport", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glViewport(int p0, int p1, int p2, int p3);

	[DllImport("OPENGL32.dll", EntryPoint = "glMatrixMode", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glMatrixMode(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glPushAttrib", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glPushAttrib(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glReadBuffer", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glReadBuffer(uint p0);

	[DllImport("GDI32.dll", EntryPoint = "DeleteObject", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int DeleteObject(void* p0);

	[DllImport("GDI32.dll", EntryPoint = "SelectObject", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* SelectObject(HDC__* p0, void* p1);

	[DllImport("USER32.dll", EntryPoint = "GetDC", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HDC__* GetDC(HWND__* p0);

	[DllImport("OPENGL32.dll", EntryPoint = "wglUseFontBitmapsW", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int wglUseFontBitmapsW(HDC__* p0, uint p1, uint p2, uint p3);

	[DllImport("OPENGL32.dll", EntryPoint = "glReadPixels", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void glReadPixels(int p0, int p1, int p2, int p3, uint p4, uint p5, void* p6);

	[DllImport("OPENGL32.dll", EntryPoint = "wglMakeCurrent", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int wglMakeCurrent(HDC__* p0, HGLRC__* p1);

	[DllImport("OPENGL32.dll", EntryPoint = "glListBase", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glListBase(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glPixelStoref", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glPixelStoref(uint p0, float p1);

	[DllImport("OPENGL32.dll", EntryPoint = "glShadeModel", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glShadeModel(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glBegin", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glBegin(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glDisable", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glDisable(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glPopAttrib", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glPopAttrib();

	[DllImport("OPENGL32.dll", EntryPoint = "glVertex2d", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glVertex2d(double p0, double p1);

	[DllImport("OPENGL32.dll", EntryPoint = "glRasterPos2f", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glRasterPos2f(float p0, float p1);

	[DllImport("GDI32.dll", EntryPoint = "CreateFontW", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HFONT__* CreateFontW(int p0, int p1, int p2, int p3, int p4, uint p5, uint p6, uint p7, uint p8, uint p9, uint p10, uint p11, uint p12, char* p13);

	[DllImport("OPENGL32.dll", EntryPoint = "glFinish", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glFinish();

	[DllImport("GLU32.dll", EntryPoint = "gluPerspective", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void gluPerspective(double p0, double p1, double p2, double p3);

	[DllImport("OPENGL32.dll", EntryPoint = "glEnd", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glEnd();

	[DllImport("OPENGL32.dll", EntryPoint = "glCallLists", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void glCallLists(int p0, uint p1, void* p2);

	[DllImport("OPENGL32.dll", EntryPoint = "glPointSize", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glPointSize(float p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glOrtho", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glOrtho(double p0, double p1, double p2, double p3, double p4, double p5);

	[DllImport("GDI32.dll", EntryPoint = "ChoosePixelFormat", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ChoosePixelFormat(HDC__* p0, tagPIXELFORMATDESCRIPTOR* p1);

	[DllImport("GDI32.dll", EntryPoint = "SetPixelFormat", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SetPixelFormat(HDC__* p0, int p1, tagPIXELFORMATDESCRIPTOR* p2);

	[DllImport("OPENGL32.dll", EntryPoint = "glClearColor", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glClearColor(float p0, float p1, float p2, float p3);

	[DllImport("GDI32.dll", EntryPoint = "SwapBuffers", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int SwapBuffers(HDC__* p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glClear", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glClear(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glDepthFunc", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glDepthFunc(uint p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glDeleteLists", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glDeleteLists(uint p0, int p1);

	[DllImport("OPENGL32.dll", EntryPoint = "wglCreateContext", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe HGLRC__* wglCreateContext(HDC__* p0);

	[DllImport("OPENGL32.dll", EntryPoint = "glClearDepth", CallingConvention = CallingConvention.StdCall, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void glClearDepth(double p0);

	[DllImport("MSVCR120.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError=true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	internal static void InitializeContinuousInfinity()
	{
		continuousInfinity = double.PositiveInfinity;
	}

	internal static void InitializeContinuousInfinityCopy()
	{
		continuousInfinityCopy = continuousInfinity;
	}

	/// <summary>
	/// Sets only the value at offset 232 to pi (4 atan 1), which CalculateContinuousFormula uses to
	/// turn degrees into radians. Every other field keeps whatever the caller's memory held until
	/// SetContinuousParameters fills it.
	/// </summary>
	internal unsafe static CContinusFormula* ConstructContinuousFormula(CContinusFormula* formula)
	{
		*(double*)((IntPtr)formula + 232) = Math.Atan(1.0) * 4.0;
		return formula;
	}

	internal unsafe static void DestroyContinuousFormula(CContinusFormula* formula)
	{
	}

	/// <summary>
	/// Unpacks a flat parameter array into the formula by position, and must run before the design
	/// overload, which reuses the count stored at offset 4. The version at offset 8 decides the
	/// layout: at 201 or below 26 values are read, and above 201 two more fill offsets 32 and 56,
	/// making 28. The friction and decay entries are stored as absolute values, so a sign typed
	/// into them has no effect. The method returns 0 in every case.
	/// </summary>
	internal unsafe static int SetContinuousParameters(CContinusFormula* formula, double* formulavalues, int nmodelparameter)
	{
		int index;

		*(int*)((IntPtr)formula + 4) = nmodelparameter;
		*(double*)((IntPtr)formula + 16) = (*formulavalues);
		*(double*)((IntPtr)formula + 24) = ((double*)((IntPtr)formulavalues + 8))[0];
		// index now points just past the two base stiffness values. It moves to 3 only when offset
		// 32 takes an extra entry, and every later read is shifted by the same amount.
		index = 2;
		int version = *(int*)((IntPtr)formula + 8);
		if (version > 201)
		{
			*(double*)((IntPtr)formula + 32) = ((double*)((IntPtr)formulavalues + 16))[0];
			index = 3;
		}
		*(double*)(((IntPtr)formula) + 40) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index++;
		*(double*)(((IntPtr)formula) + 48) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index++;
		if (version > 201)
		{
			*(double*)(((IntPtr)formula) + 56) = ((double*)((IntPtr)formulavalues + index * 8))[0];
			index++;
		}
		*(double*)(((IntPtr)formula) + 112) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 120) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 64) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 256) = Math.Abs(((double*)((IntPtr)formulavalues + index * 8))[0]);
		// For version 201 the static friction above is entry 7. The index then advances three
		// places, so the x positive friction comes from entry 10, and entries 8 and 9 play no part
		// in this formula.
		index = index + 1;
		index = index + 1;
		index = index + 1;
		// The eight friction terms arrive as x positive, x negative, y positive, y negative, each
		// as a friction level followed by a decay length. CalculateContinuousFormula picks one
		// pair per axis from the sign of the shifted slip.
		double xPositiveFriction = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 168) = Math.Abs(xPositiveFriction);
		double xPositiveDecay = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 176) = Math.Abs(xPositiveDecay);
		double xNegativeFriction = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 184) = Math.Abs(xNegativeFriction);
		double xNegativeDecay = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 192) = Math.Abs(xNegativeDecay);
		double yPositiveFriction = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 200) = Math.Abs(yPositiveFriction);
		double yPositiveDecay = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 208) = Math.Abs(yPositiveDecay);
		double yNegativeFriction = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 216) = Math.Abs(yNegativeFriction);
		double yNegativeDecay = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 224) = Math.Abs(yNegativeDecay);
		*(double*)(((IntPtr)formula) + 128) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		// After 128 the remaining entries fill 280, 264, 272, 288, 296, 240 and 248 in that order.
		// 240 and 248 are read from index and index + 1 without a final increment, so at version
		// 201 the last entry used is 25.
		index = index + 1;
		*(double*)(((IntPtr)formula) + 280) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 264) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 272) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 288) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 296) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 240) = ((double*)((IntPtr)formulavalues + index * 8))[0];
		*(double*)(((IntPtr)formula) + 248) = ((double*)(((IntPtr)formulavalues + 8) + index * 8))[0];

		return 0;
	}

	/// <summary>
	/// Overwrites the design-variable entries of formulavalues in place with the next values from
	/// formuladesigns, then reloads every field exactly as the other overload does. The loop runs
	/// over the count stored at offset 4, so the first overload must already have run. For isdesvar
	/// {0,1,0,1} and designs {a,b}, entries 1 and 3 become a and b and the others keep their
	/// values. The caller's array stays changed afterwards.
	/// </summary>
	internal unsafe static int SetContinuousParameters(CContinusFormula* formula, double* formulavalues, double* formuladesigns, int* isdesvar)
	{
		int index;
		int parameterIndex = 0;
		// With a stored count of 0 the do-while is skipped entirely. No design value is read, and
		// the reload below uses formulavalues unchanged.
		if (0 < *(int*)((IntPtr)formula + 4))
		{
			double* design = formuladesigns;
			do
			{
				if (*(int*)((IntPtr)isdesvar + parameterIndex * 4) != 0)
				{
					((double*)(((IntPtr)formulavalues) + parameterIndex * 8))[0] = (*design);
					design = (double*)((IntPtr)design + 8);
				}
				parameterIndex++;
			}
			while (parameterIndex < *(int*)((IntPtr)formula + 4));
		}
		*(double*)(((IntPtr)formula) + 16) = (*formulavalues);
		*(double*)(((IntPtr)formula) + 24) = ((double*)(((IntPtr)formulavalues) + 8))[0];
		index = 2;
		int version = *(int*)((IntPtr)formula + 8);
		if (version > 201)
		{
			*(double*)(((IntPtr)formula) + 32) = ((double*)(((IntPtr)formulavalues) + 16))[0];
			index = 3;
		}
		*(double*)(((IntPtr)formula) + 40) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 48) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		if (version > 201)
		{
			*(double*)(((IntPtr)formula) + 56) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
		}
		*(double*)(((IntPtr)formula) + 112) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 120) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 64) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 256) = Math.Abs(((double*)(((IntPtr)formulavalues) + index * 8))[0]);
		index = index + 1;
		index = index + 1;
		index = index + 1;
		double xPositiveFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 168) = Math.Abs(xPositiveFriction);
		double xPositiveDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 176) = Math.Abs(xPositiveDecay);
		double xNegativeFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 184) = Math.Abs(xNegativeFriction);
		double xNegativeDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 192) = Math.Abs(xNegativeDecay);
		double yPositiveFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 200) = Math.Abs(yPositiveFriction);
		double yPositiveDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 208) = Math.Abs(yPositiveDecay);
		double yNegativeFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 216) = Math.Abs(yNegativeFriction);
		double yNegativeDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 224) = Math.Abs(yNegativeDecay);
		*(double*)(((IntPtr)formula) + 128) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 280) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 264) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 272) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 288) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 296) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 240) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		*(double*)(((IntPtr)formula) + 248) = ((double*)((((IntPtr)formulavalues) + 8) + index * 8))[0];

		return 0;
	}

	/// <summary>
	/// Turns slip X[0], slip angle X[1] in degrees, load X[3] and sliding distance X[4] into the x
	/// force Y[0], the y force Y[1] and the moment Y[2]; X[2] is not read. The half length of the
	/// contact comes from the chord of a circle cut at the vertical deflection. Friction fades from
	/// its static level toward a directional level as the sliding distance grows. Each force adds a
	/// sticking part and a sliding part, split where sliding starts along the patch.
	/// </summary>
	internal unsafe static void CalculateContinuousFormula(CContinusFormula* formula, double* X, double* Y)
	{
		double factor;
		double slip = X[0];
		double angle = X[1];
		double load = X[3];
		*(double*)(((IntPtr)formula) + 80) = load;
		double distance = X[4];
		// A zero load sets all three outputs to 0 before any term that divides by load-dependent
		// values. Fields 88 to 104 then keep the values from the previous call.
		if (load == 0.0)
		{
			(Y)[0] = 0.0;
			((double*)(((IntPtr)Y) + 8))[0] = 0.0;
			((double*)(((IntPtr)Y) + 16))[0] = 0.0;
		}
		else
		{
			double referenceLoad = *(double*)(((IntPtr)formula) + 272);
			// loadDelta is positive when the load is below the reference at 272. With reference
			// 4000 and load 3000, loadDelta is 1000 and loadFactor is 1001, so stiffnessX becomes
			// 1001 times the value at 24 plus the base at 16.
			double loadDelta = referenceLoad - load;
			double loadFactor = loadDelta + 1.0;
			double stiffnessX = *(double*)(((IntPtr)formula) + 24) * loadFactor + *(double*)(((IntPtr)formula) + 16);
			double stiffnessY = *(double*)(((IntPtr)formula) + 48) * loadFactor + *(double*)(((IntPtr)formula) + 40);
			double loadOffset = *(double*)(((IntPtr)formula) + 64) * loadDelta;
			slip = *(double*)(((IntPtr)formula) + 112) + slip + loadOffset;
			// The shifted slip angle is converted with the pi at 232 and passed through tan, so 5
			// degrees becomes about 0.0875. From here on, angle holds a tangent, not degrees.
			angle = Math.Tan((*(double*)(((IntPtr)formula) + 120) + angle + loadOffset) * *(double*)(((IntPtr)formula) + 232) / 180.0);
			double xFriction;
			double xDecay;
			// The sign of the shifted value, not of the raw input, selects the friction pair. An
			// exactly zero value takes the negative-side pair.
			if (slip > 0.0)
			{
				xFriction = *(double*)(((IntPtr)formula) + 168);
				xDecay = *(double*)(((IntPtr)formula) + 176);
			}
			else
			{
				xFriction = *(double*)(((IntPtr)formula) + 184);
				xDecay = *(double*)(((IntPtr)formula) + 192);
			}
			double yFriction;
			double yDecay;
			if (angle > 0.0)
			{
				yFriction = *(double*)(((IntPtr)formula) + 200);
				yDecay = *(double*)(((IntPtr)formula) + 208);
			}
			else
			{
				yFriction = *(double*)(((IntPtr)formula) + 216);
				yDecay = *(double*)(((IntPtr)formula) + 224);
			}
			double frictionLoadFactor = *(double*)(((IntPtr)formula) + 128);
			// Static friction scales linearly with the load gap. With the factor at 128 equal to
			// 0.0001 and the load 1000 below the reference, it is 1.1 times the base at 256, and
			// the result is stored at 88 for the slide-start term.
			double staticFriction = (loadDelta * frictionLoadFactor + 1.0) * *(double*)(((IntPtr)formula) + 256);
			*(double*)(((IntPtr)formula) + 88) = staticFriction;
			// currentLoad is the value just stored at 80, so frictionScale is the same factor used
			// for staticFriction. It scales both the directional friction levels and the decay
			// lengths.
			double currentLoad = *(double*)(((IntPtr)formula) + 80);
			double frictionScale = (referenceLoad - currentLoad) * frictionLoadFactor + 1.0;
			double scaledXFriction = frictionScale * xFriction;
			double scaledYFriction = frictionScale * yFriction;
			double scaledXDecay = frictionScale * xDecay;
			double scaledYDecay = frictionScale * yDecay;
			double magnitude = Math.Sqrt(angle * angle + slip * slip);
			// When both slip components are below 1e-9 the magnitude is forced to 1. The direction
			// terms then become 0 instead of 0/0, and the sliding distance becomes the input
			// distance.
			if (Math.Abs(angle) < 1E-09 && Math.Abs(slip) < 1E-09)
			{
				magnitude = 1.0;
			}
			double directionY = angle / magnitude;
			double directionX = slip / magnitude;
			double slidingDistance = Math.Abs(magnitude * distance);
			// At zero sliding distance the exponential is 1 and mu equals the static level; as the
			// distance grows it approaches the scaled directional friction. With static 1.0,
			// directional 0.8 and a distance equal to the decay length, muX is 1 + (0.368 - 1) ×
			// 0.2 = 0.874.
			double muX = (Math.Exp(-(slidingDistance / scaledXDecay)) - 1.0) * (staticFriction - scaledXFriction) + staticFriction;
			double muY = (Math.Exp(-(slidingDistance / scaledYDecay)) - 1.0) * (staticFriction - scaledYFriction) + staticFriction;
			double radius = *(double*)(((IntPtr)formula) + 248);
			// The deflection is the load over the vertical stiffness at 240, and the half length
			// is the half chord of a circle of radius 248 at that depth. A radius of 300 mm,
			// stiffness of 200 N/mm and load of 4000 N give a 20 mm deflection and sqrt(300² -
			// 280²) = 107.7 mm.
			double deflection = currentLoad / *(double*)(((IntPtr)formula) + 240);
			double radiusMinusDeflection = radius - deflection;
			double halfLength = Math.Sqrt(radius * radius - radiusMinusDeflection * radiusMinusDeflection);
			*(double*)(((IntPtr)formula) + 96) = halfLength;
			double width = *(double*)(((IntPtr)formula) + 264);
			// factor is the load over 4 × width × half length and is kept at 104. With width 100
			// and half length 107.7 it is 4000 / 43080, about 0.093.
			factor = *(double*)(((IntPtr)formula) + 80) / (width * 4.0 * halfLength);
			*(double*)(((IntPtr)formula) + 104) = factor;
			double widthFactor = width * 3.0 * 0.5;
			double patchHalfLength = *(double*)(((IntPtr)formula) + 96);
			// slideStart marks where sliding begins along the patch. At zero slip it equals -a, so
			// the whole patch sticks. It rises with the stiffness-weighted slip and falls with
			// friction, and it is capped at a, where the whole patch slides.
			double slideStart = Math.Sqrt(stiffnessY * stiffnessY * angle * angle + stiffnessX * stiffnessX * slip * slip) * (patchHalfLength * patchHalfLength) / (widthFactor * *(double*)(((IntPtr)formula) + 88)) - patchHalfLength;
			if (slideStart > patchHalfLength)
			{
				slideStart = patchHalfLength;
			}
			// slideOffset is never positive. Its square weights the sticking terms, giving 4a² at
			// zero slip and 0 once sliding covers the patch.
			double slideOffset = slideStart - patchHalfLength;
			double slideOffsetSquared = slideOffset * slideOffset;
			// lengthMinusStart and lengthPlusStart weight the sliding terms. At zero slip
			// lengthPlusStart is 0, so only the sticking term remains, and when slideStart reaches
			// a the sliding term alone is left.
			double lengthMinusStart = patchHalfLength * 2.0 - slideStart;
			double lengthPlusStart = patchHalfLength + slideStart;
			double lengthPlusStartSquared = lengthPlusStart * lengthPlusStart;
			(Y)[0] = factor * 2.0 * directionX * muX * widthFactor * lengthMinusStart * lengthPlusStartSquared / (patchHalfLength * 3.0 * patchHalfLength) + factor * stiffnessX * slip * slideOffsetSquared;
			// The y force and the moment reread 104 and 96 into pressureFactor and factor. Those
			// fields hold the pressure factor and half length stored just above, so all three
			// outputs use the same values.
			double pressureFactor = *(double*)(((IntPtr)formula) + 104);
			factor = *(double*)(((IntPtr)formula) + 96);
			((double*)(((IntPtr)Y) + 8))[0] = pressureFactor * 2.0 * directionY * muY * widthFactor * lengthMinusStart * lengthPlusStartSquared / (factor * 3.0 * factor) + pressureFactor * stiffnessY * angle * slideOffsetSquared;
			factor = *(double*)(((IntPtr)formula) + 96);
			pressureFactor = *(double*)(((IntPtr)formula) + 104);
			double moment = pressureFactor * stiffnessY * angle * slideOffsetSquared * (slideStart * 2.0 + factor) / 3.0 - pressureFactor * directionY * muY * widthFactor * slideOffsetSquared * lengthPlusStartSquared / (factor * 2.0 * factor);
			((double*)(((IntPtr)Y) + 16))[0] = moment;
			// The moment is negated and scaled by 288 when the slip-angle tangent is positive and
			// by 296 otherwise, so each side has its own gain.
			if (angle > 0.0)
			{
				((double*)(((IntPtr)Y) + 16))[0] = -(*(double*)(((IntPtr)formula) + 288) * moment);
			}
			else
			{
				((double*)(((IntPtr)Y) + 16))[0] = -(*(double*)(((IntPtr)formula) + 296) * moment);
			}
		}
	}

	internal unsafe static void CloseContinuousFormula(CContinusFormula* formula)
	{
	}

	internal unsafe static void ResetPatchOutputs()
	{
		patchOutputs = null;
	}

	internal unsafe static void ResetPatchInputs()
	{
		patchInputs = null;
	}

	/// <summary>
	/// Allocates the two shared 32-byte tables and leaves the container block untouched. Because
	/// the tables are static, each call replaces the pointers stored by the one before.
	/// </summary>
	internal unsafe static CDataPointerContainer* ConstructDataPointerContainer(CDataPointerContainer* container)
	{
		patchOutputs = (patchoutput**)malloc(32U);
		patchInputs = (patchinput**)malloc(32U);

		return container;
	}

	internal unsafe static CDataPointerContainer* ConstructDataPointerContainer(CDataPointerContainer* container, int i)
	{
		return container;
	}

	internal unsafe static void DestroyDataPointerContainer(CDataPointerContainer* container)
	{
	}

	internal static void InitializeDiscreteInfinity()
	{
		discreteInfinity = double.PositiveInfinity;
	}

	internal static void InitializeDiscreteInfinityCopy()
	{
		discreteInfinityCopy = discreteInfinity;
	}

	internal unsafe static CDiscreteFormula* ConstructDiscreteFormula(CDiscreteFormula* formula)
	{
		*(double*)(((IntPtr)formula) + 392) = Math.Atan(1.0) * 4.0;
		*(double*)(((IntPtr)formula) + 192) = 3000.0;
		*(double*)(((IntPtr)formula) + 440) = 2.0;
		*(double*)(((IntPtr)formula) + 400) = 2.0;
		*(double*)(((IntPtr)formula) + 408) = 2.0;
		*(double*)(((IntPtr)formula) + 416) = 7.0;
		*(double*)(((IntPtr)formula) + 424) = 2.0;
		*(double*)(((IntPtr)formula) + 432) = 5.0;
		*(double*)(((IntPtr)formula) + 672) = 0.02;
		*(double*)(((IntPtr)formula) + 680) = 1.0;
		*(double*)(((IntPtr)formula) + 616) = 0.0;
		*(int*)(((IntPtr)formula) + 64) = 0;
		*(int*)(((IntPtr)formula) + 68) = 0;
		*(int*)(((IntPtr)formula) + 92) = 1;
		// @new is asked for a single byte. The container holds nothing of its own here, since the
		// tables it sets up are static.
		CDataPointerContainer* container = (CDataPointerContainer*)@new(1U);
		bool constructed = false;
		CDataPointerContainer* result = null;
		// If ConstructDataPointerContainer throws, constructed stays false and the finally block
		// deletes the raw block before the exception leaves. If @new returns null, construction is
		// skipped and null is stored in the first field.
		try
		{
			if (container != null)
			{
				result = ConstructDataPointerContainer(container);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(container);
			}
		}
		*(int*)(((IntPtr)formula) + 0) = (int)(IntPtr)result;

		return formula;
	}

	internal unsafe static void DestroyDiscreteFormula(CDiscreteFormula* formula)
	{
	}

	/// <summary>
	/// Stores one entry of a 2-by-9 coefficient table laid out row by row from offset 936. Row j
	/// and column i land at 936 + ((j-1) × 9 + (i-1)) × 8, so j = 2, i = 3 goes to 1024. It returns
	/// 0 after a store, 1 or 2 for a column outside 1 to 9 in row 1 or 2, and 0 for any other row
	/// without storing anything.
	/// </summary>
	internal unsafe static int SetDiscreteCoefficient(CDiscreteFormula* formula, int j, int i, double value)
	{
		int result = 0;
		switch (j)
		{
		case 1:
			switch (i)
			{
			case 1:
				*(double*)(((IntPtr)formula) + 936) = value;
				break;
			case 2:
				*(double*)(((IntPtr)formula) + 944) = value;
				break;
			case 3:
				*(double*)(((IntPtr)formula) + 952) = value;
				break;
			case 4:
				*(double*)(((IntPtr)formula) + 960) = value;
				break;
			case 5:
				*(double*)(((IntPtr)formula) + 968) = value;
				break;
			case 6:
				*(double*)(((IntPtr)formula) + 976) = value;
				break;
			case 7:
				*(double*)(((IntPtr)formula) + 984) = value;
				break;
			case 8:
				*(double*)(((IntPtr)formula) + 992) = value;
				break;
			case 9:
				*(double*)(((IntPtr)formula) + 1000) = value;
				break;
			default:
				result = 1;
				break;
			}
			break;
		case 2:
			switch (i)
			{
			case 1:
				*(double*)(((IntPtr)formula) + 1008) = value;
				break;
			case 2:
				*(double*)(((IntPtr)formula) + 1016) = value;
				break;
			case 3:
				*(double*)(((IntPtr)formula) + 1024) = value;
				break;
			case 4:
				*(double*)(((IntPtr)formula) + 1032) = value;
				break;
			case 5:
				*(double*)(((IntPtr)formula) + 1040) = value;
				break;
			case 6:
				*(double*)(((IntPtr)formula) + 1048) = value;
				break;
			case 7:
				*(double*)(((IntPtr)formula) + 1056) = value;
				break;
			case 8:
				*(double*)(((IntPtr)formula) + 1064) = value;
				break;
			case 9:
				*(double*)(((IntPtr)formula) + 1072) = value;
				break;
			default:
				result = 2;
				break;
			}
			break;
		default:
			return 0;
		}
		return result;
	}

	/// <summary>
	/// Reads the same table that SetDiscreteCoefficient fills. An unknown column gives 1.0 in row 1
	/// and 2.0 in row 2, and an unknown row gives 0.0, so the status codes come back as doubles.
	/// </summary>
	internal unsafe static double GetDiscreteCoefficient(CDiscreteFormula* formula, int j, int i)
	{
		int result;
		switch (j)
		{
		case 1:
			switch (i)
			{
			case 1:
				return *(double*)(((IntPtr)formula) + 936);
			case 2:
				return *(double*)(((IntPtr)formula) + 944);
			case 3:
				return *(double*)(((IntPtr)formula) + 952);
			case 4:
				return *(double*)(((IntPtr)formula) + 960);
			case 5:
				return *(double*)(((IntPtr)formula) + 968);
			case 6:
				return *(double*)(((IntPtr)formula) + 976);
			case 7:
				return *(double*)(((IntPtr)formula) + 984);
			case 8:
				return *(double*)(((IntPtr)formula) + 992);
			case 9:
				return *(double*)(((IntPtr)formula) + 1000);
			default:
				result = 1;
				break;
			}
			break;
		case 2:
			switch (i)
			{
			case 1:
				return *(double*)(((IntPtr)formula) + 1008);
			case 2:
				return *(double*)(((IntPtr)formula) + 1016);
			case 3:
				return *(double*)(((IntPtr)formula) + 1024);
			case 4:
				return *(double*)(((IntPtr)formula) + 1032);
			case 5:
				return *(double*)(((IntPtr)formula) + 1040);
			case 6:
				return *(double*)(((IntPtr)formula) + 1048);
			case 7:
				return *(double*)(((IntPtr)formula) + 1056);
			case 8:
				return *(double*)(((IntPtr)formula) + 1064);
			case 9:
				return *(double*)(((IntPtr)formula) + 1072);
			default:
				result = 2;
				break;
			}
			break;
		default:
			return 0.0;
		}
		return (double)result;
	}

	/// <summary>
	/// First and allocating setup of the discrete formula: it unpacks the parameters by position,
	/// allocates the node buffers and the cell-force table sized by the cell counts, and computes
	/// the nodes. With the version at 88 below 203 and not 202 it reads 33 values; 202 adds 112 and
	/// 136 for 35; 203 adds nine more after the output mode for 42; 204 and later add two more for
	/// 44. It returns 0, or 3 to 9 naming the allocation that failed, and buffers allocated before
	/// the failure stay allocated.
	/// </summary>
	internal unsafe static int SetDiscreteParameters(CDiscreteFormula* formula, double* formulavalues, int nmodelparameter)
	{
		*(int*)(((IntPtr)formula) + 84) = nmodelparameter;
		*(double*)(((IntPtr)formula) + 96) = (*formulavalues);
		*(double*)(((IntPtr)formula) + 104) = ((double*)(((IntPtr)formulavalues) + 8))[0];
		int index = 2;
		int version = *(int*)(((IntPtr)formula) + 88);
		if (version == 202)
		{
			*(double*)(((IntPtr)formula) + 112) = ((double*)(((IntPtr)formulavalues) + 16))[0];
			index = 3;
		}
		*(double*)(((IntPtr)formula) + 120) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 128) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		if (version == 202)
		{
			*(double*)(((IntPtr)formula) + 136) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
		}
		*(double*)(((IntPtr)formula) + 152) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 160) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 144) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		// Static friction is entry 7, or entry 8 at version 202. Unlike the continuous layout, the
		// two entries after it are stored at 168 and 176 before the eight friction terms begin.
		double staticFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 352) = Math.Abs(staticFriction);
		*(double*)(((IntPtr)formula) + 168) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 176) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		double xPositiveFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 200) = Math.Abs(xPositiveFriction);
		double xPositiveDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 208) = Math.Abs(xPositiveDecay);
		double xNegativeFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 216) = Math.Abs(xNegativeFriction);
		double xNegativeDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 224) = Math.Abs(xNegativeDecay);
		double yPositiveFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 232) = Math.Abs(yPositiveFriction);
		double yPositiveDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 240) = Math.Abs(yPositiveDecay);
		double yNegativeFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 248) = Math.Abs(yNegativeFriction);
		double yNegativeDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 256) = Math.Abs(yNegativeDecay);
		*(double*)(((IntPtr)formula) + 184) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 664) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 360) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 368) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 376) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 384) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 328) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 336) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 344) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		double lengthCellValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		// Cell counts round up, so 9.2 gives 10 length cells. The node buffers get one more slot
		// than there are cells, for the edge nodes.
		int lengthCells = (int)Math.Ceiling(lengthCellValue);
		*(int*)(((IntPtr)formula) + 44) = lengthCells;
		double widthCellValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		int widthCells = (int)Math.Ceiling(widthCellValue);
		*(int*)(((IntPtr)formula) + 48) = widthCells;
		double exponentValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		// An odd or fractional exponent loses its remainder: 7 gives 6 and 6.5 gives 6, while -3
		// gives -2 because C# keeps the sign of the dividend. An even value keeps the powers of
		// negative coordinates in ComputePatchSize non-negative.
		double remainder = exponentValue % 2.0;
		if (remainder != 0.0)
		{
			*(int*)(((IntPtr)formula) + 52) = (int)(exponentValue - remainder);
		}
		else
		{
			*(int*)(((IntPtr)formula) + 52) = (int)exponentValue;
		}
		// The three mode values also round up, so 1.5 selects mode 2. LimitShearStress reads 72,
		// ComputePressure reads 76, and 80 is the output mode that CalculateDiscreteFormula
		// switches between passes.
		double limitModeValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 72) = (int)Math.Ceiling(limitModeValue);
		double pressureModeValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 76) = (int)Math.Ceiling(pressureModeValue);
		double outputModeValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 80) = (int)Math.Ceiling(outputModeValue);
		// Versions 203 and later read nine more values. The pass count at 92 is truncated, not
		// rounded, so 2.9 means two feedback passes.
		if (version >= 203)
		{
			*(double*)(((IntPtr)formula) + 192) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 400) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 408) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 416) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 424) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 432) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 440) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(int*)(((IntPtr)formula) + 92) = (int)((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 672) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
		}
		// For version 204 and later the last two entries fill 680 and the feedback gain at 616.
		// index is not advanced after them.
		if (version >= 204)
		{
			*(double*)(((IntPtr)formula) + 680) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			*(double*)(((IntPtr)formula) + 616) = ((double*)((((IntPtr)formulavalues) + 8) + index * 8))[0];
		}
		*(int*)(((IntPtr)formula) + 60) = 6;
		// Each buffer pointer is written to its field before its null check. A failed allocation
		// therefore leaves 0 in that field and the earlier buffers in place, and the code names
		// the step: 3 and 4 for the length buffers, 5 for the width buffer, and 6 and 7 for the
		// six-entry buffers.
		uint lengthSize = (uint)(lengthCells + 1);
		void* firstLengthBuffer = calloc(lengthSize, 8U);
		*(int*)(((IntPtr)formula) + 760) = (int)firstLengthBuffer;
		if (firstLengthBuffer == null)
		{
			return 3;
		}
		void* secondLengthBuffer = calloc(lengthSize, 8U);
		*(int*)(((IntPtr)formula) + 764) = (int)secondLengthBuffer;
		if (secondLengthBuffer == null)
		{
			return 4;
		}
		uint widthSize = (uint)(widthCells + 1);
		void* widthBuffer = calloc(widthSize, 8U);
		*(int*)(((IntPtr)formula) + 768) = (int)widthBuffer;
		if (widthBuffer == null)
		{
			return 5;
		}
		void* firstSmallBuffer = calloc(6U, 8U);
		*(int*)(((IntPtr)formula) + 776) = (int)firstSmallBuffer;
		if (firstSmallBuffer == null)
		{
			return 6;
		}
		void* secondSmallBuffer = calloc(6U, 8U);
		*(int*)(((IntPtr)formula) + 772) = (int)secondSmallBuffer;
		if (secondSmallBuffer == null)
		{
			return 7;
		}
		*(int*)(((IntPtr)formula) + 780) = (int)AllocateMatrix(formula, (int)lengthSize, (int)widthSize, 0.0);
		// ComputeNodes needs the length and width buffers just allocated. It also fills the
		// pressure normaliser at 520, which every ComputePressure call in SolveContact divides by.
		ComputeNodes(formula);
		// The grid block runs only when flag 64 is non-zero and flag 68 is still 0. It sets 68 at
		// the end, so a later call never allocates the grids again. Codes 8 and 9 report the two
		// grid allocations.
		if (*(int*)(((IntPtr)formula) + 64) != 0 && *(int*)(((IntPtr)formula) + 68) == 0)
		{
			uint columnCount = (uint)(*(int*)(((IntPtr)formula) + 48));
			uint rowCount = (uint)(*(int*)(((IntPtr)formula) + 44));
			uint cellCount = columnCount * rowCount;
			void* firstGrid = calloc(cellCount, 8U);
			*(int*)(((IntPtr)formula) + 20) = (int)firstGrid;
			if (firstGrid == null)
			{
				return 8;
			}
			void* secondGrid = calloc(cellCount, 8U);
			*(int*)(((IntPtr)formula) + 24) = (int)secondGrid;
			if (secondGrid == null)
			{
				return 9;
			}
			*(int*)(((IntPtr)formula) + 12) = (int)rowCount;
			*(int*)(((IntPtr)formula) + 16) = (int)columnCount;
			*(int*)(((IntPtr)patchOutputs + 4)) = (int)((IntPtr)formula + 4);
			*(int*)(((IntPtr)formula) + 68) = 1;
		}

		return 0;
	}

	/// <summary>
	/// Reload for a formula that the first overload has already set up. It patches formulavalues
	/// from formuladesigns using the isdesvar mask over the count at 84, reloads every field in the
	/// same order, and recomputes the nodes. It allocates the grids whenever flag 68 is 0, without
	/// the flag-64 condition. It returns 6 or 7 for a failed grid and 0 otherwise.
	/// </summary>
	internal unsafe static int SetDiscreteParameters(CDiscreteFormula* formula, double* formulavalues, double* formuladesigns, int* isdesvar)
	{
		int index;
		int parameterIndex = 0;
		if (0 < *(int*)(((IntPtr)formula) + 84))
		{
			double* design = formuladesigns;
			do
			{
				if (*(int*)((IntPtr)isdesvar + parameterIndex * 4) != 0)
				{
					((double*)(((IntPtr)formulavalues) + parameterIndex * 8))[0] = (*design);
					design = (double*)((IntPtr)design + 8);
				}
				parameterIndex = parameterIndex + 1;
			}
			while (parameterIndex < *(int*)(((IntPtr)formula) + 84));
		}
		*(double*)(((IntPtr)formula) + 96) = (*formulavalues);
		*(double*)(((IntPtr)formula) + 104) = ((double*)(((IntPtr)formulavalues) + 8))[0];
		index = 2;
		int version = *(int*)(((IntPtr)formula) + 88);
		if (version == 202)
		{
			*(double*)(((IntPtr)formula) + 112) = ((double*)(((IntPtr)formulavalues) + 16))[0];
			index = 3;
		}
		*(double*)(((IntPtr)formula) + 120) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 128) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		if (version == 202)
		{
			*(double*)(((IntPtr)formula) + 136) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
		}
		*(double*)(((IntPtr)formula) + 152) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 160) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 144) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		double staticFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 352) = Math.Abs(staticFriction);
		*(double*)(((IntPtr)formula) + 168) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 176) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		double xPositiveFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 200) = Math.Abs(xPositiveFriction);
		double xPositiveDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 208) = Math.Abs(xPositiveDecay);
		double xNegativeFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 216) = Math.Abs(xNegativeFriction);
		double xNegativeDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 224) = Math.Abs(xNegativeDecay);
		double yPositiveFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 232) = Math.Abs(yPositiveFriction);
		double yPositiveDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 240) = Math.Abs(yPositiveDecay);
		double yNegativeFriction = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 248) = Math.Abs(yNegativeFriction);
		double yNegativeDecay = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 256) = Math.Abs(yNegativeDecay);
		*(double*)(((IntPtr)formula) + 184) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 664) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 360) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 368) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 376) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 384) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 328) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 336) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(double*)(((IntPtr)formula) + 344) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		double lengthCellValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 44) = (int)Math.Ceiling(lengthCellValue);
		double widthCellValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 48) = (int)Math.Ceiling(widthCellValue);
		double exponentValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		// As in the first overload, an odd or fractional exponent goes down to the even value.
		*(int*)(((IntPtr)formula) + 52) = (int)(exponentValue - exponentValue % 2.0);
		double limitModeValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 72) = (int)Math.Ceiling(limitModeValue);
		double pressureModeValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 76) = (int)Math.Ceiling(pressureModeValue);
		double outputModeValue = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
		index = index + 1;
		*(int*)(((IntPtr)formula) + 80) = (int)Math.Ceiling(outputModeValue);
		if (version >= 203)
		{
			*(double*)(((IntPtr)formula) + 192) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 400) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 408) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 416) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 424) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 432) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 440) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(int*)(((IntPtr)formula) + 92) = (int)((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
			*(double*)(((IntPtr)formula) + 672) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			index = index + 1;
		}
		if (version >= 204)
		{
			*(double*)(((IntPtr)formula) + 680) = ((double*)(((IntPtr)formulavalues) + index * 8))[0];
			*(double*)(((IntPtr)formula) + 616) = ((double*)((((IntPtr)formulavalues) + 8) + index * 8))[0];
		}
		// The node buffers and the row table allocated by the first overload are reused as they
		// are. Only the node values and the normaliser at 520 are refreshed.
		ComputeNodes(formula);
		if (*(int*)(((IntPtr)formula) + 68) == 0)
		{
			uint columnCount = (uint)(*(int*)(((IntPtr)formula) + 48));
			uint rowCount = (uint)(*(int*)(((IntPtr)formula) + 44));
			uint cellCount = rowCount * columnCount;
			void* firstGrid = calloc(cellCount, 8U);
			*(int*)(((IntPtr)formula) + 20) = (int)firstGrid;
			if (firstGrid == null)
			{
				return 6;
			}
			void* secondGrid = calloc(cellCount, 8U);
			*(int*)(((IntPtr)formula) + 24) = (int)secondGrid;
			if (secondGrid == null)
			{
				return 7;
			}
			*(int*)(((IntPtr)formula) + 12) = (int)rowCount;
			*(int*)(((IntPtr)formula) + 16) = (int)columnCount;
			*(int*)(((IntPtr)patchOutputs + 4)) = (int)((IntPtr)formula + 4);
			*(int*)(((IntPtr)formula) + 68) = 1;
		}

		return 0;
	}

	/// <summary>
	/// Writes the stored parameters back in the order SetDiscreteParameters reads them. A set
	/// followed by a get returns the same array, except that friction terms come back as absolute
	/// values and the cell counts, exponent and modes as the rounded integers. The output array
	/// must hold as many entries as the version reads: 33, 35, 42 or 44.
	/// </summary>
	internal unsafe static void GetDiscreteParameters(CDiscreteFormula* formula, double* formulavalues)
	{
		*formulavalues = *(double*)((IntPtr)formula + 96);
		*(double*)((IntPtr)formulavalues + 8) = *(double*)((IntPtr)formula + 104);
		int index = 2;
		if (*(int*)((IntPtr)formula + 88) == 202)
		{
			*(double*)((IntPtr)formulavalues + 16) = *(double*)((IntPtr)formula + 112);
			index = 3;
		}
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 120);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 128);
		index += 1;
		if (*(int*)((IntPtr)formula + 88) == 202)
		{
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 136);
			index += 1;
		}
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 152);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 160);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 144);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 352);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 168);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 176);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 200));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 208));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 216));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 224));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 232));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 240));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 248));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = Math.Abs(*(double*)((IntPtr)formula + 256));
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 184);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 664);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 360);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 368);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 376);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 384);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 328);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 336);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 344);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(int*)((IntPtr)formula + 44);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(int*)((IntPtr)formula + 48);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(int*)((IntPtr)formula + 52);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(int*)((IntPtr)formula + 72);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(int*)((IntPtr)formula + 76);
		index += 1;
		*(double*)((IntPtr)formulavalues + index * 8) = *(int*)((IntPtr)formula + 80);
		index += 1;
		if (*(int*)((IntPtr)formula + 88) >= 203)
		{
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 192);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 400);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 408);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 416);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 424);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 432);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 440);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(int*)((IntPtr)formula + 92);
			index += 1;
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 672);
			index += 1;
		}
		if (*(int*)((IntPtr)formula + 88) >= 204)
		{
			*(double*)((IntPtr)formulavalues + index * 8) = *(double*)((IntPtr)formula + 680);
			*(double*)((IntPtr)formulavalues + index * 8 + 8) = *(double*)((IntPtr)formula + 616);
		}
	}

	/// <summary>
	/// Runs SolveContact once with no feedback offset. Then, for each pass counted at 92, it feeds
	/// the previous lateral force Y[1] back through the gain at 616 as a slip-angle offset at 736
	/// and solves again, so the outputs are those of the last pass. With a positive pass count the
	/// output mode at 80 is forced to 0 and set to 1 only for the final pass.
	/// </summary>
	internal unsafe static void CalculateDiscreteFormula(CDiscreteFormula* formula, double* X, double* Y)
	{
		if (*(int*)(((IntPtr)formula) + 92) > 0)
		{
			*(int*)(((IntPtr)formula) + 80) = 0;
		}
		*(double*)(((IntPtr)formula) + 736) = 0.0;
		((double*)(((IntPtr)Y) + 8))[0] = 0.0;
		SolveContact(formula, X, Y);
		int iteration;
		int iterationCount = *(int*)(((IntPtr)formula) + 92);
		// A count of 0 leaves the single solve without feedback as the result. A negative count
		// also skips the loop, and the mode at 80 then keeps its parameter value, since only
		// positive counts reset it.
		if (iterationCount != 0)
		{
			iteration = 0;
			if (0 < iterationCount)
			{
				// The feedback gain is read at offset 616. It is loaded in the constructor as 0.0,
				// and only version 204 or later parameter sets overwrite it.
				double* feedbackFactor = (double*)((IntPtr)formula + 616);
				// Example: with gain 0.001 and a lateral force of -2000 from the previous pass,
				// the next pass solves with the slip angle shifted by +2 degrees.
				do
				{
					// On the last pass the output mode at 80 becomes 1 before the solve, so only
					// that pass runs in that mode.
					if (iteration == *(int*)(((IntPtr)formula) + 92) - 1)
					{
						*(int*)(((IntPtr)formula) + 80) = 1;
					}
					*(double*)(((IntPtr)formula) + 736) = -(*feedbackFactor * ((double*)(((IntPtr)Y) + 8))[0]);
					SolveContact(formula, X, Y);
					iteration = iteration + 1;
				}
				while (iteration < *(int*)(((IntPtr)formula) + 92));
			}
		}
	}

	/// <summary>
	/// Releases what the first SetDiscreteParameters allocated. The file handle at 36 is flushed
	/// and closed only when the output mode is 1 and flag 64 is set. Then the five node and scratch
	/// buffers are freed, followed by the rows of the table at 780 and the table itself. The row
	/// count is the current length-cell count plus one, which matches AllocateMatrix's rows while
	/// that count is unchanged.
	/// </summary>
	internal unsafe static void CloseDiscreteFormula(CDiscreteFormula* formula)
	{
		if (*(int*)(((IntPtr)formula) + 80) == 1 && *(int*)(((IntPtr)formula) + 64) != 0)
		{
			fflush((_iobuf*)*(int*)(((IntPtr)formula) + 36));
			fclose((_iobuf*)*(int*)(((IntPtr)formula) + 36));
		}
		free((void*)*(int*)(((IntPtr)formula) + 760));
		free((void*)*(int*)(((IntPtr)formula) + 764));
		free((void*)*(int*)(((IntPtr)formula) + 768));
		free((void*)*(int*)(((IntPtr)formula) + 776));
		free((void*)*(int*)(((IntPtr)formula) + 772));
		int row;
		double** matrix = (double**)*(int*)(((IntPtr)formula) + 780);
		int rowCount = *(int*)(((IntPtr)formula) + 44) + 1;
		row = 0;
		if (0 < rowCount)
		{
			do
			{
				free((void*)*(int*)(((IntPtr)matrix + row * 4)));
				row++;
			}
			while (row < rowCount);
		}
		free(matrix);
	}

	/// <summary>
	/// Relative pressure at a patch point. The coordinates are divided by the half sizes at 448 and
	/// 456, shaped by the mode at 76, and divided by the normaliser at 520. Mode 1 is 1 - u⁴ along
	/// the length only, mode 2 is (1 - u⁸)(1 + v²), and mode 3 is (1 - u⁸)(1 + 2v² - 3v⁸). Mode 1
	/// at u = 0.5 with normaliser 1.05 gives 0.9375 × 1.25 / 1.05 = 1.116. Any other mode returns 0
	/// and leaves 512 unchanged.
	/// </summary>
	internal unsafe static double ComputePressure(CDiscreteFormula* formula, double xi, double yj)
	{
		double xSquared;
		double ySquared;

		// The half sizes at 448 and 456 must be non-zero here. ComputeNodes sets them to 1 while
		// normalising, and ComputePatchSize sets the real ones before each solve.
		double relativeX = xi / *(double*)(((IntPtr)formula) + 448);
		xSquared = relativeX * relativeX;
		double relativeY = yj / *(double*)(((IntPtr)formula) + 456);
		ySquared = relativeY * relativeY;
		int distribution = *(int*)(((IntPtr)formula) + 76);
		switch (distribution)
		{
		case 1:
			{
				double pressure = (1.0 - xSquared * xSquared) * *(double*)(((IntPtr)formula) + 576) / *(double*)(((IntPtr)formula) + 520);
				*(double*)(((IntPtr)formula) + 512) = pressure;
				return pressure;
			}
		case 2:
			{
				double pressure = (1.0 - xSquared * xSquared * xSquared * xSquared) * *(double*)(((IntPtr)formula) + 584) * (ySquared + 1.0) / *(double*)(((IntPtr)formula) + 520);
				*(double*)(((IntPtr)formula) + 512) = pressure;
				return pressure;
			}
		case 3:
			{
				double pressure = (ySquared * 2.0 + 1.0 - ySquared * 3.0 * ySquared * ySquared * ySquared) * ((1.0 - xSquared * xSquared * xSquared * xSquared) * *(double*)(((IntPtr)formula) + 592)) / *(double*)(((IntPtr)formula) + 520);
				*(double*)(((IntPtr)formula) + 512) = pressure;
				return pressure;
			}
		}
		return 0.0;
	}

	/// <summary>
	/// Finds the patch extents by sampling 100 values of x from -200 to 200 in steps of 400/99
	/// (about 4.04). Where the discriminant is positive it solves the boundary equation for y.
	/// Camber at 728 tilts the section through cos and sin at 624 and 632; 640 and 648 hold shape^n
	/// and its square root; and 656 is the radius at 336 minus the deflection load/328. The largest
	/// |y| goes to 448 and the largest |x| with a solution goes to 456; SolveContact uses 448 along
	/// its length coordinate and 456 across it.
	/// </summary>
	internal unsafe static void ComputePatchSize(CDiscreteFormula* formula)
	{
		double minimumX = 0.0;
		double maximumX = 0.0;
		double minimumY = 0.0;
		double maximumY = 0.0;
		double camber = *(double*)(((IntPtr)formula) + 728);
		*(double*)(((IntPtr)formula) + 624) = Math.Cos(camber);
		*(double*)(((IntPtr)formula) + 632) = Math.Sin(camber);
		// The exponent at 52 is even after SetDiscreteParameters, so x raised to it stays
		// non-negative on the negative side of the sweep.
		int exponent = *(int*)(((IntPtr)formula) + 52);
		double shape = *(double*)(((IntPtr)formula) + 344);
		double shapePower = IntPower(shape, exponent);
		*(double*)(((IntPtr)formula) + 640) = shapePower;
		*(double*)(((IntPtr)formula) + 648) = Math.Sqrt(shapePower);
		*(double*)(((IntPtr)formula) + 656) = *(double*)(((IntPtr)formula) + 336) - *(double*)(((IntPtr)formula) + 712) / *(double*)(((IntPtr)formula) + 328);
		// cosinePower uses the exponent plus 2. It is computed once and reused for every sample,
		// since camber is fixed for the call.
		int cosineExponent = *(int*)(((IntPtr)formula) + 52) + 2;
		double cosine = *(double*)(((IntPtr)formula) + 624);
		double cosinePower = IntPower(cosine, cosineExponent);
		int found = 0;
		int step = 0;
		double radius = *(double*)(((IntPtr)formula) + 336);
		do
		{
			double x = step * 400.0 / 99.0 - 200.0;
			double currentCosine = *(double*)(((IntPtr)formula) + 624);
			double projection = currentCosine * x * *(double*)(((IntPtr)formula) + 632);
			double offset = *(double*)(((IntPtr)formula) + 656);
			double term = (offset * 2.0 + projection) * projection - radius * radius * currentCosine * currentCosine + offset * offset;
			int stepExponent = *(int*)(((IntPtr)formula) + 52);
			double xPower = IntPower(x, stepExponent);
			radius = *(double*)(((IntPtr)formula) + 336);
			// At zero camber the projection is 0 and the solution reduces to y = sqrt(r² - o² -
			// r²(x/s)^n). With r = 300, o = 280, s = 100 and n = 2, y at x = 0 is 107.7, and
			// solutions exist for |x| < 35.9. The widest sample, 34.34, therefore becomes the
			// extent at 456, and 107.7 goes to 448.
			double discriminant = -(term * *(double*)(((IntPtr)formula) + 640)) - xPower * radius * radius * cosinePower;
			if (discriminant > 0.0)
			{
				double y = Math.Sqrt(discriminant) / (*(double*)(((IntPtr)formula) + 648) * *(double*)(((IntPtr)formula) + 624));
				// The first solution seeds both bounds, and later ones only widen them. If no
				// sample has a positive discriminant, both extents stay 0.
				if (found == 0)
				{
					maximumY = y;
					minimumY = -y;
					maximumX = x;
					minimumX = x;
					found = 1;
				}
				else
				{
					if (y > maximumY)
					{
						maximumY = y;
					}
					double negativeY = -y;
					if (negativeY < minimumY)
					{
						minimumY = negativeY;
					}
					if (x > maximumX)
					{
						maximumX = x;
					}
					if (x < minimumX)
					{
						minimumX = x;
					}
				}
			}
			step = step + 1;
		}
		while (step < 100);
		// The extents are the larger of the absolute bounds on each side, so a lopsided patch is
		// treated as symmetric about the centre.
		double absoluteMaximumY = Math.Abs(maximumY);
		double absoluteMinimumY = Math.Abs(minimumY);
		double halfWidth;
		if (absoluteMaximumY > absoluteMinimumY)
		{
			halfWidth = absoluteMaximumY;
		}
		else
		{
			halfWidth = absoluteMinimumY;
		}
		*(double*)(((IntPtr)formula) + 448) = halfWidth;
		double absoluteMaximumX = Math.Abs(maximumX);
		double absoluteMinimumX = Math.Abs(minimumX);
		double halfLength;
		if (absoluteMaximumX > absoluteMinimumX)
		{
			halfLength = absoluteMaximumX;
		}
		else
		{
			halfLength = absoluteMinimumX;
		}
		*(double*)(((IntPtr)formula) + 456) = halfLength;
	}

	/// <summary>
	/// Fills two sets of derived terms from the coefficient table at 936 to 1000, the modulus at
	/// 360 and the given vertical force, lateral force and speed. Each total, at 784 and 840, is
	/// the coefficient at 1000 plus a speed term, minus a vertical term, minus half the squared
	/// lateral ratio, plus a camber correction. The second set is built the same way with no
	/// vertical force, and its parts are kept at 848 to 888 as the first set's are at 792 to 832.
	/// </summary>
	internal unsafe static void ComputeCoefficients(CDiscreteFormula* formula, double Fz, double Fy, double VT)
	{
		// VT is scaled by 0.001 before the power at 944. So 20000 becomes 20, and with power 0.5
		// and factor 2 at 936 the speed term is 2 × sqrt(20) = 8.94.
		double speed = VT * 0.001;
		double camber = *(double*)(((IntPtr)formula) + 728);
		double modulus = *(double*)(((IntPtr)formula) + 360) * 1000000.0;
		double speedTerm = Math.Pow(speed, *(double*)(((IntPtr)formula) + 944)) * *(double*)(((IntPtr)formula) + 936);
		*(double*)(((IntPtr)formula) + 792) = speedTerm;
		// The modulus from 360 is multiplied by 1e6. The stiffness is 952 × modulus + 992, and the
		// vertical term is Fz divided by it.
		double stiffness = *(double*)(((IntPtr)formula) + 952) * modulus + *(double*)(((IntPtr)formula) + 992);
		double verticalTerm = Fz / stiffness;
		*(double*)(((IntPtr)formula) + 800) = verticalTerm;
		double sign;
		// The sign of Fy decides whether the camber term at 968 adds to or subtracts from the base
		// at 960 in the lateral divisor. Fy of exactly 0 counts as positive.
		if (Fy < 0.0)
		{
			sign = -1.0;
		}
		else
		{
			sign = 1.0;
		}
		double camberTerm = *(double*)(((IntPtr)formula) + 968) * camber;
		double baseTerm = *(double*)(((IntPtr)formula) + 960);
		double lateralTerm = Fy / ((camberTerm * sign + baseTerm) * modulus);
		*(double*)(((IntPtr)formula) + 808) = lateralTerm;
		double reference = *(double*)(((IntPtr)formula) + 1000);
		double ratio = lateralTerm / reference;
		// This is half the squared ratio to the coefficient at 1000: a lateral term of 0.1 against
		// 1 gives 0.005.
		double lateralSquare = ratio * 0.5 * ratio;
		*(double*)(((IntPtr)formula) + 816) = lateralSquare;
		double offset = *(double*)(((IntPtr)formula) + 984);
		double camberSquare = *(double*)(((IntPtr)formula) + 976) * camber * camber;
		double camberCorrection = (offset - verticalTerm) * camberSquare;
		*(double*)(((IntPtr)formula) + 824) = camberCorrection;
		*(double*)(((IntPtr)formula) + 832) = stiffness;
		double total = reference + speedTerm;
		*(double*)(((IntPtr)formula) + 784) = total - verticalTerm - lateralSquare + camberCorrection;
		*(double*)(((IntPtr)formula) + 848) = speedTerm;
		double zeroTerm = 0.0 / stiffness;
		*(double*)(((IntPtr)formula) + 856) = zeroTerm;
		double secondSign;
		if (Fy < 0.0)
		{
			secondSign = -1.0;
		}
		else
		{
			secondSign = 1.0;
		}
		double secondLateralTerm = Fy / ((camberTerm * secondSign + baseTerm) * modulus);
		*(double*)(((IntPtr)formula) + 864) = secondLateralTerm;
		double secondRatio = secondLateralTerm / reference;
		double secondLateralSquare = secondRatio * 0.5 * secondRatio;
		*(double*)(((IntPtr)formula) + 872) = secondLateralSquare;
		double secondCorrection = (offset - zeroTerm) * camberSquare;
		*(double*)(((IntPtr)formula) + 880) = secondCorrection;
		*(double*)(((IntPtr)formula) + 888) = stiffness;
		*(double*)(((IntPtr)formula) + 840) = total - zeroTerm - secondLateralSquare + secondCorrection;
	}

	/// <summary>
	/// Variant of ComputePatchSize that takes its shape from row 2 of the coefficient table after
	/// ComputeCoefficients has run. It sweeps 100 samples from -0.2 to 0.2, widens each boundary
	/// solution by curvature, base and load-shift factors, and stores the extents times 1000 at 448
	/// and 456. The angle uses Fy/1048 in degrees plus the camber at 728, so the camber must
	/// already be set.
	/// </summary>
	internal unsafe static void ComputePatchSizeFromForces(CDiscreteFormula* formula, double Fz, double Fy, double VT)
	{
		double minimumX = 0.0;
		double maximumX = 0.0;
		double minimumY = 0.0;
		double maximumY = 0.0;
		int found = 0;
		ComputeCoefficients(formula, Fz, Fy, VT);
		// The shape scale, exponent and factors come from 1008 to 1072, in place of the 336 to 344
		// and 52 that ComputePatchSize uses.
		double scale = *(double*)(((IntPtr)formula) + 1008);
		double exponent = *(double*)(((IntPtr)formula) + 1064);
		double sineFactor = *(double*)(((IntPtr)formula) + 1032);
		double curvatureFactor = *(double*)(((IntPtr)formula) + 1016);
		double loadFactor = *(double*)(((IntPtr)formula) + 1024);
		double baseValue = *(double*)(((IntPtr)formula) + 1056);
		double forceScale = *(double*)(((IntPtr)formula) + 1072);
		double pi = *(double*)(((IntPtr)formula) + 392);
		// The angle combines Fy/1048 as degrees with the camber in radians. The values at 1040 and
		// 1032 then scale it inside the cosine and sine below.
		double angle = Fy / *(double*)(((IntPtr)formula) + 1048) * pi / 180.0 + *(double*)(((IntPtr)formula) + 728);
		double cosine = Math.Cos(*(double*)(((IntPtr)formula) + 1040) * angle);
		double secondTotal = *(double*)(((IntPtr)formula) + 840);
		double firstTotal = *(double*)(((IntPtr)formula) + 784);
		int step = 0;
		double sine = Math.Sin(angle * sineFactor);
		double doubleFirstTotal = firstTotal * 2.0;
		double secondTotalSquared = secondTotal * secondTotal;
		double cosineTerm = cosine * cosine * secondTotalSquared;
		double firstTotalSquared = firstTotal * firstTotal;
		double cosinePower = Math.Pow(cosine, exponent + 2.0);
		double scalePower = Math.Pow(scale, exponent);
		do
		{
			// The samples run from -0.2 to 0.2, a range 1000 times smaller than
			// ComputePatchSize's, and the extents are multiplied by 1000 at the end.
			double x = step * 0.4 / 99.0 - 0.2;
			double projection = x * 0.5 * sine;
			double discriminant = -(((doubleFirstTotal + projection) * projection - cosineTerm + firstTotalSquared) * scalePower) - Math.Pow(x, exponent) * secondTotalSquared * cosinePower;
			if (discriminant > 0.0)
			{
				double y = Math.Sqrt(discriminant) / (Math.Sqrt(scalePower) * cosine);
				double shift = x - Fy / forceScale;
				// The raw boundary value y is multiplied by (1 - cos(pi x / scale)) × curvature ×
				// y², plus the base at 1056, plus a load term quadratic in the distance of x from
				// Fy/1072.
				y = ((1.0 - Math.Cos(x / scale * pi)) * (y * y * curvatureFactor) + baseValue + loadFactor * Fz * shift * shift) * y;
				if (found == 0)
				{
					maximumY = y;
					minimumY = -y;
					maximumX = x;
					minimumX = x;
					found = 1;
				}
				else
				{
					if (y > maximumY)
					{
						maximumY = y;
					}
					double negativeY = -y;
					if (negativeY < minimumY)
					{
						minimumY = negativeY;
					}
					if (x > maximumX)
					{
						maximumX = x;
					}
					if (x < minimumX)
					{
						minimumX = x;
					}
				}
			}
			step = step + 1;
		}
		while (step < 100);
		double absoluteMaximumY = Math.Abs(maximumY);
		double absoluteMinimumY = Math.Abs(minimumY);
		double halfWidth;
		if (absoluteMaximumY > absoluteMinimumY)
		{
			halfWidth = absoluteMaximumY;
		}
		else
		{
			halfWidth = absoluteMinimumY;
		}
		*(double*)(((IntPtr)formula) + 448) = halfWidth * 1000.0;
		double absoluteMaximumX = Math.Abs(maximumX);
		double absoluteMinimumX = Math.Abs(minimumX);
		double halfLength;
		if (absoluteMaximumX > absoluteMinimumX)
		{
			halfLength = absoluteMaximumX;
		}
		else
		{
			halfLength = absoluteMinimumX;
		}
		*(double*)(((IntPtr)formula) + 456) = halfLength * 1000.0;
	}

	/// <summary>
	/// Works on the single-cell state that SolveContact leaves in the formula: slip at 464/472,
	/// stress at 480/488, sliding velocity at 496/504 and pressure at 512. It selects the
	/// directional friction and decay pairs into 264 to 288 and computes the sliding friction
	/// levels at 296/304 from the slip magnitude. If the stress magnitude exceeds pressure times
	/// the static friction at 352, it rescales the stress onto those levels in the direction the
	/// mode at 72 chooses and returns 1. Otherwise it leaves the stress unchanged and returns 0.
	/// </summary>
	internal unsafe static double LimitShearStress(CDiscreteFormula* formula)
	{
		double slipX = *(double*)(((IntPtr)formula) + 464);
		// The slip sign picks the directional pair for each axis, and a slip of exactly zero takes
		// the negative-side pair.
		if (slipX > 0.0)
		{
			*(double*)(((IntPtr)formula) + 264) = *(double*)(((IntPtr)formula) + 200);
			*(double*)(((IntPtr)formula) + 272) = *(double*)(((IntPtr)formula) + 208);
		}
		else
		{
			*(double*)(((IntPtr)formula) + 264) = *(double*)(((IntPtr)formula) + 216);
			*(double*)(((IntPtr)formula) + 272) = *(double*)(((IntPtr)formula) + 224);
		}
		double slipY = *(double*)(((IntPtr)formula) + 472);
		if (slipY > 0.0)
		{
			*(double*)(((IntPtr)formula) + 280) = *(double*)(((IntPtr)formula) + 232);
			*(double*)(((IntPtr)formula) + 288) = *(double*)(((IntPtr)formula) + 240);
		}
		else
		{
			*(double*)(((IntPtr)formula) + 280) = *(double*)(((IntPtr)formula) + 248);
			*(double*)(((IntPtr)formula) + 288) = *(double*)(((IntPtr)formula) + 256);
		}
		double slipMagnitude = Math.Sqrt(slipY * slipY + slipX * slipX);
		double stressY = *(double*)(((IntPtr)formula) + 488);
		double stressX = *(double*)(((IntPtr)formula) + 480);
		double stressMagnitude = Math.Sqrt(stressX * stressX + stressY * stressY);
		double velocityY = *(double*)(((IntPtr)formula) + 504);
		double velocityX = *(double*)(((IntPtr)formula) + 496);
		double velocityMagnitude = Math.Sqrt(velocityX * velocityX + velocityY * velocityY);
		// Magnitudes below 1e-10 are replaced by 1, so the direction ratios become 0 instead of
		// 0/0. In mode 2 a zero speed therefore drives the limited stress to 0.
		if (stressMagnitude < 1E-10)
		{
			stressMagnitude = 1.0;
		}
		if (slipMagnitude < 1E-10)
		{
			slipMagnitude = 1.0;
		}
		if (velocityMagnitude < 1E-10)
		{
			velocityMagnitude = 1.0;
		}
		double staticFriction;
		double sliding;
		// Versions other than 202 scale friction by (368 - load + 1) × 184 + 1. Version 202 uses
		// the ratio load/368 and damps the sliding part with the inverse ratio. In both cases zero
		// sliding gives exactly the scaled static friction.
		if (*(int*)(((IntPtr)formula) + 88) != 202)
		{
			// With reference 4000, load 3000 and sensitivity 0.0001, the scale is 1001 × 0.0001 +
			// 1 = 1.1001. It multiplies the static level, the directional levels, the decay
			// lengths and the sliding part.
			double loadScale = (*(double*)(((IntPtr)formula) + 368) - *(double*)(((IntPtr)formula) + 712) + 1.0) * *(double*)(((IntPtr)formula) + 184) + 1.0;
			staticFriction = *(double*)(((IntPtr)formula) + 352);
			double scaledFriction = staticFriction * loadScale;
			sliding = Math.Abs(slipMagnitude);
			*(double*)(((IntPtr)formula) + 296) = (1.0 - Math.Exp(-(sliding / (loadScale * *(double*)(((IntPtr)formula) + 272))))) * (loadScale * *(double*)(((IntPtr)formula) + 264) - scaledFriction) * loadScale + scaledFriction;
			*(double*)(((IntPtr)formula) + 304) = (1.0 - Math.Exp(-(sliding / (loadScale * *(double*)(((IntPtr)formula) + 288))))) * (loadScale * *(double*)(((IntPtr)formula) + 280) - scaledFriction) * loadScale + scaledFriction;
		}
		else
		{
			double currentLoad = *(double*)(((IntPtr)formula) + 712);
			double referenceLoad = *(double*)(((IntPtr)formula) + 368);
			double loadSensitivity = *(double*)(((IntPtr)formula) + 184);
			// With load 3000, reference 4000 and sensitivity 0.5, loadScale is 0.875 and
			// inverseScale is (4000/3000 - 1) × 0.5 + 1 = 1.1667.
			double loadScale = (currentLoad / referenceLoad - 1.0) * loadSensitivity + 1.0;
			staticFriction = *(double*)(((IntPtr)formula) + 352);
			double scaledFriction = loadScale * staticFriction;
			sliding = Math.Abs(slipMagnitude);
			double inverseScale = (referenceLoad / currentLoad - 1.0) * loadSensitivity + 1.0;
			*(double*)(((IntPtr)formula) + 296) = (1.0 - Math.Exp(-(sliding / (loadScale * *(double*)(((IntPtr)formula) + 272))))) * (loadScale * *(double*)(((IntPtr)formula) + 264) - scaledFriction) * inverseScale + scaledFriction;
			*(double*)(((IntPtr)formula) + 304) = (1.0 - Math.Exp(-(sliding / (loadScale * *(double*)(((IntPtr)formula) + 288))))) * (loadScale * *(double*)(((IntPtr)formula) + 280) - scaledFriction) * inverseScale + scaledFriction;
		}
		double pressure = *(double*)(((IntPtr)formula) + 512);
		// The threshold uses the unscaled static friction, while the limited stress uses the
		// scaled levels. With pressure 0.2 and static friction 1.0 the limit is 0.2. A stress of
		// (0.3, 0.4), magnitude 0.5, is then rescaled in mode 3 to 0.2 × level(296) × 0.6 and 0.2
		// × level(304) × 0.8.
		if (stressMagnitude > pressure * staticFriction)
		{
			int limitMode = *(int*)(((IntPtr)formula) + 72);
			// A mode outside 1 to 3 leaves an over-limit stress unchanged, and the method still
			// returns 0, so SolveContact counts the cell as sticking.
			switch (limitMode)
			{
			case 1:
				*(double*)(((IntPtr)formula) + 480) = pressure * *(double*)(((IntPtr)formula) + 296) * slipX / slipMagnitude;
				*(double*)(((IntPtr)formula) + 488) = pressure * *(double*)(((IntPtr)formula) + 304) * slipY / slipMagnitude;
				return 1.0;
			case 2:
				*(double*)(((IntPtr)formula) + 480) = pressure * *(double*)(((IntPtr)formula) + 296) * velocityX / velocityMagnitude;
				*(double*)(((IntPtr)formula) + 488) = pressure * *(double*)(((IntPtr)formula) + 304) * velocityY / velocityMagnitude;
				return 1.0;
			case 3:
				*(double*)(((IntPtr)formula) + 480) = pressure * *(double*)(((IntPtr)formula) + 296) * stressX / stressMagnitude;
				*(double*)(((IntPtr)formula) + 488) = pressure * *(double*)(((IntPtr)formula) + 304) * stressY / stressMagnitude;
				return 1.0;
			}
		}
		return 0.0;
	}

	/// <summary>
	/// Frees ir rows and then the row table. ir must equal the row count AllocateMatrix was given,
	/// and rows are read as 4-byte pointers.
	/// </summary>
	internal unsafe static void FreeMatrix(CDiscreteFormula* formula, int ir, double** p)
	{
		int row = 0;
		if (0 < ir)
		{
			do
			{
				free((void*)*(int*)(((IntPtr)p + row * 4)));
				row++;
			}
			while (row < ir);
		}
		free(p);
	}

	/// <summary>
	/// Max and Min return value2 on a tie or when either comparison involves NaN.
	/// </summary>
	internal unsafe static double Max(CDiscreteFormula* formula, double value1, double value2)
	{
		if (value1 > value2)
		{
			return value1;
		}
		return value2;
	}

	internal unsafe static double Min(CDiscreteFormula* formula, double value1, double value2)
	{
		if (value1 < value2)
		{
			return value1;
		}
		return value2;
	}

	/// <summary>
	/// Raises _X to an integer power by repeated squaring, scanning the bits of |_Y| from the
	/// lowest and multiplying the current square in for each set bit. For 3⁵: product 3, square 9,
	/// square 81, product 243. A negative power takes the reciprocal, so 2⁻³ gives 0.125, and a
	/// power of 0 returns 1 even for a base of 0.
	/// </summary>
	internal static double IntPower(double _X, int _Y)
	{
		uint exponent;
		if (_Y >= 0)
		{
			exponent = (uint)_Y;
		}
		else
		{
			exponent = (uint)(-_Y);
		}
		double product = 1.0;
		while (true)
		{
			if ((exponent & 1U) != 0U)
			{
				product = product * _X;
			}
			exponent = exponent >> 1;
			if (exponent == 0U)
			{
				break;
			}
			_X = _X * _X;
		}
		double result;
		if (_Y < 0)
		{
			result = 1.0 / product;
		}
		else
		{
			result = product;
		}
		return result;
	}

	/// <summary>
	/// Builds rows calloc blocks of cols doubles each and fills every entry with value. Only
	/// FreeMatrix or CloseDiscreteFormula releases them, using the same row count.
	/// </summary>
	internal unsafe static double** AllocateMatrix(CDiscreteFormula* formula, int rows, int cols, double value)
	{
		// A table of four-byte row pointers, as FreeMatrix and CloseDiscreteFormula read it.
		double** matrix = (double**)malloc((uint)(rows * 4));
		for (int row = 0; row < rows; row++)
		{
			double* line = (double*)calloc((uint)cols, 8U);
			for (int col = 0; col < cols; col++)
			{
				line[col] = value;
			}
			*(int*)(((IntPtr)matrix) + row * 4) = (int)line;
		}
		return matrix;
	}

	/// <summary>
	/// The node positions and pressure normalisers that the parameters alone fix. Nodes are
	/// relative to the half sizes: length nodes (760) from the leading edge +1 to the trailing
	/// edge -1, width nodes (768) from -1 to +1. The buffers at 764, 772 and 776 stay unused.
	/// </summary>
	internal unsafe static void ComputeNodes(CDiscreteFormula* formula)
	{
		int lengthCells = *(int*)(((IntPtr)formula) + 44);
		int widthCells = *(int*)(((IntPtr)formula) + 48);
		double* lengthNodes = (double*)*(int*)(((IntPtr)formula) + 760);
		double* widthNodes = (double*)*(int*)(((IntPtr)formula) + 768);
		// For 4 length cells the nodes are 1, 0.5, 0, -0.5 and -1, and the cell centres
		// SolveContact uses are 0.75, 0.25, -0.25 and -0.75.
		for (int i = 0; i <= lengthCells; i++)
		{
			lengthNodes[i] = 1.0 - 2.0 * i / lengthCells;
		}
		for (int j = 0; j <= widthCells; j++)
		{
			widthNodes[j] = 2.0 * j / widthCells - 1.0;
		}
		// Each level is the inverse mean of its profile over the patch: 1 - x^4 has the mean 4/5;
		// 1 - x^8 has 8/9, and both 1 + y^2 and 1 + 2y^2 - 3y^8 have 4/3.
		*(double*)(((IntPtr)formula) + 576) = 1.25;
		*(double*)(((IntPtr)formula) + 584) = 27.0 / 32.0;
		*(double*)(((IntPtr)formula) + 592) = 27.0 / 32.0;
		// The normaliser is the mean over the cell centres, so the relative cell pressures average
		// exactly 1. ComputePressure runs here on unit half sizes; every pass sets the real ones.
		*(double*)(((IntPtr)formula) + 448) = 1.0;
		*(double*)(((IntPtr)formula) + 456) = 1.0;
		*(double*)(((IntPtr)formula) + 520) = 1.0;
		// Example: mode 1 with 4 length cells gives centre values 0.8545 and 1.2451, each twice,
		// so the normaliser is 1.0498.
		double sum = 0.0;
		for (int i = 0; i < lengthCells; i++)
		{
			for (int j = 0; j < widthCells; j++)
			{
				sum = sum + ComputePressure(formula, (lengthNodes[i] + lengthNodes[i + 1]) * 0.5, (widthNodes[j] + widthNodes[j + 1]) * 0.5);
			}
		}
		*(double*)(((IntPtr)formula) + 520) = sum / (lengthCells * widthCells);
	}

	/// <summary>
	/// One pass of the brush contact. Parameter roles: 96/120 the bristle stiffness x/y per contact
	/// area (N/mm^3) and 104/128 their change per newton of (reference load - Fz + 1), 152/160 the
	/// slip and slip-angle (deg) shifts and 144 a shift of both per newton of (reference load - Fz),
	/// all as in the continuous formula; 352, 200 to 256, 184 and 368 the friction through
	/// LimitShearStress; 376/384 the Mz gain for positive/other slip angles; 328, 336, 344 and 52
	/// the patch through ComputePatchSize; 336 also the camber path curvature; 44/48 the cells,
	/// 72 the stress-limit mode, 76 the pressure distribution; 616 and 92 the feedback gain and
	/// passes of CalculateDiscreteFormula. 360 (modulus) serves only ComputeCoefficients; no code
	/// shows a role for 112, 136, 168, 176, 664, 192, 400 to 440, 672 and 680, which stay unused.
	/// The output mode at 80 only switches the patch output, which flag 64 never enables.
	/// </summary>
	internal unsafe static void SolveContact(CDiscreteFormula* formula, double* X, double* Y)
	{
		// X[2] is the camber in degrees, stored in radians at 728 before ComputePatchSize reads
		// it. X[3] is the load, stored at 712, and X[4] is the speed that scales the sliding
		// velocity.
		double pi = *(double*)(((IntPtr)formula) + 392);
		double load = X[3];
		double speed = X[4];
		*(double*)(((IntPtr)formula) + 712) = load;
		*(double*)(((IntPtr)formula) + 728) = X[2] * pi / 180.0;
		// The patch must be sized first, because the cell area, the mean pressure and the cell
		// positions all come from 448 and 456.
		ComputePatchSize(formula);
		double halfLength = *(double*)(((IntPtr)formula) + 448);
		double halfWidth = *(double*)(((IntPtr)formula) + 456);
		// loadDelta is measured from the reference at 368. At load 3000 and reference 4000 the
		// stiffness factor is 1001, and both slips shift by 1000 times the value at 144.
		double loadDelta = *(double*)(((IntPtr)formula) + 368) - load;
		double stiffnessX = *(double*)(((IntPtr)formula) + 104) * (loadDelta + 1.0) + *(double*)(((IntPtr)formula) + 96);
		double stiffnessY = *(double*)(((IntPtr)formula) + 128) * (loadDelta + 1.0) + *(double*)(((IntPtr)formula) + 120);
		double loadOffset = *(double*)(((IntPtr)formula) + 144) * loadDelta;
		double slipX = *(double*)(((IntPtr)formula) + 152) + X[0] + loadOffset;
		// The feedback offset at 736 adds to the slip angle in degrees.
		double slipY = Math.Tan((*(double*)(((IntPtr)formula) + 160) + X[1] + loadOffset + *(double*)(((IntPtr)formula) + 736)) * pi / 180.0);
		// Camber bends the tread's path with the curvature sin(camber)/radius (1/mm), which adds
		// the local lateral slip curvature*x.
		double curvature = Math.Sin(*(double*)(((IntPtr)formula) + 728)) / *(double*)(((IntPtr)formula) + 336);
		int lengthCells = *(int*)(((IntPtr)formula) + 44);
		int widthCells = *(int*)(((IntPtr)formula) + 48);
		double* lengthNodes = (double*)*(int*)(((IntPtr)formula) + 760);
		double* widthNodes = (double*)*(int*)(((IntPtr)formula) + 768);
		double cellArea = halfLength * 2.0 * halfWidth * 2.0 / (lengthCells * widthCells);
		// meanPressure is the load over the 2a by 2b rectangle. With a = 100, b = 50 and 4000 N it
		// is 0.2 N/mm², and with 20 by 10 cells the cell area is 100 mm².
		double meanPressure = load / (halfLength * 2.0 * halfWidth * 2.0);
		double stickingX = 0.0;
		double slidingX = 0.0;
		double stickingY = 0.0;
		double slidingY = 0.0;
		double moment = 0.0;
		for (int j = 0; j < widthCells; j++)
		{
			// The outer loop runs across the width. y is the centre of row j, scaled by the half
			// size at 456, and it stays fixed while the row's cells are walked from the leading
			// edge.
			double y = (widthNodes[j] + widthNodes[j + 1]) * 0.5 * halfWidth;
			// Each row of bristles enters undeflected at the leading edge and is sheared by the
			// slip on its way back; a sliding cell passes on the deflection its limited stress holds.
			double deflectionX = 0.0;
			double deflectionY = 0.0;
			// previousX starts at the leading edge, so the first step is half a cell and every
			// later step is a full cell.
			double previousX = halfLength;
			for (int i = 0; i < lengthCells; i++)
			{
				double x = (lengthNodes[i] + lengthNodes[i + 1]) * 0.5 * halfLength;
				double step = previousX - x;
				deflectionX = deflectionX + slipX * step;
				// The y deflection integrates the local slip over each step, using the curvature
				// at the step's midpoint. With slipX 0.01 and a 10 mm cell, the first cell is
				// sheared 0.05 mm in x.
				deflectionY = deflectionY + (slipY + curvature * (previousX + x) * 0.5) * step;
				previousX = x;
				double localSlipY = slipY + curvature * x;
				// The relative pressure times the mean, so the cells carry the load; the row table at 780
				// keeps each cell's normal force.
				double pressure = ComputePressure(formula, x, y) * meanPressure;
				*(double*)(((IntPtr)formula) + 512) = pressure;
				((double*)*(int*)(*(int*)(((IntPtr)formula) + 780) + i * 4))[j] = pressure * cellArea;
				*(double*)(((IntPtr)formula) + 464) = slipX;
				*(double*)(((IntPtr)formula) + 472) = localSlipY;
				*(double*)(((IntPtr)formula) + 480) = stiffnessX * deflectionX;
				*(double*)(((IntPtr)formula) + 488) = stiffnessY * deflectionY;
				*(double*)(((IntPtr)formula) + 496) = speed * slipX;
				*(double*)(((IntPtr)formula) + 504) = speed * localSlipY;
				// LimitShearStress reads the values just stored and may overwrite the stress at
				// 480/488. The forces below use the stress after that possible limiting.
				double sliding = LimitShearStress(formula);
				double forceX = *(double*)(((IntPtr)formula) + 480) * cellArea;
				double forceY = *(double*)(((IntPtr)formula) + 488) * cellArea;
				// Both branches add the cell to the moment below. Only the split into sticking and
				// sliding totals differs.
				if (sliding == 1.0)
				{
					deflectionX = *(double*)(((IntPtr)formula) + 480) / stiffnessX;
					deflectionY = *(double*)(((IntPtr)formula) + 488) / stiffnessY;
					slidingX = slidingX + forceX;
					slidingY = slidingY + forceY;
				}
				else
				{
					stickingX = stickingX + forceX;
					stickingY = stickingY + forceY;
				}
				// The moment is taken about the patch centre, as x times the y force minus y times
				// the x force, before the gain and sign applied at the end.
				moment = moment + x * forceY - y * forceX;
			}
		}
		// CalculateDiscreteFormula feeds Y[1] back as the next pass's slip-angle offset.
		Y[0] = stickingX + slidingX;
		Y[1] = stickingY + slidingY;
		// The moment sign is flipped as in the continuous formula, so Mz follows the slip angle.
		if (slipY > 0.0)
		{
			Y[2] = -(*(double*)(((IntPtr)formula) + 376) * moment);
		}
		else
		{
			Y[2] = -(*(double*)(((IntPtr)formula) + 384) * moment);
		}
		// Y[3] to Y[6] split the totals into sticking and sliding parts, so Y must hold seven
		// doubles.
		Y[3] = stickingX;
		Y[4] = slidingX;
		Y[5] = stickingY;
		Y[6] = slidingY;
	}

	internal static void InitializeGuiInfinity()
	{
		guiInfinity = double.PositiveInfinity;
	}

	internal static void InitializeGuiInfinityCopy()
	{
		guiInfinityCopy = guiInfinity;
	}

	internal static void InitializeMainInfinity()
	{
		mainInfinity = double.PositiveInfinity;
	}

	internal static void InitializeMainInfinityCopy()
	{
		mainInfinityCopy = mainInfinity;
	}

	/// <summary>
	/// Starts the Windows Forms message loop on a single-threaded apartment thread with the main
	/// form, and returns 0 once that form closes.
	/// </summary>
	[STAThread]
	internal static int Main(string[] args)
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		Application.Run(new FormulaGUI.Form1());

		return 0;
	}

	internal static void InitializeFormInfinity()
	{
		formInfinity = double.PositiveInfinity;
	}

	internal static void InitializeFormInfinityCopy()
	{
		formInfinityCopy = formInfinity;
	}

	internal static void InitializeMagicFormulaInfinity()
	{
		magicFormulaInfinity = double.PositiveInfinity;
	}

	internal static void InitializeMagicFormulaInfinityCopy()
	{
		magicFormulaInfinityCopy = magicFormulaInfinity;
	}

	/// <summary>
	/// Sets defaults for ten curve slots k = 0 to 9: an int at 4k that is 0, then 1 for slots 1, 3
	/// and 5; 50 points at 40 + 4k; load 1000(k + 1) at 80 + 8k; camber 0 at 160 + 8k; and ranges
	/// of 20 at 240 + 4000k and 40240 + 4000k. The coefficient block from 404768 to 405832 is
	/// zeroed except 404784 and 404792, which are 1, and 400760 becomes degrees per radian, 45 /
	/// atan 1 = 57.2958.
	/// </summary>
	internal unsafe static CMF5p2* ConstructMagicFormula(CMF5p2* model)
	{
		*(int*)(((IntPtr)model) + 400752) = 0;
		*(int*)(((IntPtr)model) + 400756) = 1000;
		*(double*)(((IntPtr)model) + 400760) = 45.0 / Math.Atan(1.0);
		*(double*)(((IntPtr)model) + 404800) = 0.0;
		*(double*)(((IntPtr)model) + 404808) = 0.0;
		*(double*)(((IntPtr)model) + 404816) = 0.0;
		*(double*)(((IntPtr)model) + 404824) = 0.0;
		*(double*)(((IntPtr)model) + 404832) = 0.0;
		*(double*)(((IntPtr)model) + 404840) = 0.0;
		*(double*)(((IntPtr)model) + 405040) = 0.0;
		*(double*)(((IntPtr)model) + 405048) = 0.0;
		*(double*)(((IntPtr)model) + 405056) = 0.0;
		*(double*)(((IntPtr)model) + 405064) = 0.0;
		*(double*)(((IntPtr)model) + 405072) = 0.0;
		*(double*)(((IntPtr)model) + 405080) = 0.0;
		*(double*)(((IntPtr)model) + 405088) = 0.0;
		*(double*)(((IntPtr)model) + 405096) = 0.0;
		*(double*)(((IntPtr)model) + 405104) = 0.0;
		*(double*)(((IntPtr)model) + 405112) = 0.0;
		*(double*)(((IntPtr)model) + 405120) = 0.0;
		*(double*)(((IntPtr)model) + 405128) = 0.0;
		*(double*)(((IntPtr)model) + 405136) = 0.0;
		*(double*)(((IntPtr)model) + 405144) = 0.0;
		*(double*)(((IntPtr)model) + 405152) = 0.0;
		*(double*)(((IntPtr)model) + 405160) = 0.0;
		*(double*)(((IntPtr)model) + 405168) = 0.0;
		*(double*)(((IntPtr)model) + 405176) = 0.0;
		*(double*)(((IntPtr)model) + 405184) = 0.0;
		*(double*)(((IntPtr)model) + 405192) = 0.0;
		*(double*)(((IntPtr)model) + 405200) = 0.0;
		*(double*)(((IntPtr)model) + 405208) = 0.0;
		*(double*)(((IntPtr)model) + 405216) = 0.0;
		*(double*)(((IntPtr)model) + 405224) = 0.0;
		*(double*)(((IntPtr)model) + 405232) = 0.0;
		*(double*)(((IntPtr)model) + 405240) = 0.0;
		*(double*)(((IntPtr)model) + 405248) = 0.0;
		*(double*)(((IntPtr)model) + 405256) = 0.0;
		*(double*)(((IntPtr)model) + 404848) = 0.0;
		*(double*)(((IntPtr)model) + 404856) = 0.0;
		*(double*)(((IntPtr)model) + 404864) = 0.0;
		*(double*)(((IntPtr)model) + 404872) = 0.0;
		*(double*)(((IntPtr)model) + 404880) = 0.0;
		*(double*)(((IntPtr)model) + 404888) = 0.0;
		*(double*)(((IntPtr)model) + 404896) = 0.0;
		*(double*)(((IntPtr)model) + 404904) = 0.0;
		*(double*)(((IntPtr)model) + 404912) = 0.0;
		*(double*)(((IntPtr)model) + 404920) = 0.0;
		*(double*)(((IntPtr)model) + 404928) = 0.0;
		*(double*)(((IntPtr)model) + 404936) = 0.0;
		*(double*)(((IntPtr)model) + 404944) = 0.0;
		*(double*)(((IntPtr)model) + 404952) = 0.0;
		*(double*)(((IntPtr)model) + 404960) = 0.0;
		*(double*)(((IntPtr)model) + 404968) = 0.0;
		*(double*)(((IntPtr)model) + 404976) = 0.0;
		*(double*)(((IntPtr)model) + 404984) = 0.0;
		*(double*)(((IntPtr)model) + 404992) = 0.0;
		*(double*)(((IntPtr)model) + 405000) = 0.0;
		*(double*)(((IntPtr)model) + 405008) = 0.0;
		*(double*)(((IntPtr)model) + 405016) = 0.0;
		*(double*)(((IntPtr)model) + 405024) = 0.0;
		*(double*)(((IntPtr)model) + 405032) = 0.0;
		*(double*)(((IntPtr)model) + 405264) = 0.0;
		*(double*)(((IntPtr)model) + 405272) = 0.0;
		*(double*)(((IntPtr)model) + 405280) = 0.0;
		*(double*)(((IntPtr)model) + 405288) = 0.0;
		*(double*)(((IntPtr)model) + 405296) = 0.0;
		*(double*)(((IntPtr)model) + 405304) = 0.0;
		*(double*)(((IntPtr)model) + 405312) = 0.0;
		*(double*)(((IntPtr)model) + 405320) = 0.0;
		*(double*)(((IntPtr)model) + 405328) = 0.0;
		*(double*)(((IntPtr)model) + 405336) = 0.0;
		*(double*)(((IntPtr)model) + 405344) = 0.0;
		*(double*)(((IntPtr)model) + 405352) = 0.0;
		*(double*)(((IntPtr)model) + 405360) = 0.0;
		*(double*)(((IntPtr)model) + 405368) = 0.0;
		*(double*)(((IntPtr)model) + 405376) = 0.0;
		*(double*)(((IntPtr)model) + 405384) = 0.0;
		*(double*)(((IntPtr)model) + 405392) = 0.0;
		*(double*)(((IntPtr)model) + 405400) = 0.0;
		*(double*)(((IntPtr)model) + 405408) = 0.0;
		*(double*)(((IntPtr)model) + 405416) = 0.0;
		*(double*)(((IntPtr)model) + 405424) = 0.0;
		*(double*)(((IntPtr)model) + 405432) = 0.0;
		*(double*)(((IntPtr)model) + 405440) = 0.0;
		*(double*)(((IntPtr)model) + 405448) = 0.0;
		*(double*)(((IntPtr)model) + 405456) = 0.0;
		*(double*)(((IntPtr)model) + 405464) = 0.0;
		*(double*)(((IntPtr)model) + 405472) = 0.0;
		*(double*)(((IntPtr)model) + 405480) = 0.0;
		*(double*)(((IntPtr)model) + 405488) = 0.0;
		*(double*)(((IntPtr)model) + 405496) = 0.0;
		*(double*)(((IntPtr)model) + 405504) = 0.0;
		*(double*)(((IntPtr)model) + 405512) = 0.0;
		*(double*)(((IntPtr)model) + 405520) = 0.0;
		*(double*)(((IntPtr)model) + 405528) = 0.0;
		*(double*)(((IntPtr)model) + 405536) = 0.0;
		*(double*)(((IntPtr)model) + 405544) = 0.0;
		*(double*)(((IntPtr)model) + 405552) = 0.0;
		*(double*)(((IntPtr)model) + 405560) = 0.0;
		*(double*)(((IntPtr)model) + 405568) = 0.0;
		*(double*)(((IntPtr)model) + 405576) = 0.0;
		*(double*)(((IntPtr)model) + 405584) = 0.0;
		*(double*)(((IntPtr)model) + 405592) = 0.0;
		*(double*)(((IntPtr)model) + 405600) = 0.0;
		*(double*)(((IntPtr)model) + 405608) = 0.0;
		*(double*)(((IntPtr)model) + 405616) = 0.0;
		*(double*)(((IntPtr)model) + 405624) = 0.0;
		*(double*)(((IntPtr)model) + 405632) = 0.0;
		*(double*)(((IntPtr)model) + 405640) = 0.0;
		*(double*)(((IntPtr)model) + 405648) = 0.0;
		*(double*)(((IntPtr)model) + 405656) = 0.0;
		*(double*)(((IntPtr)model) + 405664) = 0.0;
		*(double*)(((IntPtr)model) + 405672) = 0.0;
		*(double*)(((IntPtr)model) + 405680) = 0.0;
		*(double*)(((IntPtr)model) + 405688) = 0.0;
		*(double*)(((IntPtr)model) + 405696) = 0.0;
		*(double*)(((IntPtr)model) + 405704) = 0.0;
		*(double*)(((IntPtr)model) + 405712) = 0.0;
		*(double*)(((IntPtr)model) + 405720) = 0.0;
		*(double*)(((IntPtr)model) + 405728) = 0.0;
		*(double*)(((IntPtr)model) + 405736) = 0.0;
		*(double*)(((IntPtr)model) + 405744) = 0.0;
		*(double*)(((IntPtr)model) + 405752) = 0.0;
		*(double*)(((IntPtr)model) + 405760) = 0.0;
		*(double*)(((IntPtr)model) + 405768) = 0.0;
		*(double*)(((IntPtr)model) + 405776) = 0.0;
		*(double*)(((IntPtr)model) + 405784) = 0.0;
		*(double*)(((IntPtr)model) + 405792) = 0.0;
		*(double*)(((IntPtr)model) + 405800) = 0.0;
		*(double*)(((IntPtr)model) + 405808) = 0.0;
		*(double*)(((IntPtr)model) + 405816) = 0.0;
		*(double*)(((IntPtr)model) + 405824) = 0.0;
		*(double*)(((IntPtr)model) + 405832) = 0.0;
		*(double*)(((IntPtr)model) + 404768) = 0.0;
		*(double*)(((IntPtr)model) + 404776) = 0.0;
		*(double*)(((IntPtr)model) + 404784) = 1.0;
		*(double*)(((IntPtr)model) + 404792) = 1.0;
		*(int*)(((IntPtr)model) + 0) = 0;
		*(int*)(((IntPtr)model) + 40) = 50;
		*(double*)(((IntPtr)model) + 80) = 1000.0;
		*(double*)(((IntPtr)model) + 240) = 20.0;
		*(double*)(((IntPtr)model) + 40240) = 20.0;
		*(double*)(((IntPtr)model) + 160) = 0.0;
		*(int*)(((IntPtr)model) + 4) = 0;
		*(int*)(((IntPtr)model) + 44) = 50;
		*(double*)(((IntPtr)model) + 88) = 2000.0;
		*(double*)(((IntPtr)model) + 4240) = 20.0;
		*(double*)(((IntPtr)model) + 44240) = 20.0;
		*(double*)(((IntPtr)model) + 168) = 0.0;
		*(int*)(((IntPtr)model) + 8) = 0;
		*(int*)(((IntPtr)model) + 48) = 50;
		*(double*)(((IntPtr)model) + 96) = 3000.0;
		*(double*)(((IntPtr)model) + 8240) = 20.0;
		*(double*)(((IntPtr)model) + 48240) = 20.0;
		*(double*)(((IntPtr)model) + 176) = 0.0;
		*(int*)(((IntPtr)model) + 12) = 0;
		*(int*)(((IntPtr)model) + 52) = 50;
		*(double*)(((IntPtr)model) + 104) = 4000.0;
		*(double*)(((IntPtr)model) + 12240) = 20.0;
		*(double*)(((IntPtr)model) + 52240) = 20.0;
		*(double*)(((IntPtr)model) + 184) = 0.0;
		*(int*)(((IntPtr)model) + 16) = 0;
		*(int*)(((IntPtr)model) + 56) = 50;
		*(double*)(((IntPtr)model) + 112) = 5000.0;
		*(double*)(((IntPtr)model) + 16240) = 20.0;
		*(double*)(((IntPtr)model) + 56240) = 20.0;
		*(double*)(((IntPtr)model) + 192) = 0.0;
		*(int*)(((IntPtr)model) + 20) = 0;
		*(int*)(((IntPtr)model) + 60) = 50;
		*(double*)(((IntPtr)model) + 120) = 6000.0;
		*(double*)(((IntPtr)model) + 20240) = 20.0;
		*(double*)(((IntPtr)model) + 60240) = 20.0;
		*(double*)(((IntPtr)model) + 200) = 0.0;
		*(int*)(((IntPtr)model) + 24) = 0;
		*(int*)(((IntPtr)model) + 64) = 50;
		*(double*)(((IntPtr)model) + 128) = 7000.0;
		*(double*)(((IntPtr)model) + 24240) = 20.0;
		*(double*)(((IntPtr)model) + 64240) = 20.0;
		*(double*)(((IntPtr)model) + 208) = 0.0;
		*(int*)(((IntPtr)model) + 28) = 0;
		*(int*)(((IntPtr)model) + 68) = 50;
		*(double*)(((IntPtr)model) + 136) = 8000.0;
		*(double*)(((IntPtr)model) + 28240) = 20.0;
		*(double*)(((IntPtr)model) + 68240) = 20.0;
		*(double*)(((IntPtr)model) + 216) = 0.0;
		*(int*)(((IntPtr)model) + 32) = 0;
		*(int*)(((IntPtr)model) + 72) = 50;
		*(double*)(((IntPtr)model) + 144) = 9000.0;
		*(double*)(((IntPtr)model) + 32240) = 20.0;
		*(double*)(((IntPtr)model) + 72240) = 20.0;
		*(double*)(((IntPtr)model) + 224) = 0.0;
		*(int*)(((IntPtr)model) + 36) = 0;
		*(int*)(((IntPtr)model) + 76) = 50;
		*(double*)(((IntPtr)model) + 152) = 10000.0;
		*(double*)(((IntPtr)model) + 36240) = 20.0;
		*(double*)(((IntPtr)model) + 76240) = 20.0;
		*(double*)(((IntPtr)model) + 232) = 0.0;
		*(int*)(((IntPtr)model) + 4) = 1;
		*(int*)(((IntPtr)model) + 12) = 1;
		*(int*)(((IntPtr)model) + 20) = 1;

		return model;
	}

	internal unsafe static void DestroyMagicFormula(CMF5p2* model)
	{
	}

	/// <summary>
	/// Fills curve CurveNumber with inumberx points of force against slip, from +range down to
	/// -range percent. The range sits in slot 0 of the curve's slip axis at 40240 + 4000 ×
	/// CurveNumber. Each point clamps the slip (percent/100), applies the load, camber and scaling
	/// coefficients, and evaluates D sin(C atan(Bx - E(Bx - atan Bx))) + Sv. Forces go to 80240 +
	/// (500 × CurveNumber + point) × 8, so a curve holds at most 500 points.
	/// </summary>
	internal unsafe static void ComputeLongitudinalCurve(CMF5p2* model, int inumberx, int CurveNumber)
	{
		double loadScale = *(double*)(((IntPtr)model) + 404808);
		int point = 0;
		if (0 < inumberx)
		{
			double lastPoint = (double)(inumberx - 1);
			int curveOffset = CurveNumber * 500;
			// output walks the curve's force slots, 8 bytes per point.
			double* output = (double*)((IntPtr)model + curveOffset * 8 + 80240);
			do
			{
				// The range is reread from axis slot 0 at every point. The loop writes only slots
				// 1 and up, so slot 0 keeps the range.
				double slipRange = *(double*)((IntPtr)model + CurveNumber * 4000 + 40240);
				// Example: range 20 with 50 points gives 20, 19.18 and so on down to -20 percent,
				// in steps of 40/49.
				double slipPercent = slipRange - slipRange * 2.0 * (double)point / lastPoint;
				double slip = slipPercent * 0.01;
				// Both clamp limits are 0 after construction, so every slip is clamped to 0 until
				// the limits are set.
				double minimumSlip = *(double*)(((IntPtr)model) + 404816);
				if (slip < minimumSlip)
				{
					slip = minimumSlip;
				}
				double maximumSlip = *(double*)(((IntPtr)model) + 404824);
				if (slip > maximumSlip)
				{
					slip = maximumSlip;
				}
				double load = *(double*)((IntPtr)model + CurveNumber * 8 + 80);
				// The nominal load is the product of 404808 and 405040, both 0 after construction,
				// so they must be set before a curve is computed. loadIncrement is the relative
				// load change, for example 0.25 for 5000 against 4000.
				double nominalLoad = loadScale * *(double*)(((IntPtr)model) + 405040);
				double loadIncrement = (load - nominalLoad) / nominalLoad;
				double camber = *(double*)((IntPtr)model + CurveNumber * 8 + 160) / *(double*)(((IntPtr)model) + 400760);
				double frictionScale = *(double*)(((IntPtr)model) + 405056);
				// Sv grows with the load and with loadIncrement and is scaled by the friction
				// scale at 405056. Sh, added through 405080, shifts the slip before the sign test.
				double verticalShift = (loadIncrement * *(double*)(((IntPtr)model) + 404960) + *(double*)(((IntPtr)model) + 404952)) * load * *(double*)(((IntPtr)model) + 405088) * frictionScale;
				double shiftedSlip = (*(double*)(((IntPtr)model) + 404944) * loadIncrement + *(double*)(((IntPtr)model) + 404936)) * *(double*)(((IntPtr)model) + 405080) + slip;
				// The sign of the shifted slip turns E's factor into 1 - 404904 for positive slip
				// and 1 + 404904 for negative slip.
				double sign;
				if (shiftedSlip < 0.0)
				{
					sign = -1.0;
				}
				else
				{
					sign = 1.0;
				}
				double scaledCamber = *(double*)(((IntPtr)model) + 405096) * camber;
				double shapeFactor = *(double*)(((IntPtr)model) + 404848) * *(double*)(((IntPtr)model) + 405048);
				double friction = (1.0 - *(double*)(((IntPtr)model) + 404872) * scaledCamber * scaledCamber) * (*(double*)(((IntPtr)model) + 404864) * loadIncrement + *(double*)(((IntPtr)model) + 404856)) * frictionScale;
				double curvature = (loadIncrement * *(double*)(((IntPtr)model) + 404896) * loadIncrement + (loadIncrement * *(double*)(((IntPtr)model) + 404888) + *(double*)(((IntPtr)model) + 404880))) * (1.0 - *(double*)(((IntPtr)model) + 404904) * sign) * *(double*)(((IntPtr)model) + 405064);
				// E is capped at 1 from above only; negative values pass unchanged.
				if (curvature > 1.0)
				{
					curvature = 1.0;
				}
				double peak = friction * load;
				// K is the load times a linear function of loadIncrement, times exp(404928 ×
				// loadIncrement), scaled by 405072.
				double stiffness = Math.Exp(loadIncrement * *(double*)(((IntPtr)model) + 404928)) * ((*(double*)(((IntPtr)model) + 404920) * loadIncrement + *(double*)(((IntPtr)model) + 404912)) * load) * *(double*)(((IntPtr)model) + 405072);
				double product = peak * shapeFactor;
				double stiffnessFactor;
				// When |C × D| is below 0.001, 0.001 is added to the divisor, which keeps B finite
				// near zero. For example, C × D = 0.0004 gives K / 0.0014.
				if (Math.Abs(product) < 0.001)
				{
					stiffnessFactor = stiffness / (product + 0.001);
				}
				else
				{
					stiffnessFactor = stiffness / product;
				}
				product = stiffnessFactor * shiftedSlip;
				double force = Math.Sin(Math.Atan(product - (product - Math.Atan(product)) * curvature) * shapeFactor) * peak + verticalShift;
				// Slot 0 of the axis holds the range, which already equals point 0's value, so
				// writing starts at point 1.
				if (point > 0)
				{
					*(double*)((IntPtr)model + (curveOffset + point) * 8 + 40240) = slipPercent;
				}
				*output = force;
				point = point + 1;
				output = (double*)((IntPtr)output + 8);
			}
			while (point < inumberx);
		}
	}

	/// <summary>
	/// Fills curve CurveNumber with inumbery points of lateral force and aligning moment against
	/// slip angle, from +range down to -range degrees, where the range is axis slot 0 at 240 + 4000
	/// × CurveNumber. The slip angle is converted to radians and clamped before the force is
	/// evaluated in the same sine-arctangent form as the longitudinal curve. The moment is a
	/// residual term minus a trail term times the lateral force. The moment times 1000 goes to
	/// 160240 + (500 × CurveNumber + point) × 8, and the negated force goes 40000 bytes earlier.
	/// </summary>
	internal unsafe static void ComputeLateralCurve(CMF5p2* model, int inumbery, int CurveNumber)
	{
		double loadScale = *(double*)(((IntPtr)model) + 404808);
		int point = 0;
		if (0 < inumbery)
		{
			double lastPoint = (double)(inumbery - 1);
			int curveOffset = CurveNumber * 500;
			double* output = (double*)((IntPtr)model + curveOffset * 8 + 160240);
			do
			{
				double angleRange = *(double*)((IntPtr)model + CurveNumber * 4000 + 240);
				double angleDegrees = angleRange - angleRange * 2.0 * (double)point / lastPoint;
				double load = *(double*)((IntPtr)model + CurveNumber * 8 + 80);
				double nominalLoadScale = *(double*)(((IntPtr)model) + 405040);
				double nominalLoad = nominalLoadScale * loadScale;
				double loadIncrement = (load - nominalLoad) / nominalLoad;
				double degreesPerRadian = *(double*)(((IntPtr)model) + 400760);
				double camber = *(double*)((IntPtr)model + CurveNumber * 8 + 160) / degreesPerRadian;
				double slipAngle = angleDegrees / degreesPerRadian;
				// The angle limits at 404832 and 404840 are in radians and both 0 after
				// construction, so every angle is clamped to 0 until they are set.
				double minimumAngle = *(double*)(((IntPtr)model) + 404832);
				if (slipAngle < minimumAngle)
				{
					slipAngle = minimumAngle;
				}
				double maximumAngle = *(double*)(((IntPtr)model) + 404840);
				if (slipAngle > maximumAngle)
				{
					slipAngle = maximumAngle;
				}
				double scaledCamber = camber * *(double*)(((IntPtr)model) + 405152);
				double shapeFactor = *(double*)(((IntPtr)model) + 405104) * *(double*)(((IntPtr)model) + 405288);
				double frictionScale = *(double*)(((IntPtr)model) + 405112);
				double peak = (1.0 - *(double*)(((IntPtr)model) + 405312) * scaledCamber * scaledCamber) * (*(double*)(((IntPtr)model) + 405304) * loadIncrement + *(double*)(((IntPtr)model) + 405296)) * frictionScale * load;
				double absoluteCamber = Math.Abs(scaledCamber);
				double stiffnessScale = *(double*)(((IntPtr)model) + 405128);
				// The cornering stiffness follows sin(2 atan(load / (405360 × nominal))), which is
				// largest where the load equals 405360 times the nominal load. It scales with
				// 405352 × nominal, the camber factor, 405040 and 405128.
				double stiffness = Math.Sin(Math.Atan(load / (*(double*)(((IntPtr)model) + 405360) * nominalLoad)) * 2.0) * (*(double*)(((IntPtr)model) + 405352) * nominalLoad) * (1.0 - *(double*)(((IntPtr)model) + 405368) * absoluteCamber) * nominalLoadScale * stiffnessScale;
				double product = peak * shapeFactor;
				double stiffnessFactor;
				if (Math.Abs(product) < 0.001)
				{
					stiffnessFactor = stiffness / (product + 0.001);
				}
				else
				{
					stiffnessFactor = stiffness / product;
				}
				// Sh adds a load part scaled by 405136 and a camber part. Sv mixes camber and load
				// parts, multiplied by the load and the friction scale.
				double horizontalShift = (*(double*)(((IntPtr)model) + 405384) * loadIncrement + *(double*)(((IntPtr)model) + 405376)) * *(double*)(((IntPtr)model) + 405136) + *(double*)(((IntPtr)model) + 405392) * scaledCamber;
				double verticalShift = ((*(double*)(((IntPtr)model) + 405424) * loadIncrement + *(double*)(((IntPtr)model) + 405416)) * scaledCamber + (loadIncrement * *(double*)(((IntPtr)model) + 405408) + *(double*)(((IntPtr)model) + 405400)) * *(double*)(((IntPtr)model) + 405144)) * load * frictionScale;
				double shiftedAngle = horizontalShift + slipAngle;
				double sign;
				if (shiftedAngle < 0.0)
				{
					sign = -1.0;
				}
				else
				{
					sign = 1.0;
				}
				double curvature = (1.0 - (*(double*)(((IntPtr)model) + 405344) * scaledCamber + *(double*)(((IntPtr)model) + 405336)) * sign) * (*(double*)(((IntPtr)model) + 405328) * loadIncrement + *(double*)(((IntPtr)model) + 405320)) * *(double*)(((IntPtr)model) + 405120);
				if (curvature > 1.0)
				{
					curvature = 1.0;
				}
				product = shiftedAngle * stiffnessFactor;
				double lateralForce = Math.Sin(Math.Atan(product - (product - Math.Atan(product)) * curvature) * shapeFactor) * peak + verticalShift;
				double radius = *(double*)(((IntPtr)model) + 404800);
				double trailCamber = *(double*)(((IntPtr)model) + 405176) * camber;
				double trailAngle = (*(double*)(((IntPtr)model) + 405784) * loadIncrement + *(double*)(((IntPtr)model) + 405776)) * trailCamber + (loadIncrement * *(double*)(((IntPtr)model) + 405768) + *(double*)(((IntPtr)model) + 405760)) + slipAngle;
				// A stiffness smaller in magnitude than the bound is pushed out to the bound with
				// its sign kept, before it divides Sv in residualAngle.
				if (Math.Abs(stiffness) < 0.0010000000474974513)
				{
					if (stiffness < 0.0)
					{
						stiffness = -0.0010000000474974513;
					}
					else
					{
						stiffness = 0.0010000000474974513;
					}
				}
				double residualAngle = verticalShift / stiffness + horizontalShift + slipAngle;
				// trailStiffness divides by the friction scale at 405112, so that scale must be
				// non-zero. The camber factor includes both the signed trailCamber and
				// |scaledCamber|.
				double trailStiffness = (*(double*)(((IntPtr)model) + 405600) * loadIncrement + *(double*)(((IntPtr)model) + 405592) + *(double*)(((IntPtr)model) + 405608) * loadIncrement * loadIncrement) * (*(double*)(((IntPtr)model) + 405616) * trailCamber + 1.0 + absoluteCamber * *(double*)(((IntPtr)model) + 405624)) * stiffnessScale / frictionScale;
				double trailShape = *(double*)(((IntPtr)model) + 405648);
				double trailPeak = (*(double*)(((IntPtr)model) + 405680) * trailCamber * trailCamber + (*(double*)(((IntPtr)model) + 405672) * trailCamber + 1.0)) * ((*(double*)(((IntPtr)model) + 405664) * loadIncrement + *(double*)(((IntPtr)model) + 405656)) * load) * (radius / nominalLoad) * *(double*)(((IntPtr)model) + 405160);
				double trailCurvature = (Math.Atan(trailShape * trailStiffness * trailAngle) * ((*(double*)(((IntPtr)model) + 405752) * trailCamber + *(double*)(((IntPtr)model) + 405744)) * 0.6366197546520227) + 1.0) * (loadIncrement * *(double*)(((IntPtr)model) + 405736) * loadIncrement + (loadIncrement * *(double*)(((IntPtr)model) + 405728) + *(double*)(((IntPtr)model) + 405720)));
				if (trailCurvature > 1.0)
				{
					trailCurvature = 1.0;
				}
				product = trailStiffness * trailAngle;
				double angleCosine = Math.Cos(slipAngle);
				// The moment is cos(C atan(B × residualAngle)) times a load-radius-friction scale,
				// minus cos(C atan(Bt - Et(Bt - atan Bt))) times trailPeak times the lateral
				// force, with both terms weighted by cos(slipAngle). The radius at 404800 is 0
				// after construction, so the moment stays 0 until it is set.
				double aligningMoment = Math.Cos(Math.Atan((stiffnessScale * *(double*)(((IntPtr)model) + 405632) / frictionScale + *(double*)(((IntPtr)model) + 405640) * stiffnessFactor * shapeFactor) * residualAngle) * trailShape) * (((*(double*)(((IntPtr)model) + 405712) * loadIncrement + *(double*)(((IntPtr)model) + 405704)) * trailCamber + (*(double*)(((IntPtr)model) + 405696) * loadIncrement + *(double*)(((IntPtr)model) + 405688))) * load * radius * frictionScale) * angleCosine - Math.Cos(Math.Atan(product - (product - Math.Atan(product)) * trailCurvature) * trailShape) * trailPeak * angleCosine * lateralForce;
				// As in the longitudinal curve, slot 0 keeps the range. The force is stored
				// negated 40000 bytes before the moment slot, at 120240 + (500 × CurveNumber +
				// point) × 8.
				if (point > 0)
				{
					*(double*)((IntPtr)model + (curveOffset + point) * 8 + 240) = angleDegrees;
				}
				*(double*)((IntPtr)output - 40000) = -lateralForce;
				*output = aligningMoment * 1000.0;
				point = point + 1;
				output = (double*)((IntPtr)output + 8);
			}
			while (point < inumbery);
		}
	}

	internal static void InitializeOpenGlInfinity()
	{
		openGlInfinity = double.PositiveInfinity;
	}

	internal static void InitializeOpenGlInfinityCopy()
	{
		openGlInfinityCopy = openGlInfinity;
	}

	internal static void InitializeOptimizerInfinity()
	{
		optimizerInfinity = double.PositiveInfinity;
	}

	internal static void InitializeOptimizerInfinityCopy()
	{
		optimizerInfinityCopy = optimizerInfinity;
	}

	internal unsafe static CRMOD_K_Formula_Opti* ConstructFormulaOpti(CRMOD_K_Formula_Opti* optimizer)
	{
		// An empty run: no formulas, no arrays, the 201 parameter count, and the start
		// directory as data path.
		byte* field = (byte*)optimizer;
		for (int i = 0; i < sizeof(CRMOD_K_Formula_Opti); i++)
		{
			field[i] = 0;
		}
		// 33 is the count the discrete layout reads at versions below 203 other than 202.
		optimizer->version = 201;
		optimizer->Nmodelparameter = 33;
		// The directory is converted into the 1024-byte DataPath, limited to 1023 characters.
		string path = System.IO.Directory.GetCurrentDirectory();
		uint converted;
		fixed (char* text = path)
		{
			wcstombs_s(&converted, optimizer->DataPath, 1024U, text, 1023U);
		}
		return optimizer;
	}

	/// <summary>
	/// Hands the accepted parameters to the design the GUI shows.
	/// </summary>
	internal unsafe static void InitialFormula(double* accepted, double* design)
	{
		// Both arrays must hold at least 150 doubles.
		for (int i = 0; i < 150; i++)
		{
			design[i] = accepted[i];
		}
	}

	/// <summary>
	/// The formula pointers are 4-byte values at 10688 (discrete) and 10692 (continuous). Each
	/// non-null one is destroyed and then released with delete, and the fields keep their old
	/// values.
	/// </summary>
	internal unsafe static void DeleteFormulas(CRMOD_K_Formula_Opti* optimizer)
	{
		CContinusFormula* continuousFormula;
		CDiscreteFormula* discreteFormula = (CDiscreteFormula*)*(int*)(((IntPtr)optimizer) + 10688);
		if (discreteFormula != null)
		{
			DestroyDiscreteFormula(discreteFormula);
			delete(discreteFormula);
		}
		continuousFormula = (CContinusFormula*)*(int*)(((IntPtr)optimizer) + 10692);
		if (continuousFormula != null)
		{
			DestroyContinuousFormula(continuousFormula);
			delete(continuousFormula);
		}
	}

	/// <summary>
	/// The flag at 7512 marks that the five arrays exist. It is cleared before they are freed, so a
	/// repeated call finds 0 and frees nothing.
	/// </summary>
	internal unsafe static void FreeOptimizerArrays(CRMOD_K_Formula_Opti* optimizer)
	{
		if (*(int*)(((IntPtr)optimizer) + 7512) != 0)
		{
			*(int*)(((IntPtr)optimizer) + 7512) = 0;
			free((void*)*(int*)(((IntPtr)optimizer) + 10672));
			free((void*)*(int*)(((IntPtr)optimizer) + 10680));
			free((void*)*(int*)(((IntPtr)optimizer) + 10684));
			free((void*)*(int*)(((IntPtr)optimizer) + 7520));
			free((void*)*(int*)(((IntPtr)optimizer) + 7524));
		}
	}

	internal static void InitializeSupportInfinity()
	{
		supportInfinity = double.PositiveInfinity;
	}

	internal static void InitializeSupportInfinityCopy()
	{
		supportInfinityCopy = supportInfinity;
	}

	/// <summary>
	/// Wraps the original load failure and the later one under a fixed message. Cleanup throws it
	/// when the exit list fails during a failed load.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterModuleUninitializer(System.EventHandler handler)
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// These reset methods return the load counters, the default-domain flag and the four progress
	/// states to their starting values.
	/// </summary>
	internal static void ResetInitialized()
	{
		initialized = 0;
	}

	internal static void ResetUninitialized()
	{
		uninitialized = 0;
	}

	internal static void ResetIsDefaultDomain()
	{
		isDefaultDomain = false;
	}

	internal static void ResetInitializedVtables()
	{
		initializedVtables = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	internal static void ResetInitializedNative()
	{
		initializedNative = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	internal static void ResetInitializedPerProcess()
	{
		initializedPerProcess = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	internal static void ResetInitializedPerAppDomain()
	{
		initializedPerAppDomain = CrtImplementationDetails.Progress.State.Uninitialized;
	}

	/// <summary>
	/// Reassigns the failure message first, so an error in this stage reports registration, then
	/// hooks DomainUnload to module unload.
	/// </summary>
	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void InitializeUninitializer(CrtImplementationDetails.LanguageSupport* support)
	{
		AssignGcRoot((gcroot*)support, "The C++ module failed to load during registration for the unload events.\n");
		RegisterModuleUninitializer(DomainUnload);
	}

	/// <summary>
	/// The order matters: native and per-process state, then the per-domain exit list, then
	/// initialized = 1, and only then the unload hook. DomainUnload ignores events while
	/// initialized is 0.
	/// </summary>
	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal unsafe static void InitializeLanguageSupportCore(CrtImplementationDetails.LanguageSupport* support)
	{
		isDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
		InitializeNativeAndPerProcess(support);
		InitializePerAppDomain(support);
		initialized = 1;
		InitializeUninitializer(support);
	}

	[SecurityCritical]
	static internal void UninitializeAppDomain()
	{
		// Runs the domain exit list. Both DomainUnload and Cleanup reach it.
		_app_exit_callback();
	}

	[SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Runtime.ConstrainedExecution.PrePrepareMethod]
	internal static void DomainUnload(object source, System.EventArgs arguments)
	{
		// Interlocked.Exchange lets exactly one caller flip uninitialized from 0 to 1, so the exit
		// list runs once even if unload is signalled more than once.
		if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
		{
			UninitializeAppDomain();
		}
	}

	/// <summary>
	/// Runs the exit list after a failed load and turns any exception from it into a nested
	/// module-load exception carrying both errors. A throw that is not an Exception arrives as
	/// RuntimeWrappedException and is reported with no nested exception.
	/// </summary>
	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal unsafe static void Cleanup(CrtImplementationDetails.LanguageSupport* support, System.Exception innerException)
	{
		try
		{
			UninitializeAppDomain();
		}
		catch (System.Runtime.CompilerServices.RuntimeWrappedException)
		{
			Module1.ThrowNestedModuleLoadException(innerException, null);
		}
		catch (System.Exception ex)
		{
			Module1.ThrowNestedModuleLoadException(innerException, ex);
		}
	}

	[SecurityCritical]
	internal unsafe static void InitializeNativeAndPerProcess(CrtImplementationDetails.LanguageSupport* support)
	{
		// The native and per-process stages: this module has no native code to set up.
		initializedNative = CrtImplementationDetails.Progress.State.Initialized;
		initializedPerProcess = CrtImplementationDetails.Progress.State.Initialized;
	}

	[SecurityCritical]
	internal unsafe static void InitializePerAppDomain(CrtImplementationDetails.LanguageSupport* support)
	{
		// The per-app-domain stage makes the domain's exit list.
		initializedPerAppDomain = CrtImplementationDetails.Progress.State.Started;
		// Started is recorded before the list exists, so a failure inside _initatexit_app_domain
		// leaves that state in place.
		_initatexit_app_domain();
		initializedPerAppDomain = CrtImplementationDetails.Progress.State.Initialized;
	}

	[SecurityCritical]
	internal unsafe static void _app_exit_callback()
	{
		// A capacity of 0 means the list was never created or has already run, so there is nothing
		// to decode or free.
		if (__exit_list_size_app_domain == 0U)
		{
			return;
		}
		// Both ends are stored encoded and must be decoded before use.
		delegate*<void>* begin = (delegate*<void>*)DecodePointer(__onexitbegin_app_domain);
		delegate*<void>* end = (delegate*<void>*)DecodePointer(__onexitend_app_domain);
		if (begin != null)
		{
			// The entries run in reverse order of registration, four bytes apart as
			// _atexit_helper stores them.
			while ((byte*)end > (byte*)begin)
			{
				// end moves back one entry before reading. __clean_type_info_names, which
				// _initatexit_app_domain registers first, therefore runs last.
				end = (delegate*<void>*)((byte*)end - 4);
				delegate*<void> func = *end;
				if (func != null)
				{
					func();
				}
			}
			// The block came from AllocHGlobal or ReAllocHGlobal, so FreeHGlobal releases it.
			Marshal.FreeHGlobal(new IntPtr(begin));
		}
		// Resetting the capacity to 0 makes any later call return at once.
		__onexitbegin_app_domain = null;
		__onexitend_app_domain = null;
		__exit_list_size_app_domain = 0U;
	}

	[SecurityCritical]
	internal unsafe static int _atexit_m_appdomain(delegate*<void> func)
	{
		// The three static fields are pinned so that _atexit_helper can update the capacity and
		// both ends through pointers.
		fixed (uint* size = &__exit_list_size_app_domain)
		fixed (delegate*<void>** end = &__onexitend_app_domain)
		fixed (delegate*<void>** begin = &__onexitbegin_app_domain)
		{
			return _atexit_helper(func, size, end, begin);
		}
	}

	[SecurityCritical]
	internal unsafe static void __clean_type_info_names()
	{
		fixed (__type_info_node* root = &__type_info_root_node)
		{
			__clean_type_info_names_internal(root);
		}
	}

	[SecurityCritical]
	internal unsafe static CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
	{
		ConstructGcRoot((gcroot*)support);
		return support;
	}

	[SecurityCritical]
	internal unsafe static void DestroyLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
	{
		DestroyGcRoot((gcroot*)support);
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal unsafe static void InitializeLanguageSupport(CrtImplementationDetails.LanguageSupport* support)
	{
		// The GC root holds the current failure message, and each stage may replace it. On failure
		// Cleanup runs first, then a ModuleLoadException is thrown with whichever message was set
		// last.
		try
		{
			AssignGcRoot((gcroot*)support, "The C++ module failed to load.\n");
			InitializeLanguageSupportCore(support);
		}
		catch (System.Runtime.CompilerServices.RuntimeWrappedException)
		{
			Cleanup(support, null);
			ThrowModuleLoadException(GetGcRootString((gcroot*)support), null);
		}
		catch (System.Exception ex)
		{
			Cleanup(support, ex);
			ThrowModuleLoadException(GetGcRootString((gcroot*)support), ex);
		}
	}

	[SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static gcroot* ConstructGcRoot(gcroot* root)
	{
		// Allocates a GCHandle with no target and keeps its value as a 4-byte int in the root.
		// AssignGcRoot and GetGcRootString rebuild the handle from that value, and DestroyGcRoot
		// frees it and zeroes the field.
		System.IntPtr handle = (IntPtr)GCHandle.Alloc(null);
		*(int*)(((IntPtr)root) + 0) = (int)handle.ToPointer();
		return root;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void DestroyGcRoot(gcroot* root)
	{
		IntPtr handlePointer = new IntPtr(*(int*)(((IntPtr)root) + 0));
		GCHandle holder = (GCHandle)handlePointer;
		holder.Free();
		*(int*)(((IntPtr)root) + 0) = 0;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static gcroot* AssignGcRoot(gcroot* root, string t)
	{
		IntPtr handlePointer = new IntPtr(*(int*)(((IntPtr)root) + 0));
		GCHandle holder = (GCHandle)handlePointer;
		holder.Target = t;
		return root;
	}

	[SecuritySafeCritical]
	internal unsafe static string GetGcRootString(gcroot* root)
	{
		IntPtr handlePointer = new IntPtr(*(int*)(((IntPtr)root) + 0));
		GCHandle holder = (GCHandle)handlePointer;
		return (string)holder.Target;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static System.ValueType GetLockHandle()
	{
		// Returns the GCHandle rebuilt from lockHandle, or null while lockHandle is null.
		// SetLockObject clears lockHandle on every call.
		if (lockHandle != null)
		{
			IntPtr handlePointer = new IntPtr(lockHandle);
			return (ValueType)GCHandle.FromIntPtr(handlePointer);
		}
		return null;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void SetLockObject(object value)
	{
		lockHandle = null;
		StoreLockObject(value);
	}

	[SecuritySafeCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLockInitialized()
	{
		// The lock counts as initialized exactly while lockObject is non-null.
		return GetLockObject() != null;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void AddLockReference()
	{
		// The first reference creates the lock object and restarts the count, and each later call
		// only increments. After two adds and one removal the lock stays; the second removal
		// releases it.
		if (!IsLockInitialized())
		{
			SetLockObject(new object());
			lockCount = 0;
		}
		int count = lockCount + 1;
		lockCount = count;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void RemoveLockReference()
	{
		int count = lockCount - 1;
		lockCount = count;
		// When the count returns to 0 the lock object is dropped, and IsLockInitialized turns
		// false.
		if (count == 0)
		{
			ReleaseLockObject();
		}
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void EnterLock()
	{
		// EnterLock needs a live lock object. TryEnterLock checks for one first and returns false
		// instead.
		Monitor.Enter(GetLockObject());
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void ExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryEnterLock()
	{
		// Does nothing and returns false when no lock object exists. _atexit_helper then returns
		// -1 without touching the list.
		bool entered = false;
		if (IsLockInitialized())
		{
			EnterLock();
			entered = true;
		}
		return entered;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool TryExitLock()
	{
		bool exited = false;
		if (IsLockInitialized())
		{
			ExitLock();
			exited = true;
		}
		return exited;
	}

	[SecurityCritical]
	internal static void StoreLockObject(object value)
	{
		lockObject = value;
	}

	[SecuritySafeCritical]
	internal static object GetLockObject()
	{
		return lockObject;
	}

	[SecurityCritical]
	internal static void ReleaseLockObject()
	{
		lockObject = null;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool InitializeLock()
	{
		// Each call adds one reference and reports whether the lock now exists; TerminateLock
		// removes one.
		AddLockReference();
		return IsLockInitialized();
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static void TerminateLock()
	{
		RemoveLockReference();
	}

	[SecurityCritical]
	internal unsafe static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
	{
		// Appends func to an exit list whose begin and end are stored encoded; the caller passes
		// the addresses of its capacity and pointer fields. It returns -1 for a null func, when
		// the lock is not initialized, or when memory runs out, and 0 once func is stored.
		bool expected = true;
		delegate*<void>* end = null;
		delegate*<void>* begin = null;
		delegate*<void> registered = null;
		if (func == null)
		{
			return -1;
		}
		if (Module1.TryEnterLock() == expected)
		{
			try
			{
				try
				{
					begin = (delegate*<void>*)Module1.DecodePointer(*__ponexitbegin_e);
					end = (delegate*<void>*)Module1.DecodePointer(*__ponexitend_e);
					int usedBytes = (int)((byte*)end - (byte*)begin);
					// The list grows when its entry count, usedBytes/4, reaches the capacity,
					// tested as the unsigned size - 1 < count. With 32 entries in 128 bytes the
					// block doubles to 256 bytes and the capacity becomes 64. From 512 entries on
					// it grows by 2048 bytes, or 512 entries, at a time.
					if ((uint)(*__pexit_list_size - 1U) < (uint)(usedBytes >> 2))
					{
						try
						{
							uint currentBytes = *__pexit_list_size * 4U;
							uint increment = ((currentBytes < 2048U) ? currentBytes : 2048U);
							IntPtr newSize = new IntPtr((int)(currentBytes + increment));
							IntPtr resized = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), newSize);
							end = (delegate*<void>*)((byte*)resized.ToPointer() + usedBytes);
							begin = (delegate*<void>*)resized.ToPointer();
							uint count = *__pexit_list_size;
							uint growth = ((512U < count) ? 512U : count);
							*__pexit_list_size = count + growth;
						}
						catch (OutOfMemoryException)
						{
							// Fallback when the larger request fails: grow by just 8 bytes, which
							// is 2 entries.
							IntPtr newSize = new IntPtr((int)(*__pexit_list_size * 4U + 8U));
							IntPtr resized = Marshal.ReAllocHGlobal(new IntPtr((void*)begin), newSize);
							// The used length is taken from the old begin and end before begin is
							// replaced, so end lands at the same offset in the new block.
							end = (delegate*<void>*)((byte*)resized.ToPointer() + ((byte*)end - (byte*)begin));
							begin = (delegate*<void>*)resized.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 2U;
						}
					}
					*end = func;
					// end advances 4 bytes per entry, and both ends are re-encoded so readers
					// always decode them.
					end = (delegate*<void>*)((byte*)end + 4);
					registered = func;
					*__ponexitbegin_e = (delegate*<void>*)Module1.EncodePointer(begin);
					*__ponexitend_e = (delegate*<void>*)Module1.EncodePointer(end);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				// The lock is released whether the store succeeded or an OutOfMemoryException was
				// caught. In the caught case registered stays null and the result is -1.
				Module1.TryExitLock();
			}
			if (registered != null)
			{
				return 0;
			}
		}
		return -1;
	}

	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool expected = true;
		// InitializeLock adds a lock reference. If that succeeds, a 128-byte block for 32 entries
		// is allocated, both ends point at its start, and the type-name cleanup becomes the first
		// entry. The method returns 1 either way.
		if (Module1.InitializeLock() == expected)
		{
			IntPtr buffer = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)Module1.EncodePointer(buffer.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32U;
			_atexit_m_appdomain((delegate*<void>)(&__clean_type_info_names));
		}
		return 1;
	}

	[System.Diagnostics.DebuggerStepThrough]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata token of this module, resolves it to a method handle
	/// and returns that method's native entry point.
	/// </summary>
	[SecurityCritical]
	[System.Diagnostics.DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethod(delegate*<void*> methodToken)
	{
		System.ModuleHandle moduleHandle = Module1.GetThisModuleHandle();
		System.RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	[SecurityCritical]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	[System.Security.Permissions.SecurityPermission(SecurityAction.Assert, UnmanagedCode = true)]
	internal unsafe static void __clean_type_info_names_internal(__type_info_node* p_type_info_root_node)
	{
		// Inside a constrained region the lock is taken in a finally block after an empty try, so
		// a thread abort cannot land between taking the lock and setting locked. The outer finally
		// then releases the lock only if it was actually taken.
		bool locked = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Thread.BeginThreadAffinity();
				Module1._lock(14);
				locked = true;
			}
			// The walk starts at the root's next pointer at offset 4. For each node it saves next
			// first, then frees the name block held in the first field and the node itself, so no
			// freed memory is read.
			__type_info_node* node = *(__type_info_node**)((IntPtr)p_type_info_root_node + 4);
			__type_info_node* next = null;
			while (node != null)
			{
				next = *(__type_info_node**)((IntPtr)node + 4);
				Module1.free(*(void**)node);
				Module1.free(node);
				node = next;
			}
		}
		finally
		{
			// Unlocks and ends thread affinity only when the lock was taken, using the same lock
			// number as the acquire.
			if (locked)
			{
				Module1._unlock(14);
				Thread.EndThreadAffinity();
			}
		}
	}
}
