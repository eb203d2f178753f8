// The start: reads one command a line from standard input and runs the scene's frames.
using System;

var scene = new Scene();
for (string line; (line = Console.ReadLine()) != null;)
	Console.Write(scene.Do(line));
