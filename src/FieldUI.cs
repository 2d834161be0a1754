/*
 * Presents one leaderboard row. In Awake it looks up its name, rank and avatar children by name.
 * Callers then push name, score and rank, which are formatted to fit, and toggle a selected look
 * made of glow, text color and collider. Avatar textures given to it become sprites and are added
 * to AvatarsCache.
 */
using UnityEngine;


public class FieldUI : MonoBehaviour
{
    [SerializeField]
    private Color[] _Colors;
    [SerializeField]
    private SpriteRenderer avatar_img;
    [SerializeField]
    private TextMesh name_txt;
    [SerializeField]
    private TextMesh position_txt;
    [SerializeField]
    private GameObject positionUp;
    [SerializeField]
    private GameObject positionDown;

    public GameObject glow;

    bool _Initialized = false;

    void Awake()
    {
        _Initialized = false;
        Init();
    }

    public void UpdateField(string playername, int score, int rank)
    {
        // Name plus score digits are capped at 23 characters. For example, a 20-character name
        // with a 5-digit score totals 25, so the name is cut to 17 characters and "..." is
        // appended.
        int size = score.ToString().Length;
        if ((playername.Length + size) > 23)
        {
            playername = playername.Substring(0, 22 - size) + "...";
        }

        // Rank 0 shows as "-". A score of 0 or less drops the " - score" suffix, and positive
        // scores use group separators (N0).
        position_txt.text = (rank != 0) ? rank.ToString() : "-";
        name_txt.text = playername + ((score > 0) ? " - " + score.ToString("N0") : string.Empty);
    }

    public void Select(bool enabled)
    {
        // The collider is enabled only while the row is selected, so only a selected row takes
        // clicks.
        GetComponent<BoxCollider>().enabled = enabled;
        if (enabled)
        {
            name_txt.color = _Colors[0];
            glow.SetActive(true);
        }
        else
        {
            glow.SetActive(false);
            // Deselected rows named Field_1, Field_2 or Field_3 keep _Colors[1], and any other row
            // reverts to white, so _Colors needs at least two entries.
            if (gameObject.name != "Field_1" && gameObject.name != "Field_2" && gameObject.name != "Field_3")
                name_txt.color = Color.white;
            else
                name_txt.color = _Colors[1];
        }
    }

    public void UpdateAvatar(Texture2D image)
    {
        // A null image leaves the current avatar and its visibility unchanged.
        if (image != null)
        {
            avatar_img.enabled = true;
            // The sprite is built with a centered pivot at 2 pixels per unit.
            avatar_img.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f), 2);
            AvatarsCache.Instance.AddAvatar(image);
        }
    }

    public void HideAvatar()
    {
        avatar_img.enabled = false;
    }

    public void ShowPlayer()
    {
        LeaderboardUI.instance.ShowPlayerProfile();
    }

    void Init()
    {
        // These lookups replace the serialized references, so children with exactly these names
        // must exist.
        avatar_img = transform.FindChild("avatar_img").GetComponent<SpriteRenderer>();
        name_txt = transform.FindChild("name_txt").GetComponent<TextMesh>();
        position_txt = transform.FindChild("position_txt").GetComponent<TextMesh>();

        _Initialized = true;
    }
    public bool IsInitialized { get { return _Initialized; } }
}
