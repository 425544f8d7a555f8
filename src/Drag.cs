/*
 * Lets the player drag this object with the mouse and drop it onto the bBottom renderer's area.
 * Mouse down records the start position in GameManager.Instance.oldPos. Each drag frame moves the
 * object and tests the cursor against bBottom's bounds: a hit removes this component and tweens
 * the object into place, while releasing elsewhere snaps it back. The ind1, ind2 and ind3 sprites
 * form a three-state hint, with alpha 1 shown and alpha 0 hidden.
 */
using System;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Drag : MonoBehaviour
{
    public event Action ActionDownEvent;
    public event Action ActionMoveEvent;
    public event Action ActionUpEvent;

    private Vector3 screenPoint;
    private Vector3 offset;

    private void OnMouseDown()
    {

        // Gap between the object and the cursor in world space; it is added back on every drag
        // frame so the object keeps the point where it was grabbed instead of jumping its centre
        // to the cursor.
        offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
       
        Cursor.visible = false;

        if (ActionDownEvent != null) ActionDownEvent();

        // Saved so OnMouseUp can return the object here when it is dropped outside the target.
        GameManager.Instance.oldPos = gameObject.transform.position;

        GameObject.Find("ind1").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        GameObject.Find("ind3").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        GameObject.Find("ind2").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);

    }

    private void OnMouseDrag()
    {
        Vector3 cursorPoint = new Vector3(Input.mousePosition.x,
                                                       Input.mousePosition.y, screenPoint.z);
        Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;

        transform.position = cursorPosition;
        if (ActionMoveEvent != null) ActionMoveEvent();

        // The four nested checks require the cursor to lie strictly inside bBottom's bounds on
        // both axes; a point exactly on an edge does not count.
        if (cursorPosition.x > GameObject.Find("bBottom").transform.GetComponent<Renderer>().bounds.min.x)
        {
            if (cursorPosition.x < GameObject.Find("bBottom").transform.GetComponent<Renderer>().bounds.max.x)
            {
                if (cursorPosition.y > GameObject.Find("bBottom").transform.GetComponent<Renderer>().bounds.min.y)
                {
                    if (cursorPosition.y < GameObject.Find("bBottom").transform.GetComponent<Renderer>().bounds.max.y)
                    {
                        Cursor.visible = true;
                        // Removing this component ends dragging for the object once the current
                        // frame finishes.
                        Destroy(gameObject.GetComponent<Drag>());
                        GameObject.Find("ind3").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                        GameObject.Find("ind2").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                        // Slides to a fixed world point over half a second.
                        gameObject.transform.DOMove(new Vector2(0.13f,-1.3f), 0.5f).SetEase(Ease.Linear);

                    }
                }
            }
        }
    }

    private void OnMouseUp()
    {
        Cursor.visible = true;
        if (ActionUpEvent != null) ActionUpEvent();

        gameObject.transform.position = GameManager.Instance.oldPos;
        GameObject.Find("ind3").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        GameObject.Find("ind1").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        GameObject.Find("ind2").transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);

    }
}
