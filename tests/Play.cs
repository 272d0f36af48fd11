/*
 * Shared helpers for the tests. Readers find a Unity object by name and return its label text, its
 * anchored position or its animator's last trigger. Host extensions chain commands into the
 * sign-in, new-question and answer steps, and Now writes times in the form lastDate is stored in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// What a player does and sees through the host.
static class Play
{
    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    public static string Text(string parent, string child)
    {
        return GameObject.Find(parent).transform.FindChild(child).GetComponent<Text>().text;
    }

    public static string Row(string grid, int child, string label)
    {
        // Reads a label inside the given child of a grid; section headers count as children.
        return GameObject.Find(grid).transform.GetChild(child).FindChild(label).GetComponent<Text>().text;
    }

    public static Vector2 Place(string name)
    {
        return GameObject.Find(name).GetComponent<RectTransform>().anchoredPosition;
    }

    public static string Trigger(string name)
    {
        return GameObject.Find(name).GetComponent<Animator>().lastTrigger;
    }

    public static myRestManager Rest
    {
        get { return GameObject.Find("RestManager").GetComponent<myRestManager>(); }
    }

    public static void Run(this Host host, params string[] commands)
    {
        foreach (string command in commands)
            host.Execute(command);
    }

    /// <summary>Facebook sign-in, then Intro: the server finds or creates the player; Principal.</summary>
    public static void SignIn(this Host host, string login)
    {
        // Signs out first, so every login starts from a cleared player, and Intro then leads on to
        // Principal.
        host.Run("load Principal", "click Btn_Salir", "wait 0.1", "login " + login, "load Intro");
    }

    /// <summary>A new game, a category, and its question screen.</summary>
    public static void NewQuestion(this Host host, int category = 1)
    {
        host.Run("click Btn_Nueva", "click Btn_Cat" + category, "wait 1");
    }

    public static int RightOption(this Host host)
    {
        return host.Globals.laQuestionChida.getAnswers().FindIndex(a => a.getIsCorrect());
    }

    public static void Answer(this Host host, bool right)
    {
        // A wrong pick is the next button, wrapping around: for a right option 1 it picks 2, and
        // for 4 it picks 1. The 3 s wait lets the result show.
        int option = host.RightOption();
        host.Run("click btn_op" + (right ? option + 1 : (option + 1) % 4 + 1), "wait 3");
    }

    public static Game Current(this Host host)
    {
        return host.Globals.juegos[host.Globals.juegoActual];
    }

    public static string Now(TimeSpan ago)
    {
        // Milliseconds since DateTime's year 1, as text, which is the form the tests write into
        // lastDate.
        return "" + (DateTime.Now - ago).Ticks / TimeSpan.TicksPerMillisecond;
    }
}
