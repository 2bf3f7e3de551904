// The start: a Small Basic program begins at _Main.
internal static class Start
{
    private static void Main()
    {
        _SmallBasicProgram._Main();
    }
}
