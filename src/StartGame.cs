/*
 * Keeps a single StartGame instance and, on Start, shows the panel that is the parent of the first
 * MMUSIAAppOfDayBase found and starts the app-of-the-day check. Show and Hide share one static
 * cached reference, so the search repeats only until it succeeds.
 */
using UnityEngine;
using System.Collections;

public class StartGame : MonoBehaviour {
    private static StartGame instance;
    /// <summary>
    /// Static, so the cached panel outlives this instance and is reused by every later Show or Hide
    /// call.
    /// </summary>
    public static GameObject AppOfDayGameObject = null;

    public static StartGame Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // A second copy destroys itself and its GameObject; returning early keeps instance
        // pointing at the first copy.
        if (instance != null && instance != this)
        {
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }
        instance = this;

    }
    // Use this for initialization
    void Start ()
    {
        ShowAppOfDayGameObject();
        StartCoroutine(checkAppOfDay());
    }

    public void ShowAppOfDayGameObject()
    {
        if (AppOfDayGameObject == null)
        {
            MMUSIAAppOfDayBase appOfDay = (MMUSIAAppOfDayBase) FindObjectOfType(typeof(MMUSIAAppOfDayBase));
            if (appOfDay != null)
            {
                AppOfDayGameObject = appOfDay.gameObject;
            }
            else
            {
                AppOfDayGameObject = null;
            }
        }
        
        if (AppOfDayGameObject != null)
        {
            // The parent is toggled, not the MMUSIAAppOfDayBase object, so the whole panel
            // container shows or hides.
            AppOfDayGameObject.transform.parent.gameObject.SetActive(true);
        }
    }

    public void HideAppOfDayGameObject()
    {
        if (AppOfDayGameObject == null)
        {
            MMUSIAAppOfDayBase appOfDay = (MMUSIAAppOfDayBase)FindObjectOfType(typeof(MMUSIAAppOfDayBase));
            if (appOfDay != null)
            {
                AppOfDayGameObject = appOfDay.gameObject;
            }
            else
            {
                AppOfDayGameObject = null;
            }
        }

        if (AppOfDayGameObject != null)
        {
            AppOfDayGameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Must be started as a coroutine; the two-second wait delays the mmusia request.
    /// </summary>
    IEnumerator checkAppOfDay()
    {
        yield return new WaitForSeconds(2f);
        mmusia.Instance.AppOfDayIfAvailable();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
