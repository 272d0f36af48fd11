using System;
using UnityEngine;

// Starts the server stand-in and the game, which lands on Principal offline, then reads one command
// a line: load SCENE, click NAME [N], key escape, wait SECONDS, show, login FACEBOOK_ID NAME
// [FRIEND_ID:NAME ...], push MESSAGE, quit.
using (Host host = new Host())
{
    Console.Write(host.Show());
    string line;
    while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
    {
        try
        {
            Console.Write(host.Execute(line));
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }
}
