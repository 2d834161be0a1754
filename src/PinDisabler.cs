/*
 * Turns this object's collider and all of its direct children off while the player is farther away
 * than distanceComparer, and back on once the player comes within that distance. Awake gathers the
 * children once, and Update then compares positions every frame. The pinEnabled flag holds the
 * current state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinDisabler : MonoBehaviour {

    [SerializeField]
    private float distanceComparer;

    private SpriteRenderer myRenderer;
    private BoxCollider myCollider;

    public GameObject[] children;

    [SerializeField]
    private Transform player;

    bool pinEnabled = true;

    void Awake()
    {
        myCollider = GetComponent<BoxCollider>();

        List<GameObject> childGo = new List<GameObject>();
        // Iterating a Transform visits only its immediate children, so grandchildren are toggled
        // only through their parents. Any array assigned in the inspector is replaced here.
        foreach (Transform child in transform)
        {
            childGo.Add(child.gameObject);
        }

        children = childGo.ToArray();
    }

    void Update()
    {

        Vector2 PlayerPos = new Vector2(player.position.x, player.position.y);
        Vector2 MyPos = new Vector2(this.transform.position.x, this.transform.position.y);

        // The distance uses only x and y, so a difference in depth has no effect. At exactly
        // distanceComparer the pin counts as in range and stays enabled.
        if (Vector2.Distance(PlayerPos, MyPos) > distanceComparer)
        {
            // The flag makes SetActive and the collider change run once per transition rather than
            // every frame.
            if (pinEnabled)
            {
                //Enabled -> Disabled
                pinEnabled = false;
                for(int i = 0; i < children.Length; i++)
                    children[i].SetActive(false);

                myCollider.enabled = false;
            }
        }
        else
        {
            if (!pinEnabled)
            {
                //Disabled -> Enabled
                pinEnabled = true;
                for (int i = 0; i < children.Length; i++)
                    children[i].SetActive(true);

                myCollider.enabled = true;
            }
        }
    }
}
