// Stand-in for the Unity player: starts the game at the splash scene and reads commands, one a line,
// from a file named on the command line or from standard input. See README.md for the commands.
using System;
using System.IO;
using Player;

string file = null, data = "save";
bool handphone = false;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else if (args[i] == "--handphone") handphone = true;
    else file = args[i];
}

var session = new Session(Console.Out, data, handphone);
TextReader input = file != null ? File.OpenText(file) : Console.In;
bool echo = file != null || Console.IsInputRedirected;
string line;
while (!session.Ended && (line = input.ReadLine()) != null)
{
    if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
    if (!session.Execute(line)) break;
}
