/*
 * Runs the in-game review prompt. Open shows a question chosen by ReviewType and resets the stars.
 * A star click fills the stars up to that one and stores the rating. The review button locks the
 * stars, sends the rating to analytics and shows a response text. Only a 5-star rating leads to
 * the store button, after a one-time register request if the stored flag is not yet Registered.
 */
using UnityEngine;
using UnityEngine.UI;
using def;
using util;
using response;

namespace Dialog
{
    public class ReviewDialog : MonoBehaviour
    {
        //-----------------------------------------
        //	Inspector
        //-----------------------------------------
        [Header("Inspector")]
        [SerializeField]
        private Button reviewButton;
        [SerializeField]
        private Button storeButton;
        /// <summary>
        /// Star images, each carrying a Button. star[0] is the empty sprite and star[1] the filled
        /// one.
        /// </summary>
        [SerializeField]
        private Image[] starButton;
        [SerializeField]
        private Sprite[] star;
        [SerializeField]
        private Text fukidashiText;
        [SerializeField]
        private Button returnButton;
        /// <summary>
        /// Indexed by the integer value of ReviewType in Open. responseString holds two entries:
        /// index 0 for ratings below 5 and index 1 for a rating of 5.
        /// </summary>
        [Multiline]
        public string[] questionString;
        [Multiline]
        public string[] responseString;

        //-----------------------------------------
        //	Private field
        //-----------------------------------------
        private int rate;

        // Use this for initialization
        void Start() {

        }

        /// <summary>
        /// The review button stays disabled until a star is picked, and the store button is hidden
        /// until a 5-star review is sent.
        /// </summary>
        public void Open(ReviewType type)
        {
            fukidashiText.text = questionString[(int) type];
            for(int i=0;i<starButton.Length;i++)
            {
                starButton[i].sprite = star[0];
                starButton[i].GetComponent<Button>().interactable = true;
            }
            reviewButton.interactable = false;
            this.gameObject.SetActive(true);
            storeButton.gameObject.SetActive(false);
            reviewButton.gameObject.SetActive(true);
        }

        public void Close()
        {
            MonoSingleton<AudioManager>.instance.PlayReturn();
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// n is the zero-based index of the clicked star. Stars 0 to n are filled and the rest are
        /// emptied. For example, clicking n = 2 fills three stars and sets rate to 3.
        /// </summary>
        public void OnClick_StarButton(int n)
        {
            MonoSingleton<AudioManager>.instance.PlayYes();
            for(int i=0;i< starButton.Length;i++)
            {
                if(i>n)
                {
                    starButton[i].sprite = star[0];
                }
                else
                {
                    starButton[i].sprite = star[1];
                }
            }
            rate = n + 1;
            reviewButton.interactable = true;
        }

        /// <summary>
        /// Sends the rating and locks the stars, so one review is counted per Open.
        /// </summary>
        public void OnClick_ReviewButton()
        {
            MonoSingleton<AudioManager>.instance.PlayYes();
            for (int i = 0; i < starButton.Length; i++)
            {
                starButton[i].GetComponent<Button>().interactable = false;
            }
            returnButton.gameObject.SetActive(true);
            AnalyticsHelper.Review(rate);
            // Any rating other than 5 shows responseString[0] and disables the review button,
            // leaving only the return button.
            if (rate!=5)
            {
                fukidashiText.text = responseString[0];
                reviewButton.interactable = false;
            }
            else
            {
                fukidashiText.text = responseString[1];

                // The register request is sent only while the stored flag is not Registered. The
                // wait dialog blocks input until registerCallback closes it.
                if(PlayerPrefsHelper.RegisterFlag!=(int)RegisterFlag.Registered)
                {
                    MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
                    DataRow info = PlayerDatabase.GetPlayerInfoData();
                    var sendData = new send.send_Register(info["soul_id"].ToString());
                    MonoSingleton<HttpManager>.instance.Post<send.send_Register>(
                        URL.REGISTER,
                        sendData,
                        registerCallback
                    );
                }
                else
                {
                    storeButton.gameObject.SetActive(true);
                    reviewButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Always closes the wait dialog and swaps in the store button, whether or not the request
        /// worked.
        /// </summary>
        public void registerCallback(string data)
        {
            Debug.Log(data);
            MonoSingleton<DialogManager>.instance.waitDialog.Close();
            storeButton.gameObject.SetActive(true);
            reviewButton.gameObject.SetActive(false);

            ResponseBase responseBase;
            if(!ResponseHelper.CheckResponse<ResponseBase>(data, out responseBase))
            {
                // The STAMINA_REVIEWED result code is treated like a success, so the flag is still
                // saved. Any other failure shows a server error and leaves the flag unset, so the
                // next 5-star review sends the request again.
                if(responseBase.message.code != (int)ResultCode.STAMINA_REVIEWED)
                {
                    MonoSingleton<DialogManager>.instance.modalDialog.Message(
                        responseBase.message.message,
                        "サーバーエラー"
                    );

                    return;
                }
                else
                {
                    PlayerPrefsHelper.RegisterFlag = (int)RegisterFlag.Registered;
                }
            }
            else
            {
                PlayerPrefsHelper.RegisterFlag = (int)RegisterFlag.Registered;
            }
        }

        /// <summary>
        /// Records the store jump for analytics before opening the store URL.
        /// </summary>
        public void OnClick_StoreButton()
        {
            AnalyticsHelper.ReviewToStore();
            Application.OpenURL(URL.STORE);
        }
    }
}
