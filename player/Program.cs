// The start: registers the scenes, loads Login, then runs the console's commands from standard input
// until `quit`, the end of the input, or the scripts' Application.Quit.
using System;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        GameConsole console = new GameConsole();
        SceneManager.LoadScene("Login");
        UnityEngine.Engine.Run(0.1f);
        string line;
        while (!console.quit && (line = Console.ReadLine()) != null)
        {
            string answer = console.Execute(line);
            if (answer != "")
            {
                Console.WriteLine(answer);
            }
        }
    }
}
