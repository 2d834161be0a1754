/*
 * An Animator state behaviour that picks a weighted random idle animation each time the state is
 * entered. It discourages repeating the last idle, which is persisted in PlayerPrefs.
 */
using UnityEngine;

public class RandomIdle : StateMachineBehaviour {

    int lastAnim;

    int rand = 1;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int TotalTSVs = TSVManager.instance.AnimationsCount;

        // The last DrawProb value is used as the exclusive upper bound of the roll, and DrawChance
        // treats each DrawProb(i) as a cumulative threshold. With thresholds 10, 30 and 60, rand
        // falls in 0–59, and a roll of 25 selects index 1.
        int max = TSVManager.instance.DrawProb(TotalTSVs - 1);

        rand = Random.Range(0, max);

        int nextAnim = DrawChance(rand, TotalTSVs);

        lastAnim = PlayerPrefs.GetInt("LastAnimationIdleNo", 0);

        // A repeat of the saved idle is kept only when DrawAgain allows it. Otherwise the whole
        // draw restarts.
        if (nextAnim == lastAnim)
        {
            if (TSVManager.instance.DrawAgain(nextAnim) >= 1)
            {
                animator.SetInteger("Idle", nextAnim);
            }
            else
            {
                // The inner draw sets and saves the idle.
                OnStateEnter(animator, stateInfo, layerIndex);
                return;
            }
        }
        else
        {
            animator.SetInteger("Idle", nextAnim);
        }

        PlayerPrefs.SetInt("LastAnimationIdleNo", nextAnim);
        PlayerPrefs.Save();
    }

    private int DrawChance(int rand, int arrSize)
    {
        for (int i = 0; i < arrSize; i++)
        {
            if (rand < TSVManager.instance.DrawProb(i))
            {
                return i;
            }
        }
        // Reached only when rand is not below any threshold. Idle 0 is the fallback.
        return 0;
    }
}
