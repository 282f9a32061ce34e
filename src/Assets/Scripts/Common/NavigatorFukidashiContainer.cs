using UnityEngine;

public class NavigatorFukidashiContainer : MonoBehaviour
{
    const float GRAVITY = -360;
    const float hopY1 = 80;
    const float hopY2 = 40;

    [SerializeField]
    private RectTransform target;

    private int status = 0; // 0:初期状態 1:ボヨンボヨン1回目 2:ボヨンボヨン2回目

    private float defaultY = 0;
    private float ny = 0;
    private float dy = 0;

    void Start()
    {

    }

    public void Hopping()
    {
        if (status > 0) return;
        status = 1;
        this.defaultY = target.localPosition.y;
        ny = this.defaultY;
        dy = hopY1;
    }

    void Update()
    {
        if (status == 0) { return; }
        dy += GRAVITY * Time.deltaTime;
        ny += 1f * dy * Time.deltaTime;

        if (status == 1 && ny <= this.defaultY)
        {
            status = 2;
            ny = this.defaultY;
            dy = hopY2;
        } else if (status == 2 && ny <= this.defaultY)
        {
            status = 0;
            ny = this.defaultY;
            dy = 0;
        }
        target.SetPositionY(ny, true);
    }
}
