using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

// A run of the built program, started as a user does, on a field beside the tests or else on the default field,
// and the lines that the brick stand-in printed, each without the travel that begins it.
internal sealed class Run
{
    private static readonly ConcurrentDictionary<string, Lazy<Run>> runs = new ConcurrentDictionary<string, Lazy<Run>>();
    private static readonly Dictionary<string, string> moves = new Dictionary<string, string>
    {
        ["Motor.Move BC 40 70 true"] = "go",
        ["Motor.MoveSync BC -20 20 230 false"] = "left",
        ["Motor.MoveSync BC 20 -20 230 false"] = "right",
        ["Motor.MoveSync BC 20 -20 140 false"] = "around",
        ["Motor.Move BC -20 110 true"] = "back",
        ["Motor.Move BC 20 400 true"] = "park",
        ["Speaker.Note 100 c4 30"] = "short",
        ["Speaker.Note 100 c4 100"] = "long",
    };
    internal readonly string[] Lines;
    internal readonly int ExitCode = -1;
    private Run(string field)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "SmallBasicProgram.dll")) { RedirectStandardOutput = true };
        if (field != "")
        {
            start.Environment["EV3_FIELD"] = Path.Combine(AppContext.BaseDirectory, field);
        }
        using (var process = Process.Start(start))
        {
            // A run that never ends is stopped, and fails on what it printed.
            if (process.WaitForExit(60000))
            {
                ExitCode = process.ExitCode;
            }
            else
            {
                process.Kill();
            }
            Lines = process.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.Substring(line.IndexOf(' ') + 1)).ToArray();
        }
    }
    // The moves of the dead-end search, before the screen shows the markers.
    internal string Search => Moves(Lines.TakeWhile(line => line != "LCD.Clear"));
    internal IEnumerable<string> Screen => Lines.Where(line => line.StartsWith("LCD.Text"));
    // The moves and notes of the routes and the park, after the screen shows the markers.
    internal string Route => Moves(Lines.SkipWhile(line => line != "LCD.Clear"));
    internal static Run On(string field = "") => runs.GetOrAdd(field, name => new Lazy<Run>(() => new Run(name))).Value;
    // The markers as the screen shows them, at x 10 and y 10 to 100.
    internal static IEnumerable<string> Shown(params int[] markers) => markers.Select((marker, i) => $"LCD.Text 10 {10 * i + 10} {marker}");
    private static string Moves(IEnumerable<string> lines) => string.Join(" ", lines.Where(moves.ContainsKey).Select(line => moves[line]));
}
