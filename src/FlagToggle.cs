/*
 * Shows at most one of three flag objects for a FlagType and turns an optional background on while
 * one is shown. DOUBLE, BEST_OFFER and MOST_POPULAR map to indices 0 to 2. NONE casts to 3,
 * matching no index, so all flags are hidden.
 */
using UnityEngine;

public class FlagToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _Flags;
    [SerializeField]
    private FlagType _Flag;

    [SerializeField]
    private GameObject _backgroundFlag;


    public enum FlagType
    {
        DOUBLE,
        BEST_OFFER,
        MOST_POPULAR,
        NONE
    };

    void Awake()
    {
        if (_Flags.Length != 3) return;
    }

    public void SetFlag(FlagType flag)
    {
        int index = (int)flag;
        for (int i = 0; i < 3; i++)
        {
            _Flags[i].SetActive(index == i);
        }

        // The background turns on at the first active flag and the method returns. If no flag is
        // active it ends off, and a missing background is skipped.
        for (int i = 0; i < 3; i++)
        {
            if (_backgroundFlag != null)
            {
                if (_Flags[i].activeSelf)
                {
                    _backgroundFlag.SetActive(true);
                    return;
                }
                else
                    _backgroundFlag.SetActive(false);
            }
        }
    }
}
