/*
 * Slides its own object to the world origin over one second.
 */
using DG.Tweening;
using UnityEngine;

public class RateUSDailouge : MonoBehaviour
{
    public void ShowCallOut()
    {
        transform.DOMove(new Vector2(0, 0), 1);
    }
}
