/*
 * Holds the real balance in money and a shown balance in lerpMoney, which Update moves toward
 * money at speed v, set so that the gap s closes in t seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class moneyManager : MonoBehaviour
{
    public Text moneyText;
    public static float money;
    public static float lerpMoney;
    bool b;
    public static float s;
    public static float v;
    public static float t;
    // Start is called before the first frame update
    void Start()
    {
        t = 3f;
        // GetFloat returns 0 when no key is saved, so a new game starts at 0.
        money = PlayerPrefs.GetFloat("money");
        if (PlayerPrefs.HasKey("lerpMoney"))
        {
            lerpMoney=PlayerPrefs.GetFloat("lerpMoney");
        }
        else
        {
            lerpMoney = money;
            PlayerPrefs.SetFloat("lerpMoney", lerpMoney);
        }
        // Each whole minute since the game quit pays the offline income per minute.
        if (PlayerPrefs.HasKey("quitTime"))
        {
            // Elapsed minutes are truncated before multiplying, so 7.9 minutes at 3 per minute
            // adds 21.
            money += (int)(System.DateTime.UtcNow - new System.DateTime(long.Parse(PlayerPrefs.GetString("quitTime")))).TotalMinutes * MenuUI.offlineEarnings;
            PlayerPrefs.SetFloat("money", money);
        }
        s = lerpMoney - money;
        v = Mathf.Abs(s) / t;
    }
    private void OnApplicationQuit()
    {
        PlayerPrefs.SetString("quitTime", System.DateTime.UtcNow.Ticks.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if (lerpMoney!=money)
        {
            lerpMoney = Mathf.MoveTowards(lerpMoney, money, v* Time.deltaTime);
            // Once the shown value catches up it is saved, and s and v are zeroed until a purchase
            // or payout sets them again.
            if (lerpMoney==money)
            {
                PlayerPrefs.SetFloat("lerpMoney", lerpMoney);
                s = 0;
                v = 0;
            }
            
        }
        moneyText.text="$"+((int)lerpMoney).ToString();
    }
}
