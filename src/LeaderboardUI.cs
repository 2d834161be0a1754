/*
 * Controls the sliding leaderboard panel. Depending on GPSManager state it shows the list, a
 * loader, a reconnect prompt or a timeout message, and it switches pages and week tabs. Rows are
 * FieldUI objects reached by index. Avatar textures queued through AddAvatarToUpdate are applied
 * one per frame in LateUpdate. The static instance lets rows such as FieldUI call back into it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LeaderboardUI : MonoBehaviour
{
    [SerializeField]
    private FieldUI[] _Fields;
    [SerializeField]
    private GameObject[] _ActivePageButton;
    [SerializeField]
    private SpriteRenderer[] _Pages;
    [SerializeField]
    private TextMesh[] _TabsNames;

    [SerializeField]
    private GameObject _Container;
    [SerializeField]
    private GameObject _Reconnect;
    [SerializeField]
    private GameObject _Timeout;
    [SerializeField]
    private GameObject _Loader;
    [SerializeField]
    private GameObject _Blocker;

    [SerializeField]
    private PlayerProfile _PlayerProfile;

    [SerializeField]
    private TextMesh[] _WeekTabs;
    [SerializeField]
    private GameObject[] _WeekSelector;
    [SerializeField]
    private GameObject[] _WeekButton;

    [SerializeField]
    private SpriteRenderer _ShowHideArrow;


    /// <summary>
    /// A queued avatar: the target row, the user id used to skip duplicates and to name the
    /// texture, and the texture itself.
    /// </summary>
    private class Avatar
    {
        public int Index;
        public string ID;
        public Texture2D Texture;

        public Avatar(int index, string id, Texture2D tex)
        {
            Index = index;
            ID = id;
            Texture = tex;
        }
    }
    private List<Avatar> _Avatars = new List<Avatar>();

    /// <summary>
    /// Queued row data as passed to AddFieldToUpdate: row index, name, score, rank and selection
    /// flag.
    /// </summary>
    private class FieldToUpdate
    {
        public int Index;
        public string Name;
        public int Score;
        public int Rank;
        public bool Selected;

        public FieldToUpdate(int index, string name, int score, int rank, bool selected)
        {
            Index = index;
            Name = name;
            Score = score;
            Rank = rank;
            Selected = selected;
        }
    }
    private List<FieldToUpdate> _FieldsToUpdate = new List<FieldToUpdate>();

    public static LeaderboardUI instance;
    bool _Visible;


    void Awake()
    {
        // The first LeaderboardUI to wake becomes the instance, and later ones leave it in place.
        if (instance == null)
            instance = this;
    }

    void Start()
    {
        // The panel opens with the loader showing. If the player is not logged in, the reconnect
        // prompt replaces it.
        ShowContainer(false);
        if (!GPSManager.instance.IsLoggedIn())
            ShowReconnect();
    }

    void LateUpdate()
    {
        // At most one queued avatar is applied per frame, oldest first. The texture is renamed to
        // the user id before the row caches it.
        if (_Avatars.Count > 0)
        {
            Avatar av = _Avatars[0];
            av.Texture.name = av.ID;
            Field(av.Index).UpdateAvatar(av.Texture);
            _Avatars.RemoveAt(0);
        }
    }

    public void AddAvatarToUpdate(int index, string userId, Texture2D tex)
    {
        // Null textures and users already waiting are ignored. After an avatar is applied and
        // dequeued, the same user can be queued again.
        if (tex != null && _Avatars.Find(a => a.ID == userId) == null)
            _Avatars.Add(new Avatar(index, userId, tex));
    }

    public void AddFieldToUpdate(int index, string name, int score, int rank, bool select)
    {
        _FieldsToUpdate.Add(new FieldToUpdate(index, name, score, rank, select));
    }

    public FieldUI Field(int index)
    {
        // There is no bounds check, so index must fall within _Fields.
        return _Fields[index];
    }

    public void SelectPage(int index)
    {
        // The page switch is deferred to the end of the current frame by a coroutine.
        StartCoroutine(SelectingPage(index));
    }

    public void ShowContainer(bool enabled = true)
    {
        // true shows the list and hides the loader, and false does the reverse. Both hide the
        // reconnect and timeout messages.
        _Container.SetActive(enabled);
        _Loader.SetActive(!enabled);
        _Reconnect.SetActive(false);
        _Timeout.SetActive(false);
    }

    public void ShowReconnect()
    {
        _Container.SetActive(false);
        _Loader.SetActive(false);
        _Reconnect.SetActive(true);
    }

    public void ShowTimeout()
    {
        _Container.SetActive(false);
        _Loader.SetActive(false);
        _Timeout.SetActive(true);
    }

    public void ShowPlayerProfile()
    {
        _PlayerProfile.gameObject.SetActive(true);
        _PlayerProfile.ShowProfile();
    }

    public void Show()
    {
        if (_Visible)
        {
            SlideOut();
        }
        else
        {
            SlideIn();
        }
    }

    public void ShowOnly()
    {
        // Does nothing while the main menu pane is active. Unlike Show, it only opens the panel
        // and never closes it.
        if (MenuController.instance.paneMainMenu.activeSelf)
            return;
        if (!_Visible)
        {
            SlideIn();
        }
    }

    public void SlideIn(float time = 1.0f)
    {
        if (_Visible) return;
        // The panel snaps to y 800 and tweens down 851 units to end at y -51, and the arrow turns
        // to 270 degrees.
        Vector3 nPos = transform.localPosition;
        nPos.y = 800;
        transform.localPosition = nPos;
        iTween.MoveBy(gameObject, new Vector3(0, -851.0f, 0), time);
        _Visible = true;
        _ShowHideArrow.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
    }

    public void SlideOut(float time = 1.0f)
    {
        if (!_Visible) return;
        // The panel snaps to y -51 and rises 851 units to y 800. With time 0 it jumps there at
        // once without a tween.
        Vector3 nPos = transform.localPosition;
        nPos.y = -51;
        transform.localPosition = nPos;
        if (time == 0f)
            transform.localPosition = nPos + new Vector3(0.0f, 851.0f, 0.0f);
        else
            iTween.MoveBy(gameObject, new Vector3(0, 851.0f, 0), time);
        _Visible = false;
        _ShowHideArrow.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
    }

    public void Block(bool active)
    {
        _Blocker.SetActive(active);
    }

    void ShowCurrentWeek()
    {
        // The selected week's selector shows and its button turns 180 degrees. The current week
        // asks GPSManager for the current leaderboard, and the last week asks it for the best of
        // week.
        _WeekSelector[0].SetActive(true);
        _WeekSelector[1].SetActive(false);
        _WeekButton[0].transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        _WeekButton[1].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Current);
    }

    void ShowLastWeek()
    {
        _WeekSelector[1].SetActive(true);
        _WeekSelector[0].SetActive(false);
        _WeekButton[1].transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        _WeekButton[0].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        UpdateBestOfWeek();
    }

    void UpdateBestOfWeek()
    {
        GPSManager.instance.UpdateBestOfWeek();
    }

    void Retry()
    {
        // Hides the timeout, shows the loader and reopens the current leaderboard.
        _Timeout.SetActive(false);
        ShowContainer(false);
        GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Current);
    }

    void ReconnectToGPS()
    {
        // Shows the loader while GPSManager attempts a login.
        ShowContainer(false);
        GPSManager.instance.LogIn(true);
    }

    private IEnumerator SelectingPage(int index)
    {
        yield return new WaitForEndOfFrame();
        // _ActivePageButton must have at least as many entries as _Pages. An index outside the
        // range hides every page.
        for (int i = 0; i < _Pages.Length; i++)
        {
            if (i == index)
            {
                _ActivePageButton[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
                _Pages[i].gameObject.SetActive(true);
            }
            else
            {
                _ActivePageButton[i].transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                _Pages[i].gameObject.SetActive(false);
            }
        }
    }
}
