// The start: loads scene 0 and runs the engine loop on commands read from standard input, one a
// line, until the game quits or the input ends.
using System;
using UnityEngine;

Scenes.Start();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Scenes.Command(line);
}
