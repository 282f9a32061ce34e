/*
 * Activates the serialized CutIn object when AnimationEnd is invoked, moving the result sequence
 * from the circle stage on to the cut-in.
 */
using UnityEngine;

namespace GachaResult
{
    public class GachaResultCircle : MonoBehaviour
    {
        [SerializeField]
        private GameObject CutIn;
        void Start()
        {
        }

        public void AnimationEnd()
        {
            this.CutIn.SetActive(true);
        }
    }
}
