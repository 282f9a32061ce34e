/*
 * Detects shakes from the accelerometer and invokes one registered callback at most once per
 * second. Update low-pass filters the acceleration and treats the difference from that running
 * average as the shake signal.
 */
using System;
using UnityEngine;

public class DeviceShakeGetter : MonoBehaviour
{
    public float accelerometerUpdateInterval = 1.0f / 60.0f;
    public float lowPassKernelWidthInSeconds = 1.0f;
    public float shakeDetectionThreshold = 2.0f;

    private Vector3 lowPassValue = Vector3.zero;
    private float lowPassFilterFactor;

    private Vector3 acceleration;
    private Vector3 deltaAcceleration;

    private float keepTime;

    private Action callback;

    void Start()
    {
        if (PlayerPrefsHelper.DeviceShake == 0)
            enabled = false;

        // With the defaults the factor is (1/60)/1, about 0.017, so the average moves under 2%
        // toward each new reading.
        this.lowPassFilterFactor = this.accelerometerUpdateInterval / this.lowPassKernelWidthInSeconds;
        // Squared once so Update can compare against sqrMagnitude without a square root; 2 becomes
        // 4.
        this.shakeDetectionThreshold *= this.shakeDetectionThreshold;
        this.lowPassValue = Input.acceleration;
    }

    public void SetCallback(Action callback)
    {
        this.callback = callback;
    }

    public void ShakeEmulate()
    {
        // コールバックが呼ばれないように時間だけ更新
        keepTime = Time.time;
    }

    void Update()
    {
        this.acceleration = Input.acceleration;
        this.lowPassValue = Vector3.Lerp(this.lowPassValue, this.acceleration, this.lowPassFilterFactor);
        this.deltaAcceleration = this.acceleration - this.lowPassValue;
        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
            CheckShake();
    }

    // シェイクチェック
    void CheckShake()
    {
        //反応の間隔チェック
        float timeDelta = Time.time - keepTime;
        // ShakeEmulate also resets keepTime, so real shakes within a second of it are ignored.
        if (timeDelta < 1.0f)
            return;
        keepTime = Time.time;

        if (callback != null)
            callback();
    }
}
