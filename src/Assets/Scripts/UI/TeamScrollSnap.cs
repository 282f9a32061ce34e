/*
 * Snaps a horizontal ScrollRect to evenly spaced pages and keeps a ToggleGroup indicator in step.
 * While a drag is in progress, isDrag keeps Update from moving the scroll. On release,
 * SearchSnapPosition picks the nearest page as targetPosition. Update then eases toward that page
 * and lands on it exactly once the distance is within 0.002, updating the toggle at that point.
 * SetPageX lets other code choose a page directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TeamScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

	[SerializeField]
	private GameObject content;

	private ScrollRect scrollRect;

	[SerializeField]
	private GameObject team;

	[SerializeField]
	private ToggleGroup toggleGroup;

	private int count = 1;

	#region 横スクロール
	private int horizontalPages; // ページ数
	#endregion

	[SerializeField]
	private float smooth = 10.0f;
	
	private Vector2 targetPosition;
	
	private bool isDrag;

	private int prevPage;

	private const float SCROLL_MIN = 0.0f;
	private const float SCROLL_MAX = 1.0f;

	void Start () {
		scrollRect = GetComponent<ScrollRect>();
		count = scrollRect.content.transform.childCount;
		// Pages sit between the content children: 5 children give 4 gaps, so the pages are at 0,
		// 0.25, 0.5, 0.75 and 1.
		horizontalPages = count - 1;
	}

	void Update() {
		// Easing runs only when not dragging, so the user's drag is never overridden.
		if (isDrag == false && scrollRect.normalizedPosition != targetPosition) {
			if ( (Vector2.Distance(scrollRect.normalizedPosition, targetPosition) > 0.002f)) {
				scrollRect.normalizedPosition = Vector2.Lerp(scrollRect.normalizedPosition, targetPosition, this.smooth * Time.deltaTime);
			} else {
				scrollRect.normalizedPosition = targetPosition;
				ChangeTogglePosition();
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData) {
		this.isDrag = true;
	}

	public void OnEndDrag(PointerEventData eventData) {
		this.isDrag = false;
		this.targetPosition = this.SearchSnapPosition();
		ChangeTogglePosition();
	}
	
	private Vector2 SearchSnapPosition() {
		var to = new Vector2(0, 0);

		if (scrollRect.horizontal) { // 横スクロール
			if (horizontalPages > 0) {
				// Rounds to the nearest page: 0.6 * 4 = 2.4 rounds to 2, which gives 0.5. The
				// returned y is always 0.
				to.x = (Mathf.Round(scrollRect.horizontalNormalizedPosition * horizontalPages) / horizontalPages);
			}
		} else {
			to.x = scrollRect.normalizedPosition.x;
		}
		return to;
	}

	private float CheckPositionX(float x) {
		if (x > SCROLL_MAX) {
			x = SCROLL_MAX;
		} else if (x < SCROLL_MIN) {
			x = SCROLL_MIN;
		}
		return x;
	}

	public void SetPageX(int index) {
		// Index 3 with 4 gaps gives 0.75, and the result is clamped to the range 0 to 1.
		this.targetPosition.x = CheckPositionX((float)index / (float)horizontalPages);
	}

	private int GetTogglePosition() {
		return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * horizontalPages);
	}

	private void ChangeTogglePosition() {
        if (toggleGroup != null) {
            var page = GetTogglePosition();
            // A toggle is switched only when the page changes, and the toggle group's child order
            // must match the page order.
            if(prevPage != page) {
                var toggle = toggleGroup.transform.GetChild(page).GetComponent<Toggle>();
                if (toggle != null) {
                    toggle.isOn = true;
                    prevPage = page;
                }
            }
        }
	}
}
