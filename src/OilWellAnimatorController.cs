using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Component of Drilling Rig which animates its parts and have public variable for controlling the speed of this animation.
/// </summary>
public class OilWellAnimatorController : MonoBehaviour
{
    [SerializeField] private Animator _Animator;
	
	void Awake()
	{
		if(_Animator == null)
		{
			_Animator = GetComponent<Animator>();
		}
	}

    /// <summary>
    /// Waits for the animator and GameController before registering, so PlayAnimations only affects
    /// rigs that are ready.
    /// </summary>
    IEnumerator Start()
    {
        while (_Animator == null || GameController.instance == null)
            yield return null; 
        // The check keeps one animator from being added twice and so updated twice.
        if (!_Animators.Contains(_Animator))
            _Animators.Add(_Animator);
    }
    
    void OnDestroy()
    {
        _Animators.Remove(_Animator);
    }

    /// <summary>
    /// Shared by all rigs so one call pauses or resumes every registered animator.
    /// </summary>
    static List<Animator> _Animators = new List<Animator>();

    public static void PlayAnimations(bool state)
    {
        foreach (var a in _Animators)
        {
            // Speed 0 freezes the animation in place; true restores normal speed 1.
            a.speed = state ? 1 : 0;
        }
    }
}
