/*
 * Shows a pop-up list of sort options built from a name array. Each generated SortButton reports
 * its name back here; the dialog then stores that name, plays the close animation, and passes the
 * name to the caller's callback once iTween finishes.
 */
namespace Dialog
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Collections;
    using global::util;

    public class SortDialog : MonoBehaviour
    {
        //-----------------------------------------
        //  Inspectors
        //-----------------------------------------
        [SerializeField]
        [Header("Inspectors")]
        private GameObject frame;

        /// <summary>
        /// Template that Open copies once for each name.
        /// </summary>
        [SerializeField]
        [Header("Prefabs")]
        private SortButton sortButton;


        //-----------------------------------------
        //  Private field
        //-----------------------------------------
        private string buttonName;
        /// <summary>
        /// Replaced on each Open; it receives the chosen name after the close animation ends.
        /// </summary>
        private Action<string> closeCallback;

        void Start() { 
        }

        public void Open(string[] buttonNames, Action<string> closeCallback)
        {
            this.closeCallback = closeCallback;

			// Removes the buttons from the previous Open so they do not pile up.
			frame.transform.DestroyChildren();

			for (int i = 0; i < buttonNames.Length; i++)
			{
				var button = frame.transform.InstantiateChild<SortButton>(sortButton.gameObject);
				button.SetInformation(buttonNames[i], OnClickSortButton);
			}

			gameObject.SetActive(true);
            frame.transform.localScale = new Vector3(0f, 0f, 0f);
            // Grows the frame from zero to full size in 0.36 seconds with a spring ease.
            Hashtable iTweenHash = iTween.Hash(
                "x", 1, "y", 1, "z", 1, "time", 0.36f,
                "easeType", iTween.EaseType.spring
            );
            iTween.ScaleTo(frame, iTweenHash);
        }

        /// <summary>
        /// Every generated button leads here, so the stored name always matches the button last
        /// clicked.
        /// </summary>
        private void OnClickSortButton(string buttonName)
        {
            this.buttonName = buttonName;
            Close();
        }

        /// <summary>
        /// Plays the confirm sound and shrinks the frame in 0.14 seconds; iTween then calls
        /// OnCompleteClose by name.
        /// </summary>
        public void Close() {
            MonoSingleton<AudioManager>.instance.PlayYes();
            Hashtable iTweenHash = iTween.Hash(
                "x", 0, "y", 0, "time", 0.14f,
                "oncompletetarget", this.gameObject, "oncomplete", "OnCompleteClose"
            );
            iTween.ScaleTo(frame, iTweenHash);
        }

        /// <summary>
        /// The callback gets buttonName as stored. It is never reset, so a Close with no click
        /// passes the previous choice, or null if none was ever made.
        /// </summary>
        private void OnCompleteClose()
        {
            gameObject.SetActive(false);
            if (this.closeCallback != null)
            {
                this.closeCallback(buttonName);
            }
        }
    }
}
