/*
 * A button for one normal dungeon series on the map. SetInformation locks or unlocks it, greys the
 * title and level image when locked, and shows the medal icon only when the series percent from
 * koukenPointBase is exactly 1.0. A click on an interactable button notifies the normal dungeon
 * panel and then zooms the map to the series. OnEnable and OnDisable show and hide the allow
 * object for one beginner hint step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using def;
using util;

namespace BattleField
{
public class BattleFieldNormalDungeonSeriesButton : MonoBehaviour, IPointerClickHandler
    {
		[SerializeField,Header("Inspector")]		 	
		private BattleFieldMapNormalDungeonPanel normalDungeonPanel;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private BattleFieldMapZoom mapZoom;

        [SerializeField]	private Button button;
		[SerializeField]	private Image level;
		[SerializeField]	private Text title;
		[SerializeField]	private GameObject medalIcon;
        [SerializeField]	private GameObject allow;
        public int num;
		public int series_id;
		public string series_name;

		// Use this for initialization
		void Start () 
		{	

		}

		public void SetInformation(bool isLock )
		{
			button.interactable = !isLock;

			if( isLock ){
				Color lockColor = GameSystem.COLOR_GREY_DOWN; 
				title.color = lockColor;
				level.color = lockColor;
			}

            //メダル獲得チェック
            float seriesPer = GameManager.instance.koukenPointBase.GetSeriesPercent(series_id);
            // An exact float compare: 0.99 still hides the medal.
            medalIcon.SetActive(seriesPer == 1.0f);
        }

		public void OnPointerClick(PointerEventData eventData)
		{	
			if( !button.interactable ){
				return;	
			}
            normalDungeonPanel.OnClick_NormalDungeonButton(this);
            // Series 2001 reaches the panel but gets no map zoom.
            if (series_id != 2001)
            {
                mapZoom.ZoomIn(series_id);
            }
        }
        public void SetAllow(bool isShow)
        {
            allow.SetActive(isShow);
        }

        void OnEnable()
        {
            // Shown only at hint progress 2, sub-progress 3, on series 1001; the null check covers
            // an unassigned allow object.
            if (PlayerPrefsHelper.BeginnerHintProgress==2 && BeginnerHint.subProgress == 3 && series_id == 1001 && allow != null)
            {
                allow.SetActive(true);
            }

        }
        void OnDisable()
        {
            // Hidden on disable so that the hint doesn't linger when the button is enabled again
            // outside that step.
            if (allow != null)
            {
                allow.SetActive(false);
            }

        }
    }

}
