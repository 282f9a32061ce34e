/*
 * Blocking overlay with three modes. Connecting and Loading show the flag animation with one of
 * two captions over a half-transparent black background. Blocking shows nothing over a clear
 * background. Each mode method sets the type before activating the object, because OnEnable reads
 * it to decide whether to start the animation.
 */
namespace Dialog
{
    using UnityEngine;
    using UnityEngine.UI;

    public class WaitDialog : MonoBehaviour
    {
        //-----------------------------------------
        //  Inspector
        //-----------------------------------------
        [SerializeField]
        [Header("Inspector")]
        private FlagAnimation flagAnimation;
        [SerializeField]
        private GameObject connectingText;
        [SerializeField]
        private GameObject loadingText;

        /// <summary>
        /// Read by OnEnable; each public mode method sets it before calling SetActive.
        /// </summary>
        private DialogType type = DialogType.Connecting;

        //=========================================
        //	MonoBehaviour関係
        //=========================================
        void Start()
        {
            // Resets the transform so the overlay sits at the parent's origin at unit scale.
            this.gameObject.transform.localScale = Vector3.one;
            this.gameObject.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Unity runs this only when the object goes from inactive to active, so calling a mode
        /// method while the overlay is already shown does not restart the animation.
        /// </summary>
        private void OnEnable()
        {
            if (type != DialogType.Blocking)
            {
                // The integer Range excludes its upper bound, so the first argument is 0, 1 or 2;
                // the second is a float from 0.05 to 0.15.
                flagAnimation.SetInformation(Random.Range(0, 3), Random.Range(0.05f, 0.15f));
                flagAnimation.AnimationStart();
            }
        }

        private void SetBackgroundAlpha(bool isClear)
        {
            Image image = GetComponent<Image>();
            if (isClear)
            {
                image.color = Color.clear;
            }
            else
            {
                // Black at 50 % alpha dims the screen behind the overlay.
                image.color = new Color(0f, 0f, 0f, 0.5f);
            }
        }

        //=========================================
        //	パブリックメソッド
        //=========================================
        public void Connecting()
        {
            type = DialogType.Connecting;
            flagAnimation.gameObject.SetActive(true);
            connectingText.SetActive(true);
            loadingText.SetActive(false);
            SetBackgroundAlpha(false);
            gameObject.SetActive(true);
        }

        public void Loading()
        {
            type = DialogType.Loading;
            flagAnimation.gameObject.SetActive(true);
            connectingText.SetActive(false);
            loadingText.SetActive(true);
            SetBackgroundAlpha(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows no animation or text and a fully clear background.
        /// </summary>
        public void Blocking()
        {
            type = DialogType.Blocking;
            flagAnimation.gameObject.SetActive(false);
            connectingText.SetActive(false);
            loadingText.SetActive(false);
            SetBackgroundAlpha(true);
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
