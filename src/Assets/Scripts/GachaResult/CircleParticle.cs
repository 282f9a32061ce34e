/*
 * Keeps the attached particle system stopped at Start and plays it six seconds later through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class CircleParticle : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<ParticleSystem>().Stop();
        StartCoroutine(CircleEffect());
    }

    void Update()
    {
    }

    IEnumerator CircleEffect() {
        yield return new WaitForSeconds(6f);
        this.GetComponent<ParticleSystem>().Play();
    }
}
