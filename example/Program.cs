using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Starts the game in the mode named by the first argument and plays the input steps read from
/// standard input, printing a line whenever what the screen shows changes.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0 || !Enum.GetNames(typeof(GameMode)).Contains(args[0]))
        {
            Console.WriteLine("Unknown mode. Modes: " + string.Join(", ", Enum.GetNames(typeof(GameMode))));
            return 2;
        }

        Dictionary<string, string> shown = new Dictionary<string, string>();
        Action report = () =>
        {
            foreach (KeyValuePair<string, string> item in GameHost.Seen())
            {
                if (!shown.TryGetValue(item.Key, out string old) || old != item.Value)
                {
                    shown[item.Key] = item.Value;
                    Console.WriteLine("frame {0}: {1} {2}", UnityEngine.Time.frameCount, item.Key, item.Value);
                }
            }
        };

        GameHost.Start(Enum.Parse<GameMode>(args[0]));
        string line;
        int number = 0;
        while ((line = Console.ReadLine()) != null)
        {
            number++;
            if (line.Trim().Length > 0 && !line.StartsWith("#") && !GameHost.Run(line, report))
            {
                Console.WriteLine("line {0}: can't read \"{1}\"", number, line);
            }
        }
        // A few seconds more, so what the last step started can be seen to end.
        GameHost.Frames(150, report);
        UnityEngine.EngineHost.Quit();
        Console.WriteLine("level saved: {0}", UserPrefs.Read().level);
        return 0;
    }
}
