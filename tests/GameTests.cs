/*
 * Drives the game through the same Scene as the console start: the tests press buttons, play
 * 0.02-second frames and then check the money, the button labels and sprites, the saved prefs and
 * the player's path. NewGame empties the prefs file and seeds chosen keys before building. Restart
 * alone rebuilds over whatever is saved, which is how the tests show upgrades and resets lasting
 * from one run to the next. The engine, Input and AdsManager.sessionNum are static, so Restart
 * clears the engine and the finger before each new scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test builds the example's scene on fresh PlayerPrefs and plays frames; one class, as the engine is static.
public class GameTests
{
    /// <summary>
    /// Prefs are seeded through SetFloat, which writes the file, so Build's behaviours read them on
    /// their first frame.
    /// </summary>
    static Scene NewGame(params (string key, float value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        foreach (var pref in prefs)
        {
            PlayerPrefs.SetFloat(pref.key, pref.value);
        }
        return Restart();
    }

    static Scene Restart()
    {
        // Clearing first keeps the previous test's objects out of Live, and the finger is lifted
        // because Input outlives the scene.
        Engine.Clear();
        Input.fingerDown = false;
        Scene scene = Scene.Build();
        Engine.Frame(0.02f);
        return scene;
    }

    static void Wait(float seconds)
    {
        // No rounding here, so any fraction adds a frame: 1.5 s plays 75 frames and 0.01 s plays
        // one.
        for (int i = 0; i < seconds * 50; i++)
        {
            Engine.Frame(0.02f);
        }
    }

    static void Touch(float x)
    {
        Input.fingerDown = true;
        Input.mousePosition = new Vector3(x, 0f, 0f);
    }

    /// <summary>
    /// Reads the label Build put under a menu button, so it only works for catch, fall and offline.
    /// </summary>
    static string Shown(Scene scene, string button) => scene.buttons[button].button.transform.GetChild(0).GetComponent<Text>().text;

    /// <summary>
    /// The names come in the order catch, fall, offline.
    /// </summary>
    static string[] Sprites(Scene scene) => scene.menu.buts.Select(b => b.sprite.name).ToArray();

    [Fact]
    public void NewGameShowsTheDefaults()
    {
        Scene scene = NewGame();
        Assert.Equal("$0", scene.moneyManager.moneyText.text);
        Assert.Equal("50m\n$50", Shown(scene, "fall"));
        Assert.Equal("5 fruits\n$50", Shown(scene, "catch"));
        Assert.Equal("+$3/min\n$50", Shown(scene, "offline"));
        Assert.Equal("0/5", scene.playerContact.fruitCatchedText.text);
    }

    [Theory]
    [InlineData("catch", "6 fruits\n$433")]
    [InlineData("fall", "60m\n$525")]
    [InlineData("offline", "+$5/min\n$584")]
    public void UpgradeTakesItsPriceAndKeepsTheNewLevelAndPrice(string button, string shown)
    {
        // Every upgrade starts at a price of 50, so 1000 becomes 950 whichever one is bought.
        Scene scene = NewGame(("money", 1000f));
        Assert.True(scene.Press(button));
        Assert.Equal(950f, moneyManager.money);
        Assert.Equal(950f, PlayerPrefs.GetFloat("money"));
        Assert.Equal(shown, Shown(scene, button));
        // The rebuild keeps the prefs file, so the new level and price must come back from it.
        scene = Restart();
        Assert.Equal(shown, Shown(scene, button));
    }

    [Fact]
    public void ButtonSpritesFollowTheMoneyAndAShortBalanceBuysNothing()
    {
        // 50 buys catch or fall at 50 each but not offline at 51, so only offline is off and
        // pressing it changes nothing.
        Scene scene = NewGame(("money", 50f), ("offlineEarningsUpdPrice", 51f));
        Assert.Equal(new[] { "on", "on", "off" }, Sprites(scene));
        scene.Press("offline");
        Assert.Equal(50f, moneyManager.money);
        Assert.Equal("+$3/min\n$51", Shown(scene, "offline"));
    }

    [Fact]
    public void CappedUpgradesShowMaxAndCannotBeBought()
    {
        // A catch level of 50 and a fall of 340 are treated as capped. Both show MAX and stay off
        // with 1000 in hand, so neither press spends any money.
        Scene scene = NewGame(("money", 1000f), ("maxFruitCatch", 50f), ("maxFall", 340f));
        Assert.Equal(new[] { "off", "off", "on" }, Sprites(scene));
        Assert.Equal("50 fruits\nMAX", Shown(scene, "catch"));
        Assert.Equal("340m\nMAX", Shown(scene, "fall"));
        scene.Press("catch");
        scene.Press("fall");
        Assert.Equal(1000f, moneyManager.money);
    }

    [Fact]
    public void ResetClearsTheSavedProgress()
    {
        Scene scene = NewGame(("money", 1000f));
        scene.Press("fall");
        scene.Press("reset");
        scene = Restart();
        Assert.Equal(0f, moneyManager.money);
        Assert.Equal("50m\n$50", Shown(scene, "fall"));
    }

    [Fact]
    public void MoneyDisplayRunsToTheNewBalanceInThreeSecondsInWholeDollars()
    {
        // Whole dollars are shown by dropping cents: 100.75 shows $100. After the catch upgrade
        // costs 50, the balance is 50.75, and halfway through the 3-second run the display passes
        // 75.75 and shows $75.
        Scene scene = NewGame(("money", 100.75f));
        Assert.Equal("$100", scene.moneyManager.moneyText.text);
        scene.Press("catch");
        Wait(1.5f);
        Assert.Equal("$75", scene.moneyManager.moneyText.text);
        Wait(1.6f);
        Assert.Equal("$50", scene.moneyManager.moneyText.text);
        // A saved display value of 40 still runs up to the balance, $100, within the 3 seconds.
        scene = NewGame(("money", 100f), ("lerpMoney", 40f));
        Wait(3.1f);
        Assert.Equal("$100", scene.moneyManager.moneyText.text);
    }

    [Fact]
    public void RoundCatchesTheSideFruitUpToCapacityThenComesBackAndTalliesIt()
    {
        Scene scene = NewGame();
        PlayerContact contact = scene.playerContact;
        // A branch hung where the player stands overlaps it before play, yet catches nothing. It
        // is destroyed so that it takes no part in the round.
        GameObject hanging = UnityEngine.Object.Instantiate(scene.objSpawn.branches[0], new Vector3(0f, 0f, 0f), Quaternion.identity);
        Wait(0.1f);
        Assert.Equal(0, contact.catchCount);
        UnityEngine.Object.Destroy(hanging);
        Assert.True(scene.Press("play"));
        // Steering to x 2 puts the player within 1.5 of each side fruit but 2 away from every
        // fruit at x 0, so only side fruit are caught.
        Touch(2f);
        // Stops at capacity or after 500 frames (10 s); each new catch must show its own price on
        // the newest popup.
        for (int i = 0; i < 500 && !contact.catchedMaximum; i++)
        {
            int caught = contact.catchCount;
            Engine.Frame(0.02f);
            if (contact.catchCount > caught)
            {
                Assert.Equal("+$" + contact.catchedPrices.Last(), UnityEngine.Object.FindObjectsOfType<TextMesh>().Last().text);
            }
        }
        Assert.Equal(5, contact.catchCount);
        Assert.False(scene.playerCtrl.canTouch);
        Assert.Equal("fallCenter", scene.playerCtrl.GetComponent<Animator>().lastTrigger);
        // Every branch still has its fruit at x 0, which shows that only side fruit were taken.
        Assert.All(scene.objSpawn.branchList, b => Assert.Contains(Enumerable.Range(0, b.transform.childCount), c => b.transform.GetChild(c).position.x == 0f));
        var ys = scene.objSpawn.branchList.Select(b => b.transform.position.y).ToList();
        // The first branch hangs at y -15, the last one just past the 50 m depth, and the gaps are
        // 2.5 to 5.5 with a little slack for float error.
        Assert.Equal(-15f, ys[0]);
        Assert.True(ys[^1] < -50f && ys[^2] >= -50f);
        Assert.All(ys.Zip(ys.Skip(1)), p => Assert.InRange(p.First - p.Second, 2.4999f, 5.5001f));

        // 9 s is enough for the player to come back up to y 0 and for the tally to finish, leaving
        // all five rows and the collect buttons shown.
        Wait(9f);
        Assert.Equal((0f, 0f), (scene.playerCtrl.transform.position.x, scene.playerCtrl.transform.position.y));
        Assert.Equal(scene.playerCtrl.speed, scene.playerCtrl.moveSpeed);
        Assert.Equal(5, contact.catchCount);
        Assert.Equal(contact.catchedPrices.Sum(), contact.moneyInOneGame);
        Assert.Equal("+$" + contact.moneyInOneGame, scene.playerCtrl.catchedMoneyText.text);
        Assert.Equal(5, contact.parent.transform.childCount);
        Assert.All(contact.collectButs, b => Assert.True(b.activeSelf));
    }

    [Fact]
    public void CollectsPayTheTallyAndBringTheMenuBackAndTheNextRoundStartsFromZero()
    {
        Scene scene = NewGame();
        PlayerContact contact = scene.playerContact;
        // With the count at 3, the first plain collect asks for no ad and the x2 adds none, so the
        // second plain collect is the one that asks.
        AdsManager.sessionNum = 3;
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        // Output is captured so that the printed ad request can be checked.
        Console.SetOut(printed);
        scene.Press("play");
        Wait(15f);
        float first = contact.moneyInOneGame;
        Assert.True(scene.Press("collect"));
        Assert.Equal(first, moneyManager.money);
        Assert.Equal(first, PlayerPrefs.GetFloat("money"));
        Assert.All(scene.playerCtrl.MenuButs, b => Assert.True(b.activeSelf));
        Assert.All(contact.collectButs, b => Assert.False(b.activeSelf));
        Assert.Equal("idle", scene.playerCtrl.GetComponent<Animator>().lastTrigger);

        Assert.True(scene.Press("play"));
        Assert.Equal((0, 0f), (contact.catchCount, contact.moneyInOneGame));
        // Destroys land at the end of a frame, so one frame clears the old rows and the held
        // fruit, leaving only handSpot on the player.
        Wait(0.02f);
        Assert.Equal(1, scene.playerCtrl.transform.childCount);
        Assert.Equal(0, contact.parent.transform.childCount);
        Wait(15f);
        Assert.Equal(5, contact.parent.transform.childCount);
        Assert.Equal(contact.catchedPrices.Sum(), contact.moneyInOneGame);
        Assert.Equal(scene.objSpawn.spawnCount, scene.objSpawn.branchList.Count);
        Assert.True(scene.Press("x2"));
        // x2 pays twice this round's sum on top of the first round's pay.
        Assert.Equal(first + 2 * contact.catchedPrices.Sum(), moneyManager.money);
        Assert.DoesNotContain("ads:", printed.ToString());

        scene.Press("play");
        Wait(15f);
        scene.Press("collect");
        Assert.Contains("ads: an ad of type 3 was asked for", printed.ToString());
        Console.SetOut(console);
    }

    [Fact]
    public void RoundWithNoFruitFallsToTheDepthAndEndsBackAtTheMenu()
    {
        Scene scene = NewGame();
        scene.Press("play");
        // The depth of 50 is reached after 250 frames at 0.2 per frame, so by frame 300 steering
        // is off: the move to x -10 is ignored and x stays 10.
        Touch(10f);
        float lowest = 0f;
        for (int i = 0; i < 550; i++)
        {
            Engine.Frame(0.02f);
            lowest = Math.Min(lowest, scene.playerCtrl.transform.position.y);
            if (i == 300)
            {
                Touch(-10f);
            }
        }
        // MoveTowards returns the target itself on the last step, so the lowest y is exactly -50.
        Assert.Equal(-50f, lowest);
        Assert.Equal(10f, scene.playerCtrl.transform.position.x);
        Assert.Equal(0f, scene.playerCtrl.transform.position.y);
        Assert.Equal(0, scene.playerContact.catchCount);
        Assert.All(scene.playerCtrl.MenuButs, b => Assert.True(b.activeSelf));
        Assert.All(scene.playerContact.collectButs, b => Assert.False(b.activeSelf));
    }

    [Fact]
    public void StartPaysTheOfflineIncomeForEachWholeMinuteSinceTheQuit()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("offlineEarnings", 5f);
        // 10.5 minutes offline at 5 per minute pays for 10 whole minutes, giving 50.
        PlayerPrefs.SetString("quitTime", DateTime.UtcNow.AddMinutes(-10.5).Ticks.ToString());
        Scene scene = Restart();
        Assert.Equal(50f, moneyManager.money);
        Assert.Equal(50f, PlayerPrefs.GetFloat("money"));
        Wait(3.1f);
        Assert.Equal("$50", scene.moneyManager.moneyText.text);
        // Quitting and restarting at once adds nothing, since less than a whole minute has passed.
        Application.Quit();
        Restart();
        Assert.Equal(50f, moneyManager.money);
    }
}
