// The start: builds the scene, plays frames of 1/50 s, turns each typed command into the player's
// action and prints the screen after it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

Scene scene = Scene.Build();
// One frame runs before the first print, so every behaviour has had its Awake and Start calls by
// then.
Engine.Frame(0.02f);
Print();
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A blank line gives an empty command. That matches no button, so it falls through to the help
    // line.
    string command = words.FirstOrDefault() ?? "";
    if (scene.buttons.ContainsKey(command))
    {
        // Press refuses a button that is not active in the hierarchy, such as collect, which Build
        // hides.
        if (!scene.Press(command))
        {
            Console.WriteLine("the " + command + " button is not shown");
        }
    }
    else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
    {
        // Frames last 0.02 s, so "wait 1.5" plays 75 of them. Math.Round takes halves to even, so
        // "wait 0.03" (1.5 frames) plays 2.
        for (int i = 0; i < Math.Round(seconds * 50); i++)
        {
            Engine.Frame(0.02f);
        }
    }
    else if (command == "touch" && words.Length == 2 && float.TryParse(words[1], out float x))
    {
        // The finger stays down at this x until release. PlayerCtrl reads it each frame while it
        // may steer, and the camera maps screen x straight to world x.
        Input.fingerDown = true;
        Input.mousePosition = new Vector3(x, 0f, 0f);
    }
    else if (command == "release")
    {
        Input.fingerDown = false;
    }
    else
    {
        Console.WriteLine("commands: play, catch, fall, offline, reset, collect, x2, wait S, touch X, release, quit");
        // Skips the print, so an unknown command shows only the help.
        continue;
    }
    Print();
}
Application.Quit();

void Print()
{
    PlayerContact contact = scene.playerContact;
    Console.WriteLine("money: " + scene.moneyManager.moneyText.text);
    foreach (Image but in scene.menu.buts)
    {
        // Each menu button's label is the Text on its one child, printed on one line. The sprite
        // name tells on from off.
        Console.WriteLine(but.gameObject.name + ": " + but.transform.GetChild(0).GetComponent<Text>().text.Replace("\n", " ") + " [" + but.sprite.name + "]");
    }
    Console.WriteLine("fruit: " + contact.fruitCatchedText.text);
    Transform rows = contact.parent.transform;
    // Each tally row has the fruit's Image as child 0 and its Text as child 1, the order Build
    // gives the row prefab.
    Console.WriteLine("tally: " + scene.playerCtrl.catchedMoneyText.text + " |" + string.Concat(Enumerable.Range(0, rows.childCount)
        .Select(i => " " + rows.GetChild(i).GetChild(0).GetComponent<Image>().sprite.name + " " + rows.GetChild(i).GetChild(1).GetComponent<Text>().text)));
    Console.WriteLine("buttons: " + string.Join(" ", scene.buttons.Where(b => b.Value.button.activeInHierarchy).Select(b => b.Key)));
    Vector3 position = scene.playerCtrl.transform.position;
    Console.WriteLine("player: (" + position.x.ToString("0.##") + ", " + position.y.ToString("0.##") + ")");
    // Only price popups active in the hierarchy are found, so the popup prefab under the inactive
    // holder is left out.
    Console.WriteLine("prices:" + string.Concat(UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => " " + t.text)));
    Console.WriteLine();
}
