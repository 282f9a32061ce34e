/*
 * Acts as one party entry in the my page party list. SetInformation reads the party's status from
 * PartyDatabase and sets the background, number and label sprites. For Dungeon or Dead parties it
 * loads the return and end times and runs a coroutine that shows the time left; when a time
 * passes, the coroutine stores Return or Dead status and updates the sprites. The same times
 * schedule local notifications and feed the ReturnEndDate, ReturnDdate and SortReturn values.
 * Clicking locks the select panel, then either posts a dungeon finish request for Return or Dead
 * parties or opens the party detail panel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MyPage
{
    public class MyPagePartyButton : MonoBehaviour
    {
        [SerializeField]
        [Header("Inspectors")]
        private RectTransform rectTransform;
        [SerializeField]
        private Button button;
        [SerializeField]
        private Image NumberImage;
        [SerializeField]
        private Image CharacterImage;
        [SerializeField]
        private Image LabelImage;
        [SerializeField]
        private Text TimeText;
        [SerializeField]
        private MyPageScene myPageScene;

        [SerializeField]
        private GameObject allow;

        [SerializeField]
        private Image bg;

        [Header("Sprite")]
        [SerializeField]
        private Sprite[] Background;
        [SerializeField]
        private Sprite[] Label;
        [SerializeField]
        private Sprite[] NumberNormal;
        [SerializeField]
        private Sprite[] NumberSortie;

        [Header("Panel")]
        [SerializeField]
        private MyPagePartySelectPanel partySelectPanel;
        [SerializeField]
        private MyPagePartyDetailPanel PartyDetailPanel;
        [SerializeField]
        private MyPageReturnAnimationPanel ReturnAnimationPanel;

        private common.Party party;
        /// <summary>
        /// Selects the sortie background and number sprites unless the party is in a dungeon.
        /// </summary>
        private bool isSortieError = false;
        public int partyID;
        public int partyIndex;
        /// <summary>
        /// Both are null when no dungeon times are loaded; SetDungeonInfo fills them only while
        /// returnDdate is null, and SetInformation clears them first so each refresh reloads them.
        /// </summary>
        private DateTime? returnEndDate = null;
        private DateTime? returnDdate = null;
        int dungeonId;
        /// <summary>
        /// Kept so OnEnable can start the countdown again, since Unity stops a GameObject's
        /// coroutines when it is deactivated; it is null when no countdown is needed.
        /// </summary>
        private IEnumerator routine;

        /// <summary>
        /// Seconds until returnEndDate, never below 0. With no date it returns partyIndex +
        /// 10000000, e.g. 10000002 for index 2, a large value that still differs per party.
        /// </summary>
        public int ReturnEndDate
        {
            get
            {
                if (returnEndDate == null) return partyIndex + 10000000;

                var ts = returnEndDate.Value - util.MonoSingleton<GameManager>.instance.GetCurrentDateTime();

                var seconds = (int)ts.TotalSeconds;
                if (seconds < 0) seconds = 0;

                return seconds;
            }
        }

        /// <summary>
        /// Same rule as ReturnEndDate but measured to returnDdate; the countdown text shows this
        /// value.
        /// </summary>
        public int ReturnDdate
        {
            get
            {
                if (returnDdate == null) return partyIndex + 10000000;

                var ts = returnDdate.Value - util.MonoSingleton<GameManager>.instance.GetCurrentDateTime();

                var seconds = (int)ts.TotalSeconds;
                if (seconds < 0) seconds = 0;

                return seconds;
            }
        }

        /// <summary>
        /// Parties in Return status give their partyIndex; every other party gives ReturnDdate,
        /// which is either its seconds left or the large no-date value.
        /// </summary>
        public int SortReturn
        {
            get
            {
                if (partyStatus != common.Party.Status.Return)
                    return ReturnDdate;

                return partyIndex;
            }
        }

        private common.Party.Status partyStatus;

        void OnEnable()
        {
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        public void SetPosition(int i, float x, float y)
        {
            // The button starts 720 units to the right and eases to x over 0.36 s, each index
            // delayed a further 0.04 s (index 3 starts after 0.12 s); any running tween is stopped
            // first.
            rectTransform.localPosition = new Vector3(x + 720f, y, 0f);
            iTween.Stop(gameObject);
            var values = iTween.Hash("x", x, "islocal", true, "time", 0.36f, "delay", i * 0.04f, "easetype", iTween.EaseType.easeOutQuad);
            iTween.MoveTo(gameObject, values);
        }

        public void SetInformation(common.Party party, bool isSortieError = false)
        {
            this.party = party;
            this.partyID = party.id;
            this.partyIndex = party.party_index;
            this.partyStatus = party.status;

            RefreshLeader();

            // Each call adds another listener, so calling this overload twice makes one click run
            // OnClick_PartyButton twice; the bool overload refreshes without touching listeners.
            button.onClick.AddListener(() => OnClick_PartyButton());

            SetInformation(isSortieError);
        }

        public void SetInformation(bool isSortieError = false)
        {
            this.isSortieError = isSortieError;
            returnEndDate = null;
            returnDdate = null;
            routine = null;
            // Stops any previous countdown before deciding whether a new one is needed.
            StopAllCoroutines();

            // Status is reread from PartyDatabase, so it may differ from the party object stored
            // earlier.
            partyStatus = PartyDatabase.GetPartyData(partyID).status;

            ChangeBackgroundWithNumber();
            ChangeLabelImage(partyStatus);

            // Return parties only show the time text; the countdown runs only for Dungeon or Dead.
            if (partyStatus == common.Party.Status.Return)
            {
                SetDungeonInfo();
            }
            else if (partyStatus == common.Party.Status.Dungeon || partyStatus == common.Party.Status.Dead)
            {
                SetDungeonInfo();
                routine = updateTimeText();
                StartCoroutine(routine);
            }
            else
            {
                TimeText.gameObject.SetActive(false);
            }
        }

        public void RefreshLeader()
        {
            var leader = PartyDatabase.GetPartyLeader(partyID);
            var hasLeader = leader != null;
            CharacterImage.enabled = hasLeader;

            if (hasLeader)
            {
                CharacterImage.sprite = AssetBundleKeeper.GetCharaIcon(leader);
            }
        }

        private void ChangeBackgroundWithNumber()
        {
            // Dungeon status takes priority over a sortie error; both number arrays are indexed by
            // partyIndex.
            if (partyStatus == common.Party.Status.Dungeon)
            {
                bg.sprite = Background[1];
                NumberImage.sprite = NumberNormal[partyIndex];
            }
            else if (isSortieError)
            {
                bg.sprite = Background[2];
                NumberImage.sprite = NumberSortie[partyIndex];
            }
            else
            {
                bg.sprite = Background[0];
                NumberImage.sprite = NumberNormal[partyIndex];
            }
        }

        private void ChangeLabelImage(common.Party.Status status)
        {
            LabelImage.enabled = true;
            // Wait and any status not listed hide the label.
            switch (status)
            {
                case common.Party.Status.Dungeon:
                    LabelImage.sprite = Label[0];
                    break;
                case common.Party.Status.Return:
                    LabelImage.sprite = Label[1];
                    break;
                case common.Party.Status.Dead:
                    LabelImage.sprite = Label[2];
                    break;
                case common.Party.Status.Wait:
                default:
                    LabelImage.enabled = false;
                    break;
            }
        }

        private void SetDungeonInfo()
        {
            // Dates load once per refresh. If EndDate is earlier than Ddate, a notification with
            // the party name is scheduled at EndDate, otherwise a different one at Ddate, in each
            // case only when that moment is still in the future.
            if (returnDdate == null)
            {
                var data = DungeonDatabase.GetDatabaseEndDate(partyID);

                returnEndDate = data.EndDate;
                returnDdate = data.Ddate;

                dungeonId = data.mst_dungeon_id;

                if (data.EndDate.CompareTo(data.Ddate) < 0)
                {
                    if (data.EndDate.CompareTo(util.MonoSingleton<GameManager>.instance.GetCurrentDateTime()) > 0)
                        NotificationHelper.LocalPush(
                            def.defParty.GetPartyName(partyIndex) + "が全滅しました",
                            data.EndDate);
                }
                else
                {
                    if (data.Ddate.CompareTo(util.MonoSingleton<GameManager>.instance.GetCurrentDateTime()) > 0)
                        NotificationHelper.LocalPush(
                            def.defParty.GetPartyName(partyIndex) + "が帰還しました",
                            data.Ddate);
                }
            }

            TimeText.gameObject.SetActive(true);
        }

        private void OnClick_PartyButton()
        {
            // The lock on the shared select panel is set before any action, so further clicks are
            // ignored until it is released.
            if (partySelectPanel.isClickLock) return;
            util.MonoSingleton<AudioManager>.instance.PlaySE("se_0006", 0f);
            partySelectPanel.isClickLock = true;
            // The chosen party id is stored before either path, and both paths read the selection.
            util.MonoSingleton<GameManager>.instance.selectPartyID = partyID;

            if (partyStatus == common.Party.Status.Return ||
                partyStatus == common.Party.Status.Dead)
            {
                OnClick_ReturnAnimation();
            }
            else
            {
                OnClick_OpenPartyDetail();
            }
        }

        private void OnClick_ReturnAnimation()
        {
            // The beginner hint moves from sub step 1 to 2 only at progress 3 and only for the
            // party at index 0, and the allow object is hidden.
            if (PlayerPrefsHelper.BeginnerHintProgress == 3 &&
                BeginnerHint.subProgress == 1 &&
                partyIndex == 0)
            {
                BeginnerHint.subProgress = 2;
                allow.SetActive(false);
            }

            util.MonoSingleton<DialogManager>.instance.waitDialog.Connecting();
            var param = new send.send_DungeonFinish();
            util.MonoSingleton<HttpManager>.instance.Post<send.send_DungeonFinish>(URL.DUNGEON_FINISH, param, DungeonFinishCallback);
        }

        void DungeonFinishCallback(string json)
        {
            // The scene handles the finish response, using the dungeon id loaded by
            // SetDungeonInfo.
            myPageScene.ExecPartyReturn(json, dungeonId);
        }

        private void OnClick_OpenPartyDetail()
        {
            // The party detail path advances the hint at progress 2 instead of 3.
            if (PlayerPrefsHelper.BeginnerHintProgress == 2 &&
                BeginnerHint.subProgress == 1 &&
                partyIndex == 0)
            {
                BeginnerHint.subProgress++;
                allow.SetActive(false);
            }
            partySelectPanel.OnClick_PartyButton();
        }

        /// <summary>
        /// Each half second it shows the seconds until returnDdate. When that count reaches 0 and
        /// the end date is not earlier, the party is stored as Return; otherwise, once the end date
        /// passes, it is stored as Dead. Both outcomes clear the dates and routine, so OnEnable
        /// does not restart the coroutine.
        /// </summary>
        IEnumerator updateTimeText()
        {
            if (returnDdate == null) yield break;

            while (true)
            {
                if (returnDdate == null)
                {
                    yield return def.Time.WAIT_FOR_SECOND_0_5;
                }

                var rdd = ReturnDdate;
                TimeText.text = TimeSpan.FromSeconds(rdd).ToString();

                // With both dates set, this holds when the end date is at or after Ddate, meaning
                // the party reaches Ddate first.
                if (rdd == 0 && returnEndDate >= returnDdate)
                {
                    PartyDatabase.UpdateStatus(partyID, (int)common.Party.Status.Return);
                    partyStatus = common.Party.Status.Return;

                    TimeText.gameObject.SetActive(false);
                    returnEndDate = null;
                    returnDdate = null;

                    ChangeReturnStatus();

                    routine = null;
                    yield break;
                }

                var red = ReturnEndDate;

                // Reached only when the Return condition above did not hold, e.g. an end date
                // earlier than Ddate reaches 0 first.
                if (red == 0)
                {
                    PartyDatabase.UpdateStatus(partyID, (int)common.Party.Status.Dead);
                    partyStatus = common.Party.Status.Dead;

                    TimeText.gameObject.SetActive(false);
                    returnEndDate = null;
                    returnDdate = null;

                    ChangeBackgroundWithNumber();
                    ChangeLabelImage(partyStatus);

                    routine = null;
                    yield break;
                }

                yield return def.Time.WAIT_FOR_SECOND_0_5;
            }
        }

        /// <summary>
        /// Applies Return sprites using the current partyStatus for the background and an explicit
        /// Return label.
        /// </summary>
        public void ChangeReturnStatus()
        {
            ChangeBackgroundWithNumber();
            ChangeLabelImage(common.Party.Status.Return);
        }

        public void SetAllow(bool isShow)
        {
            allow.SetActive(isShow);
        }
    }
}
