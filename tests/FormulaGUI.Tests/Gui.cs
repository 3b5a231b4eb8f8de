using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FormulaGUI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's main window on one UI thread of its own, as the program runs it: the GL
/// context is current on that thread only, so every test works through Run.
/// </summary>
static class Gui
{
	public static readonly List<Exception> Errors = new List<Exception>();
	static Form1 form;
	// The parameter rows visible when the window first came up.
	public static int RowsShownAtStart;
	static readonly List<Action<Form>> dialogHandlers = new List<Action<Form>>();

	static Gui()
	{
		// The UI thread keeps off Gui's statics until this constructor has ended: Mono would hold
		// it there until then, and the constructor waits for it.
		var ready = new ManualResetEvent(false);
		Form1 created = null;
		Exception failed = null;
		int rowsShown = 0;
		var thread = new Thread(() =>
		{
			try
			{
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				Application.ThreadException += (s, e) => Errors.Add(e.Exception);
				created = new Form1();
				created.Shown += (s, e) =>
				{
					foreach (TrackBar slider in (TrackBar[])typeof(Form1).GetField("mytrackBar", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
						if (slider != null && slider.Visible)
							rowsShown++;
					ready.Set();
				};
				var timer = new System.Windows.Forms.Timer { Interval = 100 };
				timer.Tick += (s, e) => AnswerDialog();
				timer.Start();
				Application.Run(created);
			}
			catch (Exception e)
			{
				failed = e;
				ready.Set();
			}
		});
		thread.SetApartmentState(ApartmentState.STA);
		thread.IsBackground = true;
		thread.Start();
		ready.WaitOne();
		form = created;
		RowsShownAtStart = rowsShown;
		if (failed != null)
			throw failed;
	}

	public static Form1 Form { get { return form; } }

	/// <summary>Runs the action on the UI thread and rethrows what it throws.</summary>
	public static void Run(Action<Form1> action)
	{
		Exception error = null;
		form.Invoke((MethodInvoker)(() =>
		{
			try { action(form); }
			catch (Exception e) { error = e; }
		}));
		if (error != null)
			throw error;
	}

	/// <summary>Calls one of Form1's handlers by name, with a null sender and empty arguments.</summary>
	public static void Click(string handler)
	{
		Run(f => typeof(Form1).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
			.Invoke(f, new object[] { null, EventArgs.Empty }));
	}

	/// <summary>Reads a field of Form1 (static or not) by name.</summary>
	public static T Field<T>(string name)
	{
		var field = typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		return (T)field.GetValue(field.IsStatic ? null : form);
	}

	public static CFormulaGUIData Data { get { return Field<CFormulaGUIData>("MyGUIData"); } }

	/// <summary>The tests' data folder, tests/data.</summary>
	public static readonly string DataDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "data"));

	/// <summary>
	/// Answers the next file dialog with the path, typed into Mono's file name box and opened, or
	/// cancels it when the path is null.
	/// </summary>
	public static void ChooseFile(string path)
	{
		OnDialog(dialog =>
		{
			if (path == null)
			{
				((Button)dialog.CancelButton).PerformClick();
				return;
			}
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			object owner = dialog.GetType().GetField("owner", flags).GetValue(dialog);
			((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(owner)).Text = Path.GetFullPath(path);
			((Button)dialog.AcceptButton).PerformClick();
		});
	}

	/// <summary>
	/// Hands the next modal window that opens (a dialog, a MessageBox) to the handler, which must
	/// close it.
	/// </summary>
	public static void OnDialog(Action<Form> handler)
	{
		lock (dialogHandlers)
			dialogHandlers.Add(handler);
	}

	static void AnswerDialog()
	{
		Action<Form> handler;
		lock (dialogHandlers)
		{
			if (dialogHandlers.Count == 0)
				return;
			handler = dialogHandlers[0];
		}
		foreach (Form open in Application.OpenForms)
		{
			if (open != form && open.Modal && open.Visible)
			{
				lock (dialogHandlers)
					dialogHandlers.RemoveAt(0);
				handler(open);
				return;
			}
		}
	}
}
