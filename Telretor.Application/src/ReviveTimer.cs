/*
 * Eight-second revive countdown: Update advances the elapsed time, drains two fill bars and shows
 * the whole seconds left, while a coroutine pulses the number once a second. Loading events pause
 * both, so time spent loading is not counted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Telretor;
using Telretor.Application;
using Telretor.Platform;
using Telretor.Application.Managers;
using System.Collections;
using Telretor.Entities;

public class ReviveTimer : MonoBehaviour
{
    public Image leftTimerLine;
    public Image rightTimerLine;
    public Telretor.Entities.Text timer;

    /// <summary>
    /// Seconds elapsed since StartTimer; it advances only while stop is false.
    /// </summary>
    float waitingTimer;
    bool stop;
    readonly float waitingTime = 8;

    public void Start()
    {
        EventsManager.ShowLoading += OnShowLoading;
        EventsManager.HideLoading += OnHideLoading;
    }

    void OnDestroy()
    {
        EventsManager.ShowLoading -= OnShowLoading;
        EventsManager.HideLoading -= OnHideLoading;
    }

    public void StartTimer()
    {
        waitingTimer = 0;
        timer.Sequence(Tweener_Scale.Scale(timer, 0.1, 1.2),
                       Tweener_Scale.Scale(timer, 0.21, 0));
        // The bars start empty, and the next Update sets them close to full.
        leftTimerLine.fillAmount = 0;
        rightTimerLine.fillAmount = 0;
        StartCoroutine("Timer");
    }

    void Update()
    {
        UpdateTimerValue();
    }

    void UpdateTimerValue()
    {
        if(!stop)
        {
            waitingTimer += Time.deltaTime;
            leftTimerLine.fillAmount = (1 - waitingTimer / waitingTime);
            rightTimerLine.fillAmount = (1 - waitingTimer / waitingTime);
            // Rounds up and never shows less than 1, e.g. 2.3 s elapsed shows 6, and 8 s or more
            // still shows 1.
            timer.SetText(Mathf.Clamp(Mathf.CeilToInt(waitingTime - waitingTimer), 1, 100).ToString());
        }
    }

    public void OnShowLoading(Action action)
    {
        stop = true;
    }

    public void OnHideLoading(Action action)
    {
        stop = false;
    }

    IEnumerator Timer()
    {
        for (int i = 0; i < 7; i++)
        {
            if (stop)
            {
                // Repeats this step while paused, so the seven pulses take seven unpaused seconds.
                i--;
            }
            else
            {
                timer.Sequence(Tweener_Scale.Scale(timer, 0.1, 1.2),
                               Tweener_Scale.Scale(timer, 0.21, 1));
            }

            yield return new WaitForSeconds(1);

        }
    }

}
