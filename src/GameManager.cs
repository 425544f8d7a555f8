/*
 * Keeps one game-wide state object alive across level loads, reachable through Instance.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public Vector3 oldPos;
    public bool b_isRateCall;
    public int spriteId;
    public int Selection;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
