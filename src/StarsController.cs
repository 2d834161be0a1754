/*
 * Draws one stage pin: lock icon, background sprite, shadow color, and filled or empty stars. Star
 * counts are kept per stage in PlayerPrefs under "stage" plus the ID, and -1 means locked.
 * ShowStars reads a count and SetLock picks the look. SetStars records a result and also unlocks
 * the next stage.
 */
using UnityEngine;

public class StarsController : MonoBehaviour {
	[SerializeField] private SpriteRenderer[] _Stars;
	[SerializeField] private GameObject _Lock;
	[SerializeField] private Sprite _InactiveSprite;
	[SerializeField] private Sprite _ActiveSprite;
	[SerializeField] private SpriteRenderer _BG;
	[SerializeField] private Sprite _LockedBGSprite;
	[SerializeField] private Sprite _UnlockedBGSprite;
	[SerializeField] private Sprite _UnlockedALLStarsBGSprite;
	[SerializeField] private SpriteRenderer _PinShadowColor;
	[SerializeField] private Color _PinShadowColorLocked;
	[SerializeField] private Color _PinShadowColorUnlock;
	[SerializeField] private Color _PinShadowColorUnlockAll;
	[SerializeField] private Color _UnlockedStarsColor;

	[SerializeField] private GameObject _Outline;
	[SerializeField] private GameObject _OutlineSelected;

	/// <summary>
	/// Returns without change when stageID is past the stage count or starsCount exceeds the star
	/// slots. A negative count shows the lock and skips the stars. Example with 3 slots and 2
	/// stars: slot 2 gets the inactive sprite and slots 0–1 the active one. When no inactive sprite
	/// is set, every slot shows the active sprite and only _UnlockedStarsColor on the earned ones
	/// tells them apart.
	/// </summary>
	public void ShowStars(int stageID, int starsCount) {
		if (stageID > TSVManager.instance.StagesCount) {return;}
		if (starsCount > _Stars.Length) {return;}

		if (SetLock(starsCount)) {
			return;
		}

		for(int i = starsCount; i < _Stars.Length; ++i) {
      if (_InactiveSprite == null) {
        _Stars[i].sprite = _ActiveSprite; 
      } else {
        _Stars[i].sprite = _InactiveSprite; 
      }
		}
		for(int i = 0; i < starsCount; ++i) {
			_Stars[i].sprite = _ActiveSprite;
			if (_InactiveSprite == null) {
				_Stars[i].color = _UnlockedStarsColor;
			}
		}
	}

	/// <summary>
	/// -1 is returned for a stage with no stored entry, which ShowStars and SetLock treat as
	/// locked.
	/// </summary>
	public int GetStars(int stageID)  {
		return PlayerPrefs.GetInt("stage"+stageID, -1);
	}

	/// <summary>
	/// Keeps the higher of the stored and new counts, so a worse replay never lowers a record. A
	/// positive count also unlocks the next stage by recursing with 0. That turns -1 into 0 but
	/// leaves a higher count alone, and the recursion stops there because 0 is not positive.
	/// storyProgress only ever grows to stageID + 1.
	/// </summary>
	public void SetStars(int stageID, int starsCount) {
		PlayerPrefs.SetInt("stage"+stageID, Mathf.Max(GetStars(stageID), starsCount));
		if (starsCount > 0) {
			SetStars(stageID+1, 0);
			PlayerPrefs.SetInt("storyProgress", Mathf.Max(PlayerPrefs.GetInt("storyProgress", 0), stageID + 1));
		}
	}

	/// <summary>
	/// Returns true when the pin is locked (negative count), so the caller can skip drawing stars.
	/// Only a count of exactly 3 picks the all-stars background, whatever the number of slots.
	/// </summary>
	private bool SetLock(int starsCount) {
		bool lockOn = starsCount < 0;
		_Lock.SetActive(lockOn);
		foreach(SpriteRenderer stars in _Stars) {
			stars.gameObject.SetActive(!lockOn);
		}

		if (lockOn) {
			_BG.sprite = _LockedBGSprite;
			_PinShadowColor.color = _PinShadowColorLocked;
		}
    else if (starsCount == 3) {
      _BG.sprite = _UnlockedALLStarsBGSprite;
      _PinShadowColor.color = _PinShadowColorUnlockAll;
    }
		else {
			_BG.sprite = _UnlockedBGSprite;
			_PinShadowColor.color = _PinShadowColorUnlock;
		}

		return lockOn;
	}

	public void PinSelected(bool selected = true) {
		_Outline.gameObject.SetActive(!selected);
		_OutlineSelected.gameObject.SetActive(selected);
	}
}
