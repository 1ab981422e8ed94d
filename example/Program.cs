// The start: registers the scenes, loads scene 0 and runs the engine loop on commands read from
// standard input, one a line, until the game quits or the input ends.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Register();
SceneManager.LoadScene(0);
Engine.Frame();
Engine.Frame();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Scenes.Command(line);
}
