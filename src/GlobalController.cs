/*
 * Keeps a single GlobalController: the first to wake becomes Instance, and later copies destroy
 * their GameObject; Instance stays null until one wakes.
 */
using UnityEngine;

public class GlobalController : MonoBehaviour
{

    private static GlobalController _instance;
    public static GlobalController Instance
    {
        get { return _instance; }
    }

    public bool IsDebug;
    public bool UseAnimations;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }
}
