using Xunit;

public class StartTests
{
    [Fact]
    public void ProgramAssemblyLoads()
    {
        Assert.Equal("newton2", typeof(Toggle).Assembly.GetName().Name);
    }
}
