using System;
using Xunit;
using fenberia;


public class fenberia_tests
{
	[Fact]
	public void smoke()
	{
		MIRASUBPROLib.SubLibProClass.set_answer_for_test(1);
		Utils.CurrentOptions = new Options();
		Assert.Equal(1, Utils.CurrentOptions.xl.status);
	}
}
