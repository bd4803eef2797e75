// The start: plays the engine's part for the game's scripts. Reads one command a line, runs the
// frames and prints what a player would see after each.
using System;
using System.Globalization;
using UnityEngine;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Engine.Open("MainMenu");
Engine.Frame(Scenes.frame);
Console.WriteLine(Scenes.Status());
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    if (Scenes.Run(line))
        Console.WriteLine(Scenes.Status());
    else
        Console.WriteLine("commands: click NAME | key Escape | wait SECONDS | move X Z | ad finished|skipped|failed");
}
