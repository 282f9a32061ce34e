/*
 * Snaps a horizontal ScrollRect to pages, one per child of content, with page p of n at normalized
 * x p/(n-1). A drag records its start page, event count and summed x movement. On release, a short
 * swipe past the distance threshold moves one page, and anything else settles on the nearest page.
 * The page buttons set the same target, and a coroutine eases toward it. When it arrives, the
 * coroutine updates the page toggle and arrow signs and raises OnFinishSnap.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class ScrollRectSnap : ScrollRect
{
    #region define

    /// <summary>
    /// Bounds that SetPageX clamps the normalized target to.
    /// </summary>
    const float SCROLL_MIN = 0.0f;
    const float SCROLL_MAX = 1.0f;

    #endregion define

    #region public variable

    [Header("Inspector")]
    [SerializeField] private RectTransform cell;
    /// <summary>
    /// Lerp rate per second; with 10 at 60 frames per second each frame covers about a sixth of the
    /// remaining gap.
    /// </summary>
    [SerializeField]
    private float smooth = 10f;
    // 以下を超えるドラッグ回数があった場合、強制移動させない
    [SerializeField] private int swipe_count_threshold = 5;
    /// <summary>
    /// Summed horizontal drag, in pixels, that a short swipe must exceed to change page.
    /// </summary>
    [SerializeField] private float swipe_move_threshold = 60.0f;
    [SerializeField] private ToggleGroup toggleGroup;
    [SerializeField] private Image scrollSingeLeft;
    [SerializeField] private Image scrollSingeRight;	
    #endregion public variable

    #region private variable

    /// <summary>
    /// Reset in OnBeginDrag and updated in OnDrag for the current drag only.
    /// </summary>
    int dragCount;
    float swipeMoveX;

    Vector2 targetPosition;

    /// <summary>
    /// A swipe moves one page from here, not from where the drag ended.
    /// </summary>
    int beginPage;
    /// <summary>
    /// Set when a page is chosen by index, so ChangeTogglePosition skips setting the toggle once.
    /// </summary>
    bool isToggle;

    #endregion private variable

    // ページチェンジ後のコールバック
    public delegate void FinishSnapCallback(int page);
    public event FinishSnapCallback OnFinishSnap;

    protected override void Start()
    {
        base.Start();
        // 現在位置を目標座標に設定
        this.targetPosition = this.normalizedPosition;
        this.ChangeScrollSign();
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        // スクロール初めに各種変数をリセットしている
        this.dragCount = 0;
        this.swipeMoveX = 0f;
        this.beginPage = this.GetPageX();
        // Cancels a running snap so it does not pull against the finger.
        this.StopAllCoroutines();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        // スクロール中の処理 各種変数を操作している
        ++this.dragCount;
        this.swipeMoveX += eventData.delta.x;
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // スクロール終了の処理 ここで経過時間とドラッグ量でページングさせるかどうかを判断
        if (this.dragCount <= this.swipe_count_threshold)
        {
            // A drag of few events counts as a swipe: a leftward total past the threshold goes to
            // the next page, a rightward one to the previous. Example: 5 children, start page 1, 3
            // events summing -80 give page 2 and target x 0.5.
            if (this.swipeMoveX < -this.swipe_move_threshold)
            {
                this.targetPosition = this.SetPageX(++this.beginPage);
            }
            else if (this.swipeMoveX > this.swipe_move_threshold)
            {
                this.targetPosition = this.SetPageX(--this.beginPage);
            }
            else
            {
                this.targetPosition = this.SearchSnapPositionX();
            }
        }
        else
        {
            // A long drag never jumps a page; it settles on the nearest one.
            this.targetPosition = this.SearchSnapPositionX();
        }
        this.StartCoroutine(this.MoveScrollPositionX());
    }

    /// <summary>
    /// Once within 0.002 of the target it jumps there exactly, so the equality test ends the loop.
    /// </summary>
    IEnumerator MoveScrollPositionX()
    {
        while (this.normalizedPosition != this.targetPosition)
        {
            if (Vector3.Distance(this.normalizedPosition, targetPosition) > 0.002f)
            {
                this.normalizedPosition = Vector3.Lerp(this.normalizedPosition, targetPosition, smooth * Time.deltaTime);
            }
            else
            {
                this.normalizedPosition = this.targetPosition;
            }
            yield return null;
        }

        this.ChangeTogglePosition();
        this.ChangeScrollSign();
        if(OnFinishSnap != null) OnFinishSnap(this.GetPageX());
    }

    /// <summary>
    /// Rounds the current position to the nearest page step. Example: 5 children and x 0.6 give
    /// round(2.4) = 2, so x 0.5. With one child the target x is 0, and in a non-horizontal rect x
    /// is kept; y is always kept.
    /// </summary>
    Vector2 SearchSnapPositionX()
    {
        // 現在のページの目標座標を探す
        float x = 0.0f;
        int maxPage = this.content.transform.childCount - 1;
        // ページネーションをする間隔を出している
        if (this.horizontal)
        {
            if (this.content.transform.childCount > 1)
            {
                x = Mathf.Round(this.horizontalNormalizedPosition * maxPage) / maxPage;
            }
        }
        else
        {
            x = this.normalizedPosition.x;
        }

        return new Vector2(x, this.normalizedPosition.y);
    }

    int GetPageX()
    {
        // ページ取得の処理
        int maxPage = this.content.transform.childCount - 1;
        // With one child maxPage is 0, so the page is always 0.
        return Mathf.RoundToInt(this.horizontalNormalizedPosition * maxPage);
    }

    /// <summary>
    /// Clamps a page into 0 to childCount-1.
    /// </summary>
    int CheckPageX(int page)
    {
        // ページのチェック
        int maxPage = this.content.transform.childCount - 1;

        if (page > maxPage)
        {
            page = maxPage;
        }
        else if (page < 0)
        {
            page = 0;
        }

        return page;
    }

    Vector2 SetPageX(int index)
    {
        // One child or none gives 0, avoiding a division by zero.
        float x = this.content.transform.childCount > 1 ? (float)this.CheckPageX(index) / (float)(this.content.transform.childCount - 1) : 0.0f;
        return new Vector2(this.CheckScrollPositionX(x), this.normalizedPosition.y);
    }

    float CheckScrollPositionX(float x)
    {
        // スクロール位置のチェック
        if (x > SCROLL_MAX)
        {
            x = SCROLL_MAX;
        }
        else if (x < SCROLL_MIN)
        {
            x = SCROLL_MIN;
        }

        return x;
    }

    #region public method

    public void OnClick_SetPage(int index)
    {
        this.isToggle = true;
        this.targetPosition = this.SetPageX(this.CheckPageX(index));
        this.StopAllCoroutines();
        this.StartCoroutine(this.MoveScrollPositionX());
    }

    public void OnClick_NextPage()
    {
        // The next page counts from the current rounded page and is clamped at the last.
        int page = this.GetPageX();
        this.targetPosition = this.SetPageX(this.CheckPageX(++page));
        this.StopAllCoroutines();
        this.StartCoroutine(this.MoveScrollPositionX());
    }

    public void OnClick_PrevPage()
    {
        int page = this.GetPageX();
        this.targetPosition = this.SetPageX(this.CheckPageX(--page));
        this.StopAllCoroutines();
        this.StartCoroutine(this.MoveScrollPositionX());
    }

    #endregion public method

    void ChangeTogglePosition()
    {
        if (this.toggleGroup == null || this.isToggle == true)
        {
            this.isToggle = false;
            return;
        }

        int page = this.GetPageX();
        // The toggle to turn on is the toggle group's child at the page index.
        Toggle t = this.toggleGroup.transform.GetChild(page).GetComponent<Toggle>();
        if (t != null) t.isOn = true;
    }

    void ChangeScrollSign()
    {
        if (this.scrollSingeLeft == null || this.scrollSingeRight == null) return;
        int page = this.GetPageX();
        // With one child, page 0 is also the last page; the first branch wins, so only the right
        // sign shows.
        if (page == 0)
        {
            this.scrollSingeLeft.enabled = false;
            this.scrollSingeRight.enabled = true;
        }
        else if(page == this.content.transform.childCount - 1)
        {
            this.scrollSingeLeft.enabled = true;
            this.scrollSingeRight.enabled = false;
        }
        else
        {
            this.scrollSingeLeft.enabled = true;
            this.scrollSingeRight.enabled = true;
        }
    }
}
