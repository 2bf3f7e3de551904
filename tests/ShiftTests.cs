/*
 * Checks, on two fields, that the forward route, meaning the named moves after LCD.Clear up to the
 * short note, follows the markers as read, rotated to start from the tenth or the ninth.
 */
using Xunit;

public class ShiftTests
{
    [Fact]
    public void TheForwardRouteTakesTheMarkersRotatedByTheJunctionsBeforeTheDeadEnd()
    {
        // Read 4 5 3 2 5 4 3 5 4 2; driven from the tenth: 2 4 5 3 2 5 4 3 5 4.
        Assert.StartsWith("go right go left around go go right around go left go around go left around short", Run.On("dead-end-first.txt").Route);
        // Read 2 4 3 5 4 2 3 4 5 3; driven from the ninth: 5 3 2 4 3 5 4 2 3 4.
        Assert.StartsWith("around go go right go left go around go left go right go go left around short", Run.On("dead-end-second.txt").Route);
    }
}
