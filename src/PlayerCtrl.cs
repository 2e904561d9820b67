using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a round: drops the player toward the fall depth, lets the finger steer it while it falls,
/// brings it back up to y 0 and starts the tally.
/// </summary>
public class PlayerCtrl : MonoBehaviour
{
    public float moveSpeed;
    public float speed;
    public bool canCtrl;
    public bool canTouch;
    public Text catchedMoneyText;
    public GameObject[] MenuButs;
    public objSpawn objSpawn;
    public PlayerContact playerContact;
    bool inRound;

    /// <summary>
    /// The play button. The last round's catch, tally rows and held fruit are cleared first.
    /// </summary>
    public void Play()
    {
        for (int i = 0; i < MenuButs.Length; i++)
        {
            MenuButs[i].SetActive(false);
        }
        for (int i = 0; i < playerContact.catchedFruitsList.Count; i++)
        {
            Destroy(playerContact.catchedFruitsList[i]);
        }
        for (int i = 0; i < playerContact.parent.transform.childCount; i++)
        {
            Destroy(playerContact.parent.transform.GetChild(i).gameObject);
        }
        playerContact.catchedFruitsList.Clear();
        playerContact.catchedImages.Clear();
        playerContact.catchedText.Clear();
        playerContact.catchedPrices.Clear();
        playerContact.catchCount = 0;
        playerContact.moneyInOneGame = 0;
        moveSpeed = speed;
        canCtrl = true;
        canTouch = true;
        inRound = true;
        StartCoroutine(objSpawn.spawnBranches());
    }

    void Update()
    {
        if (!inRound)
        {
            return;
        }
        // Down while the player has control, then back up so that y lands exactly on 0.
        float targetY = canCtrl ? -MenuUI.maxFallDistance : 0f;
        transform.position = Vector2.MoveTowards(transform.position, new Vector2(transform.position.x, targetY), moveSpeed * Time.deltaTime);
        if (transform.position.y == -MenuUI.maxFallDistance)
        {
            canCtrl = false;
            canTouch = false;
        }
        if (canTouch && Input.GetMouseButton(0))
        {
            transform.position = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, transform.position.y);
        }
        if (transform.position.y == 0)
        {
            inRound = false;
            // The tally shows the collect buttons only with its last fruit, so an empty round
            // brings the menu straight back.
            if (playerContact.catchCount > 0)
            {
                StartCoroutine(playerContact.showCatchedFruits());
            }
            else
            {
                for (int i = 0; i < MenuButs.Length; i++)
                {
                    MenuButs[i].SetActive(true);
                }
            }
        }
    }
}
