using System;
using System.Runtime.InteropServices;

/// <summary>The discrete tyre formula; Module1 reads its fields by offset up to 1072.</summary>
[StructLayout(LayoutKind.Explicit, Size = 1080)]
struct CDiscreteFormula { }

/// <summary>The continuous tyre formula; Module1 reads its fields by offset up to 296.</summary>
[StructLayout(LayoutKind.Explicit, Size = 304)]
struct CContinusFormula { }

struct CDataPointerContainer { }
struct patchinput { }
struct patchoutput { }

// Opaque Win32 handles and C runtime types.
public struct HDC__ { }
public struct HGLRC__ { }
public struct HWND__ { }
public struct HFONT__ { }
public struct _iobuf { }
public struct _EXCEPTION_POINTERS { }

/// <summary>The Win32 PIXELFORMATDESCRIPTOR.</summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
struct tagPIXELFORMATDESCRIPTOR
{
	public ushort nSize;
	public ushort nVersion;
	public uint dwFlags;
	public byte iPixelType;
	public byte cColorBits;
	public byte cRedBits;
	public byte cRedShift;
	public byte cGreenBits;
	public byte cGreenShift;
	public byte cBlueBits;
	public byte cBlueShift;
	public byte cAlphaBits;
	public byte cAlphaShift;
	public byte cAccumBits;
	public byte cAccumRedBits;
	public byte cAccumGreenBits;
	public byte cAccumBlueBits;
	public byte cAccumAlphaBits;
	public byte cDepthBits;
	public byte cStencilBits;
	public byte cAuxBuffers;
	public byte iLayerType;
	public byte bReserved;
	public uint dwLayerMask;
	public uint dwVisibleMask;
	public uint dwDamageMask;
}

/// <summary>A root holding a 4-byte GCHandle value at 0.</summary>
[StructLayout(LayoutKind.Explicit, Size = 4)]
struct gcroot
{
	[FieldOffset(0)] public int handle;
}

/// <summary>Two 4-byte pointers: the name block at 0 and the next node at 4.</summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
struct __type_info_node
{
	[FieldOffset(0)] public int memPtr;
	[FieldOffset(4)] public int next;
}

namespace h
{
	struct bk { }
}

// The C++/CLI runtime's support types for the language-support code in Module1.
namespace CrtImplementationDetails
{
	static class Progress
	{
		internal enum State
		{
			Uninitialized,
			Started,
			Initialized
		}
	}

	class ModuleLoadException : Exception
	{
		public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
	}

	class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		public Exception NestedException;

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}
	}

	/// <summary>Runs the registered handlers when the app domain or the process goes down.</summary>
	class ModuleUninitializer
	{
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		System.Collections.Generic.List<EventHandler> handlers = new System.Collections.Generic.List<EventHandler>();

		ModuleUninitializer()
		{
			AppDomain.CurrentDomain.DomainUnload += Run;
			AppDomain.CurrentDomain.ProcessExit += Run;
		}

		internal void AddHandler(EventHandler handler)
		{
			lock (handlers)
			{
				handlers.Add(handler);
			}
		}

		void Run(object source, EventArgs arguments)
		{
			// Handlers run in reverse order of registration, like exit functions.
			EventHandler[] list;
			lock (handlers)
			{
				list = handlers.ToArray();
			}
			for (int i = list.Length - 1; i >= 0; i--)
			{
				list[i](source, arguments);
			}
		}
	}

	/// <summary>Holds the GC root of the load message first.</summary>
	[StructLayout(LayoutKind.Sequential)]
	struct LanguageSupport
	{
		public gcroot root;
	}

	class ThisModule { }
}
