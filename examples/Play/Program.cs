// Starts the game and plays it from standard input, one command a line (see PlayHost).
using System;

PlayHost host = new PlayHost(Console.Out);
string line;
while (!host.Closed && (line = Console.ReadLine()) != null)
{
    host.Execute(line);
}
