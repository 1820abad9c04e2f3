// Stand-in for the Unity player: starts the game on an empty scene, runs frames of game time and takes commands from
// standard input: tap PATH [X Y], touch X Y, wait SECONDS, screen, quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        EngineLoop.RunFrame();

        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "":
                    break;
                case "tap":
                    // A path may end with the screen point X Y where the item is pressed.
                    string[] tapWords = argument.Split(' ');
                    if (tapWords.Length > 2 && float.TryParse(tapWords[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                        && float.TryParse(tapWords[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                    {
                        PlayerScreen.Tap(string.Join(" ", tapWords[..^2]), new Vector2(x, y));
                    }
                    else
                    {
                        PlayerScreen.Tap(argument);
                    }
                    break;
                case "touch":
                    string[] point = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Input.Touch(float.Parse(point[0], CultureInfo.InvariantCulture), float.Parse(point[1], CultureInfo.InvariantCulture));
                    EngineLoop.Run(2 * EngineLoop.FrameTime);
                    break;
                case "wait":
                    EngineLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    Console.Write(PlayerScreen.Read());
                    break;
                case "quit":
                    EngineLoop.QuitRequested = true;
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        EngineLoop.Quit();
        return EngineLoop.ExceptionCount > 0 ? 1 : 0;
    }
}
