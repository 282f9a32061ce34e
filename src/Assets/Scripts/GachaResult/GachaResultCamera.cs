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

        float targetaspectRatio = aspectHeight / aspectWidth;
        float currentaspectRatio = (float)Screen.height / (float)Screen.width;
        float widthRate;
        if (targetaspectRatio > currentaspectRatio)
        {
            widthRate = currentaspectRatio / targetaspectRatio;
            cam.rect = new Rect((1.0f - widthRate) * 0.5f, 0, widthRate, 1.0f);
        }
        else
        {
            widthRate = targetaspectRatio / currentaspectRatio;
            cam.rect = new Rect(0, (1.0f - widthRate) * 0.5f, 1.0f, widthRate);
        }
    }
}
