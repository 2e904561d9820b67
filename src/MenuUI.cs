/*
 * Keeps the three upgrade stats and their prices: the fruit catch limit, the fall distance and the
 * offline income per minute. Awake loads them from PlayerPrefs or falls back to fixed defaults,
 * and the static stats are then read by other classes. Each purchase method checks the balance,
 * spends it, saves the stat and the price, and restarts the money counter's catch-up. Update
 * recolours the buttons every frame by affordability and overrides them once a stat hits its cap.
 */
using UnityEngine;

using UnityEngine.UI;
public class MenuUI : MonoBehaviour
{
    /// <summary>
    /// Indexed by upgrade: 0 is the fruit catch limit, 1 the fall distance and 2 the offline
    /// income, and both sprite arrays follow the same order.
    /// </summary>
    public Image[] buts;
    public Sprite[] butsOffSprites;
    public Sprite[] butsOnSprites;
    public static float maxFallDistance;
    public static float maxFruitCatch;
    public static float offlineEarnings;
    public Text maxFallText;
    public Text maxCatchText;
    public Text offlineEarningsText;
    float maxDistUpdPrice;
    float maxCatchCountUpdPrice;
    float offlineEarningsUpdPrice;
    /// <summary>
    /// Each value comes from its saved key when that key exists, so a saved 0 is kept rather than
    /// replaced by the default.
    /// </summary>
    private void Awake()
    {
        if (PlayerPrefs.HasKey("maxFall"))
        {
            maxFallDistance = PlayerPrefs.GetFloat("maxFall");
        }
        else
        {
            maxFallDistance = 50f;

        }
        if (PlayerPrefs.HasKey("maxFruitCatch"))
        {
            maxFruitCatch = PlayerPrefs.GetFloat("maxFruitCatch");
        }
        else
        {
            maxFruitCatch = 5f;

        }

        if (PlayerPrefs.HasKey("maxDistUpdPrice"))
        {
            maxDistUpdPrice = PlayerPrefs.GetFloat("maxDistUpdPrice");
        }
        else
        {
            maxDistUpdPrice = 50f;

        }
        if (PlayerPrefs.HasKey("maxCatchCountUpdPrice"))
        {
            maxCatchCountUpdPrice = PlayerPrefs.GetFloat("maxCatchCountUpdPrice");
        }
        else
        {
            maxCatchCountUpdPrice = 50f;

        }
        if (PlayerPrefs.HasKey("offlineEarnings"))
        {
            offlineEarnings = PlayerPrefs.GetFloat("offlineEarnings");
        }
        else
        {
            offlineEarnings = 3f;

        }
        if (PlayerPrefs.HasKey("offlineEarningsUpdPrice"))
        {
            offlineEarningsUpdPrice = PlayerPrefs.GetFloat("offlineEarningsUpdPrice");
        }
        else
        {
            offlineEarningsUpdPrice = 50f;

        }
    }
    // Start is called before the first frame update
    void Start()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize();
        // Awake has filled every value before Start runs, and each label shows the current stat
        // above the next price.
        maxFallText.text = maxFallDistance.ToString()+"m"+"\n"+"$" + maxDistUpdPrice.ToString();
        maxCatchText.text = maxFruitCatch.ToString()+" fruits"+ "\n"+"$" + maxCatchCountUpdPrice.ToString();
        offlineEarningsText.text = "+$" + offlineEarnings.ToString()+"/min" + "\n" + "$" + offlineEarningsUpdPrice.ToString();
        
    }

    // Update is called once per frame
    void Update()
    {
        if (moneyManager.money >= maxCatchCountUpdPrice)
        {
            buts[0].sprite = butsOnSprites[0];
        }
        else 
        {

            buts[0].sprite = butsOffSprites[0];
        }
        if (moneyManager.money >= maxDistUpdPrice)
        {
            buts[1].sprite = butsOnSprites[1];
        }
        else 
        {
            buts[1].sprite = butsOffSprites[1];
        }
        if (moneyManager.money >= offlineEarningsUpdPrice)
        {
            buts[2].sprite = butsOnSprites[2];
        }
        else
        {
            buts[2].sprite = butsOffSprites[2];
        }
        // These cap checks run after the affordability checks, so at the cap the button stays off
        // whatever the balance; 50 fruits and 340 m match the limits in the purchase methods.
        if (maxFruitCatch >= 50)
        {
            buts[0].sprite = butsOffSprites[0];
            maxCatchText.text = "50 fruits"+"\n"+"MAX";
        }
        if (maxFallDistance >= 340)
        {
            buts[1].sprite = butsOffSprites[1];
            maxFallText.text = "340m" + "\n" + "MAX";
        }
    }

    public void offlineEarningUpgrade()
    {
        if (moneyManager.money>=offlineEarningsUpdPrice)
        {
            moneyManager.money -= offlineEarningsUpdPrice;

            PlayerPrefs.SetFloat("money", moneyManager.money);
            // s is the gap between the shown and the real balance, and v spreads that gap over
            // moneyManager.t seconds, so the shown counter runs down to the new balance.
            moneyManager.s = moneyManager.lerpMoney - moneyManager.money;
            moneyManager.v = Mathf.Abs(moneyManager.s) / moneyManager.t;

            offlineEarnings+=2;
            PlayerPrefs.SetFloat("offlineEarnings", offlineEarnings);
            // This class sets no upper limit here; each buy adds 2 per minute and raises the price
            // by 534, so from the defaults the prices run 50, 584, 1118.
            offlineEarningsUpdPrice+=534;
            PlayerPrefs.SetFloat("offlineEarningsUpdPrice", offlineEarningsUpdPrice);
            offlineEarningsText.text = "+$" + offlineEarnings.ToString() + "/min" + "\n" + "$" + offlineEarningsUpdPrice.ToString();

            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "offlineEarnings"+ offlineEarnings.ToString());
        }
    }
    public void maxFallDistUpgrade()
    {
        // The distance grows by 10 from 50, so 29 purchases reach 340 and block further buys; the
        // price runs 50, 525, 1000 and so on.
        if (moneyManager.money>=maxDistUpdPrice&&maxFallDistance<340)
        {
            moneyManager.money -= maxDistUpdPrice;

            PlayerPrefs.SetFloat("money", moneyManager.money);
            moneyManager.s = moneyManager.lerpMoney - moneyManager.money;
            moneyManager.v = Mathf.Abs(moneyManager.s) / moneyManager.t;

            maxFallDistance += 10;
            PlayerPrefs.SetFloat("maxFall",maxFallDistance);
            maxDistUpdPrice+=475;
            PlayerPrefs.SetFloat("maxDistUpdPrice", maxDistUpdPrice);
            maxFallText.text = maxFallDistance.ToString()+"m" + "\n" +"$"+maxDistUpdPrice.ToString();

            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "maxFallDistance" + maxFallDistance.ToString());
        }
    }
    public void ResetGame()
    {
        // Clears every saved key, then writes back only the two stat defaults; the prices in
        // memory stay as they are until the next Awake finds no keys and loads the defaults.
        PlayerPrefs.DeleteAll();
        maxFruitCatch = 5f;
        maxFallDistance = 50f;
        PlayerPrefs.SetFloat("maxFall", maxFallDistance);
        PlayerPrefs.SetFloat("maxFruitCatch", maxFruitCatch);

    }
    public void maxCatchUpgrade()
    {
        // The limit starts at 5 and rises by 1 per buy, so 45 purchases reach the cap of 50, and
        // each buy costs 383 more than the last.
        if (moneyManager.money >= maxCatchCountUpdPrice&&maxFruitCatch<50)
        {

            moneyManager.money -= maxCatchCountUpdPrice;

            PlayerPrefs.SetFloat("money", moneyManager.money);
            moneyManager.s = moneyManager.lerpMoney - moneyManager.money;
            moneyManager.v = Mathf.Abs(moneyManager.s) / moneyManager.t;

            maxFruitCatch++;
            PlayerPrefs.SetFloat("maxFruitCatch", maxFruitCatch);
            maxCatchCountUpdPrice+=383;
            PlayerPrefs.SetFloat("maxCatchCountUpdPrice", maxCatchCountUpdPrice);
            maxCatchText.text = maxFruitCatch.ToString()+" fruits" + "\n" + "$" + maxCatchCountUpdPrice.ToString();
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "maxFruitCatch"+ maxFruitCatch.ToString());
        }
    }
}
