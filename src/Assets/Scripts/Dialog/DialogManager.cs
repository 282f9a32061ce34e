/*
 * Shows and drives the shared modal dialog and registers the singleton that holds it and the wait
 * dialog. Each public entry point of ModalDialog first stores a close callback, then fills the
 * header, message and footer, rewires the buttons and calls Open. Open scales the frame up with an
 * iTween animation. Close scales it back to zero, and iTween then calls OnCompleteClose by name,
 * which hides the object and invokes the stored callback. The same buttons are reused by every
 * call, so each entry point clears their listeners before adding new ones.
 */
using System;
using System.Collections;

namespace Dialog
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using global::util;
    using def;

    public class ModalDialog : MonoBehaviour
    {
        //=========================================
        //	フィールド
        //=========================================
        //-----------------------------------------
        //	Inspector
        //-----------------------------------------
        [SerializeField]
        private GameObject frame;
        [SerializeField]
        private GameObject Header;
        [SerializeField]
        private GameObject Footer;
        [SerializeField]
        private Image TitleIcon;
        [SerializeField]
        private Text TitleText;
        [SerializeField]
        private Text MessageText;
        [SerializeField]
        private Button YesButton;
        [SerializeField]
        private Button NoButton;
        [SerializeField]
        private Button DialogButton;
        [SerializeField]
        private Sprite TitleIconSpriteMessage;
        [SerializeField]
        private Sprite TitleIconSpriteQuestion;
        [SerializeField]
        private Sprite TitleIconSpriteError;

        //-----------------------------------------
        //	Private field
        //-----------------------------------------
        private Hashtable closeAnimeHash;

        /// <summary>
        /// Parallel to ErrorText and indexed by the integer value of an ErrorType; the entry at
        /// index 3 is the fallback for values the enum does not define.
        /// </summary>
        private string[] ErrorTitle = { "通信エラー", "データ読み込みエラー", "データ書き込みエラー", "エラー"};

        private string[] ErrorText = { "通信環境の良い所で" + Environment.NewLine + "プレイしてください",
                                            "データの同期をしてください",
                                            "データの同期をしてください",
                                            "エラー"
                                        };

        /// <summary>
        /// Replaced by each public entry point; Retry and ReLogin set it to null so a callback from
        /// an earlier dialog cannot fire. It is invoked with 0 once the close animation finishes.
        /// </summary>
        private Action<int> closeCallback;

        //=========================================
        //	MonoBehaviour関係
        //=========================================
        void Start()
        {
            // Resets the transform so the dialog sits at its parent's origin at unit scale.
            this.gameObject.transform.localScale = Vector3.one;
            this.gameObject.transform.localPosition = Vector3.zero;
            // Built once and reused by every Close: it shrinks to zero in 0.14 seconds, then sends
            // the OnCompleteClose message to this object.
            this.closeAnimeHash = iTween.Hash(
                "x", 0, "y", 0, "time", 0.14f,
                "oncompletetarget", this.gameObject, "oncomplete", "OnCompleteClose"
            );
        }

        //=========================================
        //	パブリックメソッド
        //=========================================
        public void Open()
        {
            gameObject.SetActive(true);
            frame.transform.localScale = new Vector3(0f, 0f, 0f);
            // Stops a close animation that may still be running, so its oncomplete cannot hide the
            // dialog that is now opening.
            iTween.Stop(frame);
            iTween.ScaleTo(frame, GameSystem.OPEN_ANIME_HASH);
        }

        /// <summary>
        /// Plays the return sound and then closes; buttons that should close silently are wired to
        /// Close instead.
        /// </summary>
        public void OnClick_Close()
        {
            MonoSingleton<AudioManager>.instance.PlayReturn();
            Close();
        }

        public void Close()
        {
            iTween.Stop(frame);
            iTween.ScaleTo(frame, closeAnimeHash);
        }

        /// <summary>
        /// Private, but iTween calls it by its name through closeAnimeHash, so renaming it stops
        /// the dialog from hiding and the callback from running.
        /// </summary>
        private void OnCompleteClose()
        {
            this.gameObject.SetActive(false);
            if (this.closeCallback != null)
            {
                this.closeCallback.Invoke(0);
            }
        }

        /// <summary>
        /// An empty or null title hides the whole header, so the dialog then shows only its message
        /// and buttons.
        /// </summary>
        private void SetHeader(string title, DialogType type)
        {
            if (string.IsNullOrEmpty(title))
            {
                Header.SetActive(false);
            }
            else
            {
                TitleText.text = title;
                Header.SetActive(true);
                TitleIcon.gameObject.SetActive(true);
                // Each known type gets its own icon sprite. The icon is switched on first so that
                // a value without a sprite can hide it again in the default branch.
                switch (type)
                {
                    case DialogType.Message:
                        TitleIcon.sprite = TitleIconSpriteMessage;
                        break;
                    case DialogType.Question:
                        TitleIcon.sprite = TitleIconSpriteQuestion;
                        break;
                    case DialogType.Error:
                        TitleIcon.sprite = TitleIconSpriteError;
                        break;
                    default:
                        TitleIcon.gameObject.SetActive(false);
                        break;
                }
            }
        }

        private void SetMessage(string message, bool toTitle = false)
        {
            if (string.IsNullOrEmpty(message))
            {
                MessageText.gameObject.SetActive(false);
            }
            else
            {
                MessageText.gameObject.SetActive(true);
                if (toTitle)
                {
                    // With toTitle set, two line breaks and a fixed notice are appended under the
                    // message. ErrorMessage pairs this with a DialogButton that goes to the title
                    // scene.
                    MessageText.text = message + Environment.NewLine + Environment.NewLine + "タップでタイトル画面に戻ります";
                }
                else
                {
                    MessageText.text = message;
                }
            }
        }

        /// <summary>
        /// A null yesEvent hides the footer, so both Yes and No disappear together.
        /// </summary>
        private void SetFooter(UnityAction yesEvent)
        {
            if (yesEvent == null)
            {
                // Yesボタンが無い場合はフッター自体非表示
                Footer.SetActive(false);
            }
            else
            {
                Footer.SetActive(true);
                // The Yes and No buttons are shared across calls, so the old listeners are
                // removed; otherwise each dialog would add another copy.
                YesButton.onClick.RemoveAllListeners();
                NoButton.onClick.RemoveAllListeners();
                // Yes closes the dialog silently and then runs the caller's action, in that order.
                // No plays the return sound and closes.
                YesButton.onClick.AddListener(Close);
                YesButton.onClick.AddListener(yesEvent);
                NoButton.onClick.AddListener(OnClick_Close);
            }
        }

        /// <summary>
        /// A plain notice with no footer; DialogButton closes it with the return sound.
        /// </summary>
        public void Message(string message, string title = "", Action<int> closeCallback = null)
        {
            this.closeCallback = closeCallback;
            SetHeader(title, DialogType.Message);
            SetMessage(message);
            SetFooter(null);
            // DialogButton is cleared on every entry point, because each one gives it a different
            // role.
            DialogButton.onClick.RemoveAllListeners();
            DialogButton.onClick.AddListener(OnClick_Close);
            Open();
        }

        /// <summary>
        /// A yes/no prompt; closeCallback runs after either answer, once the close animation ends.
        /// </summary>
        public void Question(string message, string title, UnityEngine.Events.UnityAction yesEvent, Action<int> closeCallback = null)
        {
            this.closeCallback = closeCallback;
            SetHeader(title, DialogType.Question);
            SetMessage(message);
            // When no yes action is given, Close stands in, so the footer is still shown and Yes
            // only dismisses the dialog.
            if(yesEvent == null)
            {
                yesEvent = Close;
            }
            SetFooter(yesEvent);
            // DialogButton gets no listener here, so only Yes or No can close a question.
            DialogButton.onClick.RemoveAllListeners();
            Open();
        }

        /// <summary>
        /// Error dialog with caller-supplied text; toTitle selects both the appended notice and
        /// what DialogButton does.
        /// </summary>
        public void ErrorMessage(string message, string title = "", bool toTitle = false, Action<int> closeCallback = null)
        {
            this.closeCallback = closeCallback;
            SetHeader(title, DialogType.Error);
            SetMessage(message, toTitle);
            SetFooter(null);
            DialogButton.onClick.RemoveAllListeners();
            // Without toTitle the dialog closes with the return sound; with it, DialogButton
            // closes the dialog and changes to the title scene.
            if (!toTitle)
            {
                DialogButton.onClick.AddListener(OnClick_Close);
            }
            else
            {
                DialogButton.onClick.AddListener(OnClick_DialogToTitle);
            }
            Open();
        }

        /// <summary>
        /// Error dialog whose title and text come from the two tables by error kind.
        /// </summary>
        public void ErrorMessage(ErrorType errorType, bool toTitle = false, Action<int> closeCallback = null)
        {
            this.closeCallback = closeCallback;
            string title = string.Empty;
            string message = string.Empty;

            // A defined enum value indexes both arrays directly. For example, a value of 1 takes
            // the second title and the second text.
            if (Enum.IsDefined(typeof(ErrorType), errorType))
            {
                title = ErrorTitle[(int) errorType];
                message = ErrorText[(int) errorType];
            }
            else
            {
                // Values the enum does not define fall back to the generic entry at index 3.
                title = ErrorTitle[3];
                message = ErrorText[3];
            }

            SetHeader(title, DialogType.Error);
            SetMessage(message, toTitle);
            SetFooter(null);
            DialogButton.onClick.RemoveAllListeners();
            // Unlike the string overload, this one closes through Close, so no return sound plays.
            if (!toTitle)
            {
                DialogButton.onClick.AddListener(Close);
            }
            else
            {
                DialogButton.onClick.AddListener(OnClick_DialogToTitle);
            }
            Open();
        }

        /// <summary>
        /// リトライ処理用
        /// OKを押すと閉じて、リトライの処理をする
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="retryEvent"></param>
        public void Retry(string message, string title, UnityEngine.Events.UnityAction retryEvent)
        {
            // Clears any earlier callback; the retry action itself is the follow-up here.
            closeCallback = null;
            SetHeader(title, DialogType.Message);
            SetMessage(message);
            SetFooter(null);
            DialogButton.onClick.RemoveAllListeners();
            // The click starts the close animation and then runs retryEvent at once, without
            // waiting for the animation to finish.
            DialogButton.onClick.AddListener(Close);
            DialogButton.onClick.AddListener(retryEvent);
            Open();
        }

        /// <summary>
        /// Fixed-text error with no footer; the only way out is DialogButton, which returns to the
        /// title scene.
        /// </summary>
        public void ReLogin()
        {
            closeCallback = null;
            SetHeader("日付が変わりました", DialogType.Error);
            SetMessage("タイトル画面に戻ります");
            SetFooter(null);
            DialogButton.onClick.RemoveAllListeners();
            DialogButton.onClick.AddListener(OnClick_DialogToTitle);
            Open();
        }

        /// <summary>
        /// The scene change is requested right after the close animation starts. A stored
        /// closeCallback still runs when that animation completes.
        /// </summary>
        public void OnClick_DialogToTitle()
        {
            Close();
            GameManager.instance.ChangeSubScene("Title");
        }
    }
}

/// <summary>
/// モーダルダイアログと通信中ダイアログを持つ
/// </summary>
public class DialogManager : util.MonoSingleton<DialogManager>
{
    /// <summary>
    /// Scene references set in the Inspector; other scripts reach both dialogs through the
    /// singleton instance.
    /// </summary>
    public Dialog.ModalDialog modalDialog;
    public Dialog.WaitDialog waitDialog;

    /// <summary>
    /// Any copy that is not the registered instance destroys itself. This keeps a single manager
    /// alive across scene loads, even when a loaded scene brings its own copy.
    /// </summary>
    void Awake()
    {
        // The return keeps a destroyed duplicate from calling DontDestroyOnLoad or hiding the
        // dialogs the surviving instance owns.
        if (this != instance)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        // Both dialogs start hidden; their Open, Connecting and similar methods show them.
        modalDialog.gameObject.SetActive(false);
        waitDialog.gameObject.SetActive(false);
    }
}
