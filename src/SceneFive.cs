/*
 * Runs a timed balloon round. After a five-second delay a balloon spawns every second, and each
 * spawn counts the timer down from 60. The round ends when 25 points are reached or the timer hits
 * zero: Update then slides in the D_final panel and moves the pause menu, and CancelInvoke stops
 * spawning. PlayIntro shows and then shrinks the D_intro panel before bringing in the pause menu.
 * The remaining methods load scenes or open web pages.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SceneFive : MonoBehaviour
{
    public GameObject[] Balloons;
    /// <summary>
    /// Paired by index with balloonName, so one colorIndex picks a matching upper sprite and body
    /// sprite.
    /// </summary>
    string[] balloonNameUpper = { "red_u", "purple_u", "pink_u", "green_u" };
    string[] balloonName = { "red_b", "purple_b", "pink_b", "green_b" };
    public int ScoreCounter = 0;
    /// <summary>
    /// Also the number of spawns left: 60 spawns at one per second give a 60-second round.
    /// </summary>
    int TimeCounter = 60;

    // Use this for initialization
    void Start()
    {
        // First call after 5 seconds, then one call every second.
        InvokeRepeating("Spawning", 5, 1);
        StartCoroutine(PlayIntro());
    }


    IEnumerator PlayIntro()
    {
        iTween.MoveTo(GameObject.Find("D_intro"), iTween.Hash("x", 0, "y", 0, "easetype", iTween.EaseType.easeOutBounce));
        yield return new WaitForSeconds(3);
        GameObject.Find("D_intro").transform.DOScale(new Vector2(0, 0), 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1);
        GameObject.Find("Paused_Menu").transform.DOMoveX(-4.2f, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel(1);
        }
        GameObject.Find("score").transform.GetComponent<tk2dTextMesh>().text = ScoreCounter + "/25";
        if (TimeCounter == 0)
        {
            // On timeout, the final panel's child 4 is shrunk away only when the 25-point target
            // was missed.
            if (ScoreCounter < 25)
            {
                GameObject.Find("D_final").transform.DOMove(new Vector2(0, 0), 1);
                GameObject.Find("D_final").transform.GetChild(4).transform.DOScale(new Vector2(0, 0), 0.1f);

                GameObject.Find("Paused_Menu").transform.DOMoveX(-6, 0.5f);
            }
            CancelInvoke();
        }
        if (ScoreCounter >= 25)
        {
            CancelInvoke();
            GameObject.Find("D_final").transform.DOMove(new Vector2(0, 0), 1);
            GameObject.Find("Paused_Menu").transform.DOMoveX(-6, 0.5f);
        }
    }
    void Spawning()
    {
        // Integer Random.Range excludes its upper bound, so this picks prefab 0 or 1 and colour 0
        // to 3.
        int balloonIndex = Random.Range(0, 2);
        int colorIndex = Random.Range(0, 4);
        GameManager.Instance.spriteId = Random.Range(0, 16);
        // Ids 4 and 9 step down to 3 and 8, and 15 becomes 14, so the result is never 4, 9 or 15.
        if (GameManager.Instance.spriteId == 4 || GameManager.Instance.spriteId == 9 || GameManager.Instance.spriteId == 15 || GameManager.Instance.spriteId == 16)
        {
            if (GameManager.Instance.spriteId == 15)
            {
                GameManager.Instance.spriteId = 14;
            }
            else if (GameManager.Instance.spriteId == 16)
            {
                GameManager.Instance.spriteId = 17;
            }
            else
            {
                GameManager.Instance.spriteId--;
            }
        }
        // x is a whole number from -4 to 3.
        GameObject go = Instantiate(Balloons[balloonIndex], new Vector2(Random.Range(-4, 4), -5), Quaternion.identity);
        if (balloonIndex == 0)
        {
            // Only prefab 0 gets the random sprite, on its third child.
            go.transform.GetChild(2).GetComponent<tk2dSprite>().spriteId = GameManager.Instance.spriteId;
        }
        go.transform.GetChild(1).GetComponent<tk2dSprite>().SetSprite(balloonName[colorIndex]);
        go.transform.GetChild(0).GetComponent<tk2dSprite>().SetSprite(balloonNameUpper[colorIndex]);
        go.transform.parent = GameObject.Find("parent").transform;
        TimeCounter--;
        GameObject.Find("time").transform.GetComponent<tk2dTextMesh>().text = TimeCounter + "";
    }

    void pop()
    {
        print("PPOP");
    }

    void home()
    {
        Application.LoadLevel(0);
    }

    void next()
    {
        Application.LoadLevel(1);
    }

    void restart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    void rate()
    {
        print("rateus ");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.dorrivex.santa.claus.christmas.gift");
    }

    void more()
    {
        print("moregames");
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Tab+2+Fun");
    }
}
