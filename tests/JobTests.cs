/*
 * Checks, on three fields that differ in where the dead end lies, the parts of one program run as
 * Run splits them: the moves before LCD.Clear, the ten screen lines, and the moves and notes
 * after. Run.On caches each field's run, so all tests on one field read the same printed lines.
 */
using Xunit;

public class SearchTests
{
    [Fact]
    public void TheJunctionsProbedBeforeTheTurnAroundMatchTheField()
    {
        // Only lines found in Run's table count here: go is a 70-degree Motor.Move at power 40,
        // and around is a 140-degree opposed MoveSync.
        Assert.Equal("go around", Run.On("dead-end-first.txt").Search);
        Assert.Equal("go go go around", Run.On("dead-end-third.txt").Search);
    }
}

public class MarkerTests
{
    [Fact]
    public void TheScreenShowsTheTenPlacesAsReadWithAMissingMarkerAsNoColour()
    {
        // Equal compares the sequences in order, so exactly ten LCD.Text lines at these positions
        // must appear.
        Assert.Equal(Run.Shown(3, 5, 4, 2, 0, 5, 2, 4, 3, 4), Run.On("dead-end-third.txt").Screen);
    }
}

public class ForwardRouteTests
{
    [Fact]
    public void EachJunctionsTurnMatchesItsMarker()
    {
        // 3 5 4 2 0 5 2 4 3 4, kept as read.
        Assert.StartsWith("go around go left go right go around go right go left go go left around short", Run.On("dead-end-third.txt").Route);
    }
}

public class ReturnRouteTests
{
    [Fact]
    public void TheMarkersFromTheTenthDownToTheFirstMarkersStopWithTheTurnsOf4And2Swapped()
    {
        // The first marker 5: down to the third, 4 2 3 5 4 3 2 4.
        Assert.Contains("short go right go go left go right around go go right go left long", Run.On("dead-end-second.txt").Route);
        // The first marker 3: down to the first, 4 3 4 2 0 5 2 4 5 3.
        Assert.Contains("short go right go go right go left around go go left go right around go long", Run.On("dead-end-third.txt").Route);
    }
}

public class ParkTests
{
    [Theory]
    [InlineData("dead-end-second.txt", "long park")]
    [InlineData("dead-end-first.txt", "long right go left go left go park")]
    [InlineData("dead-end-third.txt", "long back left go go go left park")]
    public void TheParkFollowsTheFirstTwoMarkers(string field, string park)
    {
        var run = Run.On(field);
        Assert.EndsWith(park, run.Route);
        // ExitCode stays -1 when the run is killed after 60 seconds, so a run that never ends also
        // fails here.
        Assert.Equal(0, run.ExitCode);
    }
}
