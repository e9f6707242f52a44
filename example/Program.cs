/*
 * The game's console: builds the menu, then reads one command a line from standard input and
 * prints each Debug.Log line as it comes.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.logMessageReceived += (text, stackTrace, type) => Console.WriteLine(type == LogType.Exception ? text + "\n" + stackTrace : text);
        Scenes.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Commands.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }
}
