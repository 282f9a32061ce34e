/*
 * Makes a RectTransform do two shrinking hops on Y, integrated each frame under constant gravity.
 * Hopping starts the motion from the current Y and is ignored while a hop is running.
 */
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
    private float currentY = 0;
    private float velocityY = 0;

    void Start()
    {

    }

    public void Hopping()
    {
        if (status > 0) return;
        status = 1;
        this.defaultY = target.localPosition.y;
        currentY = this.defaultY;
        velocityY = hopY1;
    }

    void Update()
    {
        if (status == 0) { return; }
        velocityY += GRAVITY * Time.deltaTime;
        // Example: the first hop at 80 units per second against gravity 360 peaks about 8.9 units
        // up and lands after about 0.44 seconds, then the second hop at 40 peaks near 2.2.
        currentY += 1f * velocityY * Time.deltaTime;

        if (status == 1 && currentY <= this.defaultY)
        {
            status = 2;
            currentY = this.defaultY;
            velocityY = hopY2;
        } else if (status == 2 && currentY <= this.defaultY)
        {
            status = 0;
            currentY = this.defaultY;
            velocityY = 0;
        }
        target.SetPositionY(currentY, true);
    }
}
