using System;
using UnityEngine;

/// <summary>
/// The start: `dotnet run --project player -- [settings]`, then one command a line on standard
/// input until end of input, `quit` or Application.Quit(). PlayerPrefs are saved on the way out,
/// as Unity saves them when the application quits.
/// </summary>
public static class Program {
    public static int Main(string[] args) {
        PlayerSettings settings;
        try {
            settings = PlayerSettings.Parse(args);
        } catch (Exception e) when (e is ArgumentException || e is FormatException) {
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine("settings: --platform NAME --language NAME --scene NAME --prefs FILE --legacy-url URL --obb-source FILE --obb-path FILE --android-obb --dev --editor --screen WxH");
            return 2;
        }
        PlayerHost.Start(settings);
        bool echo = Console.IsInputRedirected;
        string line;
        while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null) {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            if (echo) Console.WriteLine("> " + line.Trim());
            if (PlayerHost.Split(line)[0].ToLowerInvariant() == "quit") break;
            PlayerHost.Execute(line);
        }
        if (UnityHost.QuitRequested) Console.WriteLine("(the game quit)");
        PlayerHost.Exit();
        return 0;
    }
}
