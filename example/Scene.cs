/*
 * Creates every object the game scripts expect and links their fields by hand, then returns them
 * in a Scene that the console start and the tests both read. Each GameObject enters the engine's
 * object list as it is constructed, so Build only creates and wires; the behaviours get Awake and
 * Start on the next Engine.Frame. The button table pairs each command word with a button object,
 * whose active state decides whether Press may act, and with the method a tap on it would call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects that the game's scene holds and wires them, as the scene file would; the
/// start and the tests play it. Art is blank sprites that carry only a name.
/// </summary>
public class Scene
{
    public MenuUI menu;
    public moneyManager moneyManager;
    public PlayerCtrl playerCtrl;
    public PlayerContact playerContact;
    public objSpawn objSpawn;
    /// <summary>
    /// Keyed by the command words the console accepts; Press looks the button up here, checks it is
    /// shown and calls its method.
    /// </summary>
    public Dictionary<string, (GameObject button, Action onClick)> buttons;

    public static Scene Build()
    {
        Scene scene = new Scene();
        // Prefabs sit under an inactive holder, so that they take no part until they are cloned.
        Transform prefabs = new GameObject("prefabs").transform;
        prefabs.gameObject.SetActive(false);
        // Every menu button shares one off sprite and one on sprite. Only their names matter,
        // which the console and the tests read to tell a button's state.
        Sprite off = new Sprite { name = "off" };
        Sprite on = new Sprite { name = "on" };

        MenuUI menu = scene.menu = Add<MenuUI>("menu");
        // The order is catch, fall, offline. Index 0 to 2 here decides which label each button
        // gets below and its place in MenuButs.
        menu.buts = new[] { Add<Image>("catchBut"), Add<Image>("fallBut"), Add<Image>("offlineBut") };
        menu.butsOffSprites = new[] { off, off, off };
        menu.butsOnSprites = new[] { on, on, on };
        // Each label is its button's only child, so transform.GetChild(0) finds it.
        menu.maxCatchText = Add<Text>("catchText", menu.buts[0].transform);
        menu.maxFallText = Add<Text>("fallText", menu.buts[1].transform);
        menu.offlineEarningsText = Add<Text>("offlineText", menu.buts[2].transform);
        scene.moneyManager = Add<moneyManager>("moneyManager");
        scene.moneyManager.moneyText = Add<Text>("moneyText");
        // Play and reset carry no component: only their active state and the table entries below
        // use them.
        GameObject playBut = new GameObject("playBut");
        GameObject resetBut = new GameObject("resetBut");
        Add<AdsManager>("adsManager");

        GameObject player = new GameObject("player");
        PlayerCtrl playerCtrl = scene.playerCtrl = player.AddComponent<PlayerCtrl>();
        PlayerContact playerContact = scene.playerContact = player.AddComponent<PlayerContact>();
        PlayerAnims playerAnims = player.AddComponent<PlayerAnims>();
        player.AddComponent<Animator>();
        // The player's circle has radius 1 against a fruit's default 0.5, so a fruit is caught
        // when the centres come closer than 1.5. A fruit 2 units to the side is missed.
        player.AddComponent<Collider2D>().radius = 1f;
        // handSpot is the player's only child after Build.
        new GameObject("handSpot").transform.parent = player.transform;
        // At 10 units a second and 50 frames a second the player moves 0.2 per frame, so a 50 m
        // fall takes 5 s down and 5 s back up.
        playerCtrl.speed = 10f;
        // The order is play, the three upgrade buttons, then reset. PlayerCtrl hides them all on
        // play and shows them all again after a round with no catch.
        playerCtrl.MenuButs = new[] { playBut, menu.buts[0].gameObject, menu.buts[1].gameObject, menu.buts[2].gameObject, resetBut };
        playerCtrl.playerContact = playerContact;
        playerCtrl.objSpawn = scene.objSpawn = Add<objSpawn>("objSpawn");
        scene.objSpawn.branchList = new();
        // Two branch prefabs. Each fruit's x is its offset from the branch, so a player steering
        // to x 2 meets the side fruit of either branch and misses the ones at 0.
        scene.objSpawn.branches = new[]
        {
            Branch(prefabs, (0f, "apple", 5f), (2f, "plum", 12f)),
            Branch(prefabs, (-2f, "plum", 12f), (0f, "pear", 8f), (2f, "apple", 5f)),
        };

        playerContact.playerCtrl = playerCtrl;
        playerContact.playerAnims = playerAnims;
        // The catch lists start empty; Play clears them again before each round.
        playerContact.catchedImages = new();
        playerContact.catchedText = new();
        playerContact.catchedPrices = new();
        playerContact.fruitCatchedText = Add<Text>("fruitCatchedText");
        // The price popup prefab sits under the inactive holder, so FindObjectsOfType<TextMesh>
        // counts only its clones.
        playerContact.fruitPricetext = Add<TextMesh>("fruitPricetext", prefabs).gameObject;
        // The tally object holds the round's total text and its animation, and its children are
        // the rows; Play destroys those rows.
        playerContact.parent = new GameObject("tally");
        playerCtrl.catchedMoneyText = playerContact.parent.AddComponent<Text>();
        playerContact.catchedMoneyAnim = playerContact.parent.AddComponent<Animation>();
        // The row prefab gets fruitImage first and fruitText second, the child order the console
        // relies on.
        playerContact.cathedMoneyPanel = new GameObject("tallyRow");
        playerContact.cathedMoneyPanel.transform.parent = prefabs;
        Add<Image>("fruitImage", playerContact.cathedMoneyPanel.transform);
        Add<Text>("fruitText", playerContact.cathedMoneyPanel.transform);
        // Only the first two entries get a moneyCollect; the panel is hidden and shown along with
        // them.
        playerContact.collectButs = new[] { new GameObject("collectBut"), new GameObject("collectx2But"), new GameObject("collectPanel") };
        moneyCollect collect = playerContact.collectButs[0].AddComponent<moneyCollect>();
        moneyCollect collectx2 = playerContact.collectButs[1].AddComponent<moneyCollect>();
        // Both collect components share the same player references, so either one pays the round
        // that just ended.
        foreach (moneyCollect c in new[] { collect, collectx2 })
        {
            c.playerAnims = playerAnims;
            c.playerContact = playerContact;
            c.playerCtrl = playerCtrl;
        }
        // Hidden until the tally ends, so Press refuses collect and x2 before then.
        foreach (GameObject but in playerContact.collectButs)
        {
            but.SetActive(false);
        }

        scene.buttons = new Dictionary<string, (GameObject, Action)>
        {
            ["play"] = (playBut, playerCtrl.Play),
            ["catch"] = (menu.buts[0].gameObject, menu.maxCatchUpgrade),
            ["fall"] = (menu.buts[1].gameObject, menu.maxFallDistUpgrade),
            ["offline"] = (menu.buts[2].gameObject, menu.offlineEarningUpgrade),
            ["reset"] = (resetBut, menu.ResetGame),
            ["collect"] = (collect.gameObject, collect.Collect),
            ["x2"] = (collectx2.gameObject, collectx2.Collectx2),
        };
        return scene;
    }

    // Presses a button, as a tap would, if it is shown.
    public bool Press(string button)
    {
        // activeInHierarchy, so a button whose parent is hidden also counts as not shown.
        if (!buttons[button].button.activeInHierarchy)
        {
            return false;
        }
        buttons[button].onClick();
        return true;
    }

    /// <summary>
    /// A new object with this one component, put under parent if one is given; a null parent leaves
    /// it at the root.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    // A branch prefab with fruit at fixed x offsets.
    static GameObject Branch(Transform prefabs, params (float x, string fruit, float price)[] fruits)
    {
        GameObject branch = new GameObject("branch");
        branch.transform.parent = prefabs;
        foreach (var f in fruits)
        {
            // The branch sits at the origin, so the position set below equals the fruit's offset
            // from the branch.
            friutPrice fruit = Add<friutPrice>(f.fruit, branch.transform);
            // Each fruit is tagged "fruit", named after itself, priced and given a default-radius
            // collider.
            fruit.gameObject.tag = "fruit";
            fruit.price = f.price;
            fruit.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = f.fruit };
            fruit.gameObject.AddComponent<Collider2D>();
            fruit.transform.position = new Vector2(f.x, 0f);
        }
        return branch;
    }
}
