using System;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The start: boots the game, then reads one command a line from stdin until quit, the end of
    /// input, or the game's own Application.Quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Host host = Host.Boot();
            string line;
            while (!Application.quitCalled && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                host.Command(line);
        }
    }
}
