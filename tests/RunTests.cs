/*
 * Checks that a run without EV3_FIELD, on field.txt, shows its markers, ends on the park move and
 * exits 0.
 */
using System.Linq;
using Xunit;

public class RunTests
{
    [Fact]
    public void ARunOnTheDefaultFieldReachesItsEnd()
    {
        var run = Run.On();
        Assert.Equal(Run.Shown(3, 4, 2, 5, 3, 2, 4, 3, 5, 2), run.Screen);
        Assert.Equal("Motor.Move BC 20 400 true", run.Lines.Last());
        Assert.Equal(0, run.ExitCode);
    }
}
