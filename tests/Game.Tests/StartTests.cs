using System.IO;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void NewGameCreatesSaveAndBackups()
	{
		Start();
		Run("wait 1");
		foreach (string file in new[] { "savedCars.txt", "missions.txt", "tutorial.txt" })
			Assert.True(File.Exists(Path.Combine(SaveDir, file)), file);
		Assert.NotEmpty(Values.Tier1Cars);
	}
}
