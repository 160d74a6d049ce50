// The start: loads the menu, then runs one typed command a line and prints the status after each.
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
