partial class CFormulaGUIData
{
	/// <summary>
	/// Native objects that the constructor allocates and builds through Module1; GetData reads
	/// AccParameter and Xdes from MyRun.
	/// </summary>
	unsafe public CRMOD_K_Formula_Opti* MyRun;
	unsafe public CMF5p2* MyMF;
	public string File1;
	public string File2;
	public string File3;
	public string File4;
	public string Optipath;
	public string OptiMethodFile;
	public string JobTitle;
	public string MFName;
	unsafe public double* design;
	unsafe public double* newinput;
	unsafe public double* baseinput;
	public double target;
	/// <summary>
	/// Stays zero until set elsewhere; LoadOptiMethod refuses to open its dialog while it is zero.
	/// </summary>
	public int ValuesLoaded;
	public int DataLoaded;
	public int Nmodelparameter;
	public int version;
	static public string[] strarray=new string[151];
	
	unsafe public CFormulaGUIData()
	{
		// Raw memory is allocated first and then constructed in place. If construction throws, the
		// memory is released and the exception is rethrown. A null allocation leaves MyRun null.
		CRMOD_K_Formula_Opti* run=(CRMOD_K_Formula_Opti*)Module1.@new((uint)sizeof(CRMOD_K_Formula_Opti));
		try
		{
			MyRun=run!=null ? Module1.ConstructFormulaOpti(run) : null;
		}
		catch
		{
			Module1.delete(run);
			throw;
		}
		CMF5p2* mf=(CMF5p2*)Module1.@new((uint)sizeof(CMF5p2));
		try
		{
			MyMF=mf!=null ? Module1.ConstructMagicFormula(mf) : null;
		}
		catch
		{
			Module1.delete(mf);
			throw;
		}
		// Each buffer holds 150 doubles.
		design=(double *)Module1.malloc((uint)sizeof(double)*150);
		newinput=(double *)Module1.malloc((uint)sizeof(double)*150);
		baseinput=(double *)Module1.malloc((uint)sizeof(double)*150);
		ValuesLoaded=0;
		DataLoaded=0;
		version=201;
		JobTitle=" ";
	}
	public void set_Nmodelparameter(int ivalue)
	{
		Nmodelparameter=ivalue;
	}
	unsafe public void GetData()
    {
		// Needs MyRun to be non-null, because its AccParameter and Xdes are handed to
		// Module1.InitialFormula.
		Module1.InitialFormula(MyRun->AccParameter,MyRun->Xdes);

        return;
	}
	unsafe public bool LoadOptiMethod()
	{
		int index;

		if (ValuesLoaded==0)
		{
			System.Windows.Forms.MessageBox.Show(" Load parameter and reference first","Hint");
				return false;
		}
		var openFileOptimisationMethod = new System.Windows.Forms.OpenFileDialog();
		openFileOptimisationMethod.Filter = "optimisation work file (*.m;*.sce)|*.m;*.sce|All files (*.*)|*.*";
		openFileOptimisationMethod.FileName = "";
		openFileOptimisationMethod.InitialDirectory = Optipath;

		if(openFileOptimisationMethod.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
                    File2=openFileOptimisationMethod.FileName;
		    // Keeps only the text after the last backslash, so "C:\opt\run.sce" gives "run.sce".
		    // With no backslash, index is -1 and the whole path is kept.
		    index = File2.LastIndexOf(@"\");
                    OptiMethodFile = File2.Substring(index + 1);
			return true;
		}
		return false;
	}
	unsafe public bool SaveGraphis()
	{
		var SaveFileBitmap = new System.Windows.Forms.SaveFileDialog();

		SaveFileBitmap.Filter = "graphics file (*.bmp)|*.bmp|All files (*.*)|*.*";
		SaveFileBitmap.FileName = "Picture.bmp";

		if(SaveFileBitmap.ShowDialog() == System.Windows.Forms.DialogResult.OK)
		{
			File4 = SaveFileBitmap.FileName;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Builds a managed string from a zero-terminated buffer, turning each byte into one char.
	/// </summary>
	unsafe public string ConvertCharToString(sbyte *charstring)
	{
		string text;
		int i=1;
		sbyte *p;
		unsafe {
			// An empty C string yields "".
			text=charstring[0] != 0 ? ((char) charstring[0]).ToString() : "";
			for(;;)
			{
				// The terminator is found again on every pass, so p-charstring is the string
				// length. For "ab" the length is 2, so index 1 is appended and index 2 ends the
				// loop.
				p=charstring;
				while(*p != 0)
					p++;
				if(i < (p-charstring))
					text += ((char) charstring[i]).ToString();
				else
					break;  // Nothing any more.
				i++;
			}
		}
		return text;
	}
}
