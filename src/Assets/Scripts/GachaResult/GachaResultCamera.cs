/*
 * Sets the camera viewport at Awake so the aspect in aspectWidth and aspectHeight (1080 by 1920 by
 * default) fits any screen, with centred bars. For a 1080x2400 screen the height ratio 2.22
 * exceeds 1.78, which gives a rect height of 0.8 at y 0.1. For 1536x2048 the ratio 1.33 is
 * smaller, which gives a width of 0.75 at x 0.125.
 */
using UnityEngine;

public class GachaResultCamera : MonoBehaviour
{
    [SerializeField]
    private float aspectWidth = 1080;
    [SerializeField]
    private float aspectHeight = 1920;
    void Awake()
    {
        Camera cam = this.gameObject.GetComponent<Camera>();

        float targetAspectRatio = aspectHeight / aspectWidth;
        float currentAspectRatio = (float)Screen.height / (float)Screen.width;
        float widthRate;
        if (targetAspectRatio > currentAspectRatio)
        {
            widthRate = currentAspectRatio / targetAspectRatio;
            cam.rect = new Rect((1.0f - widthRate) * 0.5f, 0, widthRate, 1.0f);
        }
        else
        {
            widthRate = targetAspectRatio / currentAspectRatio;
            cam.rect = new Rect(0, (1.0f - widthRate) * 0.5f, 1.0f, widthRate);
        }
    }
}
