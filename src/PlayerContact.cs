/*
 * Catches fruit that touch the player while control is allowed, up to MenuUI.maxFruitCatch. Each
 * caught fruit is parented to the player, and its sprite, label and price are recorded in three
 * parallel lists. Reaching the limit takes control away and sets catchedMaximum, which Update uses
 * to steer the player to x 0. showCatchedFruits later walks the lists to build the result panels
 * and sum moneyInOneGame, then shows the collect buttons that moneyCollect handles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
public class PlayerContact : MonoBehaviour
{
    public Animation catchedMoneyAnim;
    public GameObject[] collectButs;
    public PlayerAnims playerAnims;
    /// <summary>
    /// catchedImages, catchedText and catchedPrices are filled together, so one index describes the
    /// same fruit in all three.
    /// </summary>
    public List<Sprite> catchedImages;
    public List<string> catchedText;
    public List<float> catchedPrices;
    public GameObject cathedMoneyPanel;
    public GameObject parent;
    public PlayerCtrl playerCtrl;
    public GameObject fruitCatchedPan;
    public Text fruitCatchedText;
    public GameObject fruitPricetext;
    public int catchCount;
    public bool catchedMaximum;
    public Transform handSpot;
    public List<GameObject> catchedFruitsList;
    public float moneyInOneGame;
    // Start is called before the first frame update
    void Start()
    {
        catchedFruitsList = new List<GameObject>();
        catchCount = 0;
        handSpot = GameObject.Find("handSpot").transform;
    }

    // Update is called once per frame
    void Update()
    {
        fruitCatchedText.text = catchCount.ToString()+"/"+MenuUI.maxFruitCatch.ToString();
        if (catchedMaximum)
        {
            // t is the time left to reach y 0 at the current speed. moveXSpeed brings x to the
            // center as y reaches 0. moveYSpeed works out to moveSpeed itself. At y 0, t is 0 and
            // nothing is left to move.
            float distanceY = Mathf.Abs(transform.position.y);
            float distanceX = Mathf.Abs(transform.position.x);
            float t = distanceY/playerCtrl.moveSpeed;
            if (t > 0)
            {
                float moveYSpeed = distanceY / t;
                float moveXSpeed = distanceX / t;
                playerCtrl.moveSpeed = Mathf.MoveTowards(playerCtrl.moveSpeed, playerCtrl.speed, moveYSpeed * Time.deltaTime);
                transform.position = Vector2.MoveTowards(transform.position, new Vector2(0f,transform.position.y), moveXSpeed * Time.deltaTime);
            }
            if (transform.position.y==0)
            {
                catchedMaximum = false;
            }
        }
    }
    public IEnumerator showCatchedFruits()
    {
        yield return new WaitForSeconds(0.1f);
        int count = 0;
        // Spreads the panels over about 2.5 seconds, so with 5 fruits each one waits 0.5 s. With
        // no fruit the loop never runs and the collect buttons stay hidden.
        float t = 2.5f / catchedImages.Count;
        while (count < catchedImages.Count)
        {
            GameObject obj = Instantiate(cathedMoneyPanel, parent.transform);
            obj.transform.GetChild(0).GetComponent<Image>().sprite = catchedImages[count];
            obj.transform.GetChild(1).GetComponent<Text>().text =catchedText[count];
            // This is a running total shown as each panel appears, and after the last panel it
            // holds the round's total.
            moneyInOneGame += catchedPrices[count];
            playerCtrl.catchedMoneyText.text = "+$" + moneyInOneGame.ToString();
            catchedMoneyAnim.Play("catchedMoneyAnim");
            count++;
            if (count==catchedImages.Count)
            {
                collectButs[0].SetActive(true);
                collectButs[1].SetActive(true);
                collectButs[2].SetActive(true);
            }
            yield return new WaitForSeconds(t);
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag=="fruit"&&playerCtrl.canCtrl&& catchCount<MenuUI.maxFruitCatch)
        {
            catchCount++;
            // Removing the collider stops the same fruit from entering the trigger again while it
            // rides along.
            Destroy(other.GetComponent<Collider2D>());
            GameObject txt=Instantiate(fruitPricetext, other.transform.position+new Vector3(0,3.2f,0),Quaternion.identity);
            txt.GetComponent<TextMesh>().text = "+$"+other.gameObject.GetComponent<friutPrice>().price.ToString() ;
            Destroy(txt, 2.5f);
            // Parenting makes the fruit move with the player, and setting sortingOrder from
            // catchCount draws later catches over earlier ones.
            other.transform.parent = transform;
            other.transform.position = handSpot.position+new Vector3(0f,0.85f,0f);
            catchedFruitsList.Add(other.gameObject);
            catchedImages.Add(other.gameObject.GetComponent<SpriteRenderer>().sprite);
            catchedText.Add("+$"+other.gameObject.GetComponent<friutPrice>().price.ToString());
            catchedPrices.Add(other.gameObject.GetComponent<friutPrice>().price);
            if (catchCount!=0)
            {
                other.gameObject.GetComponent<SpriteRenderer>().sortingOrder = catchCount;
            }
            // catchCount is an int compared to the float limit; with the default of 5, the fifth
            // fruit ends control and starts the centering move.
            if (catchCount==MenuUI.maxFruitCatch)
            {
                playerCtrl.canCtrl = false;
                playerCtrl.canTouch = false;
                catchedMaximum = true;
                playerAnims.animator.SetTrigger("fallCenter");
                
            }
        }
    }
}
