/*
 * Keeps one persistent rater manager across scenes, initialises the rater plugin once, and decides
 * whether the rating window may be shown.
 */
using UnityEngine;
using MIVEFEN.ProjectPluginParameters;

using MIVEFEN.Rater.Standard;

public class RaterManager : MonoBehaviour
{
    public static RaterManager instance;

    public GameObject raterWindow;

    private RaterWindow _RaterWindowScript;
    public RaterWindow RaterController
    {
        get { return _RaterWindowScript; }
    }

    void Awake()
    {
        // Only the first instance initialises StandardRater and survives scene loads. Later copies
        // destroy their own GameObject.
        if (instance == null)
        {
            instance = this;
            StandardRater.Instance.Init();

            DontDestroyOnLoad(gameObject);
            _RaterWindowScript = raterWindow.GetComponent<RaterWindow>();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public bool TryShowing()
    {
        string trigger = ParameterManager.Instance.Get("apprater_trigger");
        // There are three gates, all required: the plugin accepts the remote trigger parameter,
        // Global.canShowRater is set, and some network is reachable. CanShow checks the same
        // conditions without showing anything.
        if (StandardRater.Instance.CanShow(trigger) && Global.canShowRater && Application.internetReachability != NetworkReachability.NotReachable)
        {
            StandardRater.Instance.Show(trigger);
            return true;
        }
        return false;
    }

    public bool CanShow()
    {
        string trigger = ParameterManager.Instance.Get("apprater_trigger");
        return StandardRater.Instance.CanShow(trigger) && Global.canShowRater && Application.internetReachability != NetworkReachability.NotReachable;
    }
}
