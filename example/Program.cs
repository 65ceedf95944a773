/*
 * The example: starts the host and reads commands from standard input, printing the screen after
 * each one.
 */
using System;
using RimFace.Example;

Host.Start();
Console.Write(Host.Run("show"));
string line;
while ((line = Console.ReadLine()) != null)
{
    var screen = Host.Run(line);
    if (screen == null) break;
    Console.WriteLine("> " + line);
    Console.Write(screen);
}
