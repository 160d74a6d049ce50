// The start: a console host that does the engine host's part. It loads the menu, then reads one
// command a line (see Scenes.Usage) and prints a status line after each.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

bool quit = false;
Application.quitting += () => quit = true;
Scenes.Register();
SceneManager.LoadScene("MainMenu");
Console.WriteLine(Scenes.Status());

string line;
while (!quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
	Console.WriteLine(Scenes.Run(line) ? Scenes.Status() : Scenes.Usage);
