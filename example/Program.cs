using System;

// Starts the game at main_menu and runs the player's input lines from standard input.
var game = new Game(Console.Out);
string line;
while (!game.Quit && (line = Console.ReadLine()) != null)
    game.Run(line);
if (game.Quit) Console.WriteLine("The game quit.");
