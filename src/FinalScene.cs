/*
 * Places copies of the DepthMask object at given points, but only once b_isRateCall is set, which
 * LastScene.Start does.
 */
using UnityEngine;

public class FinalScene : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public void AddMask(float x, float y)
    {
        if (GameManager.Instance.b_isRateCall)
        {
            Debug.Log("Rect Start");
            // Strict bounds: (1.5, -0.5) gets a mask, but (2, 0) does not.
            if (x < 2 && x > -2 && y < 2 && y > -2)
            {
                Instantiate(GameObject.Find("DepthMask"), new Vector3(x, y, 0), Quaternion.identity);
                Debug.Log("In To The Rect Start");
            }
            Debug.Log("Rect End");
        }
    }
}
