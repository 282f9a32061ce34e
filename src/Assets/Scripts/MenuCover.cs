/*
 * Fades a black overlay: FadeIn raises alpha by 0.07 each frame until it is opaque and leaves the
 * overlay shown, while FadeOut lowers it by 0.09 each frame and then hides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using menu;
using UnityEngine.UI;

namespace menu
{
    public class MenuCover : MonoBehaviour
    {
        public Image black;

        void Start()
        {
            this.black.gameObject.SetActive(false);
        }

        public IEnumerator FadeIn()
        {
             this.black.gameObject.SetActive(true);

            float alpha = 0f;
            while ( alpha < 1f)
            {
                // Takes about 15 frames: 14 steps reach 0.98, and the 15th clamps to 1.
                alpha += 0.07f;
                if(alpha>1f)
                    alpha = 1f;

                this.black.color = new Color(0f, 0f, 0f, alpha);

                yield return null;
            }

        }

        public IEnumerator FadeOut()
        {
             this.black.gameObject.SetActive(true);

            float alpha = 1f;
            while ( alpha > 0f)
            {
                // Takes about 12 frames: 11 steps reach 0.01, and the 12th clamps to 0.
                alpha -= 0.09f;
                if(alpha<0f)
                    alpha = 0f;

                this.black.color = new Color(0f, 0f, 0f, alpha);

                yield return null;
            }
            this.black.gameObject.SetActive(false);
        }
    }
}
