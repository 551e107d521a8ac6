/*
 * The start: plays Unity's part. Builds the scenes as the game loads them, starts with
 * MenuScene, and reads commands from standard input, one a line (see Commands). Time only
 * passes through the commands, at Unity's fixed step. What the stand-ins report is printed.
 */
using System;
using UnityEngine;

Host.Echo = true;
Host.SceneBuilder = Scenes.Build;
Host.LoadScene("MenuScene");
Console.WriteLine(Commands.Help);

string line;
while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
{
	string output = Commands.Run(line);
	if (!string.IsNullOrEmpty(output))
		Console.WriteLine(output);
}
