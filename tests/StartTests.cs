using Xunit;

public class StartTests
{
	[Fact]
	public void TheGameBootsToTheTitle()
	{
		string screen = new HostRun().Play("frames 240", "screen");
		Assert.Contains("Title/m_labelBGM: BGM", screen);
	}
}
