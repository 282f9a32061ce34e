/*
 * Lays out one button per party in a horizontally scrolling row and runs the hand-off with the
 * detail panel. Tapping the selected party slides its button down and then opens the detail panel.
 * When the detail panel closes, Open slides that button back and refreshes sortie errors and
 * leaders. A device shake resets the scroll and toggles the row between party-index order and
 * return-time order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using util;
using def;
using common;

namespace MyPage{
	public class MyPagePartySelectPanel : MonoBehaviour
	{
		/// <summary>
		/// Row layout: button i sits at x = 80 + i*136, y = -40, so the button with i = 9 lands at
		/// x = 1304.
		/// </summary>
		private const int BASE_X = 80;
		private const int BASE_Y = -40;
		private const int SPACE_X = 136;

		[Header("Inspectors")]
		[SerializeField]
		private MyPageScene myPageScene = null;
		[SerializeField]
		private MyPagePartyDetailPanel partyDetailPanel = null;
		[SerializeField]
		private ScrollRect ScrollView = null;
		[SerializeField]
		private HorizontalLayoutGroup horizontalLayoutGroup = null;
		[SerializeField]
		private ContentSizeFitter contentSizeFitter = null;
		[SerializeField]
		private DeviceShakeGetter deviceShakeGetter = null;
		[Header("Prefabs")]
		[SerializeField]
		private MyPagePartyButton PartyButton = null;

		float partyButtonY;
		/// <summary>
		/// Shake sorting changes the order of this list, so lookups go through partyID or
		/// partyIndex rather than list position.
		/// </summary>
		List<MyPagePartyButton> myPagePartyButtons = new List<MyPagePartyButton>();

		/// <summary>
		/// 0 means party-index order, 1 means return-time order.
		/// </summary>
		int shakeStatus = 0;

		public bool isClickLock = false;

		void Start()
		{
			deviceShakeGetter.SetCallback(OnShake);
		}

		/// <summary>
		/// Rebuilds all ten buttons from scratch. They are created from index 9 down to 0, so the
		/// list starts out in reverse index order.
		/// </summary>
		public void RefreshParty()
		{
			isClickLock = false;
		
			DestroyPartyButtons();

			common.Party[] parties = PartyDatabase.GetPartyDatas();
			bool[] sortieErrors = PartyDatabase.GetSortieErrors();

			// ボタン表示
			for(int i=9; i>=0; --i)
			{
				var mpb = ExtensionTransform.InstantiateChild<MyPagePartyButton>(
					ScrollView.content.transform, 
					PartyButton.gameObject
				);

				myPagePartyButtons.Add(mpb);

				mpb.SetPosition(i, BASE_X + (i*SPACE_X), BASE_Y);

				var party = parties[i];
				mpb.name = PartyButton.name + party.id;
				mpb.SetInformation(party, sortieErrors[i]);

				// ゲームへの誘導「部隊を準備しましょう」
				if(PlayerPrefsHelper.BeginnerHintProgress == (int)BeginnerHint.Progress.Set && BeginnerHint.subProgress == 1 && i == 0)
				{
					// Both hint stages put the guidance arrow on party 0 only.
					mpb.SetAllow(true);
				}

				// ゲームへの誘導「出陣しましょう」
				if(PlayerPrefsHelper.BeginnerHintProgress == (int)BeginnerHint.Progress.SortieButton && BeginnerHint.subProgress == 1 && i == 0)
				{
					mpb.SetAllow(true);
				}
			}
		}

		/// <summary>
		/// Relies on GameManager.selectPartyID already holding the tapped party. The matching
		/// button drops to y -540 in 0.28 s, and the oncomplete target makes iTween call this
		/// panel's OnCompleteAnime, which opens the detail panel.
		/// </summary>
		public void OnClick_PartyButton()
		{
			for(int i=0; i<myPagePartyButtons.Count; ++i)
			{
				var mpb = myPagePartyButtons[i];

				if(mpb.partyID == MonoSingleton<GameManager>.instance.selectPartyID)
				{
					var param = iTween.Hash(
						"y", -540,
						"islocal", true,
						"time", 0.28f,
						"easetype", iTween.EaseType.easeInQuad,
						"oncomplete", "OnCompleteAnime",
						"oncompletetarget", gameObject
					);

					iTween.MoveTo(mpb.gameObject, param);
					break;
				}
			}
		}

		void OnCompleteAnime()
		{
			partyDetailPanel.Open();
		}

		public void Open()
		{
			gameObject.SetActive(true);
			isClickLock = false;
		
			myPageScene.ChangeLeader(false);

			bool[] sortieErrors = PartyDatabase.GetSortieErrors();

			// 出勤可能状態を更新
			for(int i=0; i<myPagePartyButtons.Count; ++i)
			{
				var mpb = myPagePartyButtons[i];
				// sortieErrors is indexed by partyIndex, not by loop position, because shaking may
				// have reordered the list.
				mpb.SetInformation(sortieErrors[mpb.partyIndex]);

				if(mpb.partyID == MonoSingleton<GameManager>.instance.selectPartyID)
				{
					var param = iTween.Hash(
						"y", BASE_Y,
						"islocal", true,
						"time", 0.22f,
						"easetype", iTween.EaseType.easeOutQuad,
						"oncomplete", "OnCompleteAnime2",
						"oncompletetarget", gameObject
					);

					iTween.MoveTo(mpb.gameObject, param);
				}
			}

			for(int i=0; i<myPagePartyButtons.Count; ++i)
			{
				myPagePartyButtons[i].RefreshLeader();
			}

			if(PlayerPrefsHelper.BeginnerHintProgress == 2)
			{
				BeginnerHint.subProgress = 1;
				// Hint stage 2 resets the sub-step to 1 and puts the arrow back on party 0.
				myPagePartyButtons.Find(b => b.partyIndex == 0).SetAllow(true);
			}
		}

		void OnCompleteAnime2()
		{
		}
			

		public void Close()
		{
			gameObject.SetActive(false);
		}

		void DestroyPartyButtons()
		{
			for(int i=0; i<myPagePartyButtons.Count; ++i)
			{
				myPagePartyButtons[i].gameObject.Destroy();
			}

			myPagePartyButtons.Clear();
		}

		/// <summary>
		/// shakeStatus cycles 0→1→0. The first shake sorts by return time and the second sorts back
		/// by index; then each button is repositioned by its new list position.
		/// </summary>
		void OnShake()
		{
			ScrollView.horizontalNormalizedPosition = 0f;

			shakeStatus++;
			if(shakeStatus > 1)
				shakeStatus = 0;
			
			switch(shakeStatus)
			{
			case 0:
				myPagePartyButtons.Sort(SortPartyIndex);
				break;
			case 1:
				myPagePartyButtons.Sort(SortReturnTime);
				break;
			default:
				break;
			}

			for(int i=0; i<myPagePartyButtons.Count; ++i)
			{
				myPagePartyButtons[i].SetPosition(i, BASE_X + (i * SPACE_X), BASE_Y);
			}
		}

		int SortPartyIndex(MyPagePartyButton a, MyPagePartyButton b)
		{
			return a.partyIndex.CompareTo(b.partyIndex);
		}

		int SortReturnTime(MyPagePartyButton a, MyPagePartyButton b)
		{
			// Ties in return time fall back to party index so equal buttons keep a fixed order,
			// since List.Sort is not stable.
			var compareResult = a.SortReturn.CompareTo(b.SortReturn);

			// 帰還時間が同じの場合はインデックスで並び替え
			if(compareResult == 0)
			{
				compareResult = a.partyIndex.CompareTo(b.partyIndex);
			}
			
			return compareResult;
		}

		int SortReturn(MyPagePartyButton a, MyPagePartyButton b)
		{
			var compareResult = a.SortReturn.CompareTo(b.SortReturn);
			if(compareResult == 0)
			{
				compareResult = a.partyIndex.CompareTo(b.partyIndex);
			}

			return compareResult;
		}
	}
}
