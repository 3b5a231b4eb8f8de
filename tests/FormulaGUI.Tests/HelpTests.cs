using System;
using System.IO;
using System.Text;
using Xunit;

public class HelpTests
{
	[Fact]
	public void BuildLeavesAHelpFileHoldingThePage()
	{
		string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin", "GUI.chm");
		string text = Encoding.ASCII.GetString(File.ReadAllBytes(file));
		Assert.StartsWith("ITSF", text);
		Assert.Contains("/index.html", text);
	}
}
