// Starts the game: loads the scene, runs its first frame, then reads typed commands from the
// standard input (wait S, drag P, click NAME) and prints the status line after each.
using System;
using System.Text;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Scene scene = Scene.Load();
        FrameLoop.Frame();
        Console.WriteLine(scene.Status());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string answer = scene.Execute(line);
            if (answer != null)
            {
                Console.WriteLine(answer);
            }
            Console.WriteLine(scene.Status());
        }
    }
}
