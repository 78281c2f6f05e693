// The start: what Unity would be for this game. It registers the scenes, loads scene 0, runs frames,
// and reads typed commands (one a line) from standard input, or from a file named on the command line,
// as the device and the screen stand-ins. See Commands for the commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] _args)
        {
            TextReader input = _args.Length > 0 ? new StreamReader(_args[0]) : Console.In;
            Boot();
            Commands commands = new Commands(Console.Out);
            string line;
            while (!Application.HasQuit && (line = input.ReadLine()) != null)
            {
                if (!commands.Execute(line)) break;
            }
            return 0;
        }

        /// <summary>Registers the scenes and loads the first one, as the player does at launch.</summary>
        public static void Boot()
        {
            Host.Reset();
            Scenes.Register();
            SceneManager.LoadScene(0);
            Host.Frame();
        }
    }
}
