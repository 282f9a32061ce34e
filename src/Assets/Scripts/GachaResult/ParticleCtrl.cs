/*
 * Keeps the attached particle system stopped at Start and plays it nine seconds later through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class ParticleCtrl : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<ParticleSystem>().Stop();
        StartCoroutine(Effect());
    }

    void Update()
    {
    }

    IEnumerator Effect() {
        yield return new WaitForSeconds(9f);
        this.GetComponent<ParticleSystem>().Play();
    }
}
