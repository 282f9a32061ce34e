/*
 * Fires the Animator's Circle trigger after a delay: Start looks up the Animator, replacing
 * whatever was assigned to anim, then a coroutine yields def.Time.WAIT_FOR_SECOND_1 six times in a
 * row before setting the trigger.
 */
using UnityEngine;
using System.Collections;

public class CircleCtrl : MonoBehaviour
{
    public Animator anim;
    void Start()
    {
        this.anim = GetComponent<Animator>();
        StartCoroutine(CircleAnim());
    }

    IEnumerator CircleAnim() {
        yield return def.Time.WAIT_FOR_SECOND_1;
        yield return def.Time.WAIT_FOR_SECOND_1;
        yield return def.Time.WAIT_FOR_SECOND_1;
        yield return def.Time.WAIT_FOR_SECOND_1;
        yield return def.Time.WAIT_FOR_SECOND_1;
        yield return def.Time.WAIT_FOR_SECOND_1;
        anim.SetTrigger("Circle");
    }
}
