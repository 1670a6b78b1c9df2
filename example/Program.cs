// Starts the game as Unity's player would: loads scene 0, then plays the commands read from
// standard input (see Host.Run).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Engine.LoadScene(Scene.Build);
        Host.Run(Console.In, Console.Out);
    }
}
