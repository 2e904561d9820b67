/*
 * Pays out a finished round: Collect adds moneyInOneGame to the balance, and Collectx2 doubles it
 * first. Both then save the balance, restart the counter animation, restore the menu buttons, and
 * hide the collect buttons and this object.
 */
using UnityEngine;

public class moneyCollect : MonoBehaviour
{
    public PlayerAnims playerAnims;
    public PlayerContact playerContact;
    public PlayerCtrl playerCtrl;
    private void Start()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize();

    }
    public void Collect()
    {
        moneyManager.money += playerContact.moneyInOneGame;
        PlayerPrefs.SetFloat("money",moneyManager.money);
        // Recomputing s and v makes the shown counter climb to the new balance over moneyManager.t
        // seconds.
        moneyManager.s = moneyManager.lerpMoney - moneyManager.money;
        moneyManager.v = Mathf.Abs(moneyManager.s) / moneyManager.t;

        for (int i = 0; i < playerCtrl.MenuButs.Length; i++)
        {
            playerCtrl.MenuButs[i].SetActive(true);
        }
        playerAnims.animator.SetTrigger("idle");
        playerContact.collectButs[0].SetActive(false);
        playerContact.collectButs[1].SetActive(false);
        playerContact.collectButs[2].SetActive(false);
        // Counts collected rounds, and every fifth one (5, 10, 15...) shows an ad and logs an
        // event; Collectx2 leaves this counter unchanged.
        AdsManager.sessionNum++;
        if (AdsManager.sessionNum % 5 == 0)
        {
            AppodealAds.Unity.Api.Appodeal.show(3);
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Interstitial");
        }

        gameObject.SetActive(false);
    }
    public void Collectx2()
    {
        // moneyInOneGame is overwritten with the doubled amount, so any later read of it sees the
        // doubled value.
        playerContact.moneyInOneGame = playerContact.moneyInOneGame * 2;
        moneyManager.money += playerContact.moneyInOneGame;
        PlayerPrefs.SetFloat("money", moneyManager.money);
        moneyManager.s = moneyManager.lerpMoney - moneyManager.money;
        moneyManager.v = Mathf.Abs(moneyManager.s) / moneyManager.t;

        for (int i = 0; i < playerCtrl.MenuButs.Length; i++)
        {
            playerCtrl.MenuButs[i].SetActive(true);
        }
        playerAnims.animator.SetTrigger("idle");
        playerContact.collectButs[0].SetActive(false);
        playerContact.collectButs[1].SetActive(false);
        playerContact.collectButs[2].SetActive(false);

        gameObject.SetActive(false);
    }
}
