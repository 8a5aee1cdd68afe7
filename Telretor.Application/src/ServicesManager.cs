/*
 * Wraps ads, leaderboards, sharing and in-app purchases behind calls that each report a boolean
 * outcome through an action callback. Most calls show the loading screen first and call action
 * only inside the hide-loading callback. Promotion, leaderboards and sharing answer false at once
 * when Internet.Status reports no connection. Promotion and leaderboards also start a DOTween
 * timer with a fixed id that reports false on timeout. The service callback kills that timer by
 * id, so a reply that arrives first cancels it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Telretor;
using Telretor.Application;
using Telretor.Application.Managers;
using Telretor.Platform;

public static class ServicesManager
{
    public static void Initialize()
    {
        Subscribe();
    }

    static void Subscribe()
    {
        
    }
    
    static void Unsubscribe()
    {

    }
    
    /// <summary>
    /// action gets true after a SUCCESS or HIDE ad event, and false when offline or when no ad
    /// event arrives within five seconds.
    /// </summary>
    public static void ShowPromotion(Action<bool> action)
    {
        if (Internet.Status() == Telretor.Platform.Internet.Type.NONE)
        {
            action(false);
            return;
        }

        EventsManager.OnShowLoading(() =>
        {
            Ad.Fetch(Telretor.Platform.Ad.Type.VIDEO);
            Ad.Show(Telretor.Platform.Ad.Type.VIDEO, state =>
            {
                // Any ad event cancels the timeout, even one that is neither SUCCESS nor HIDE,
                // after which action is only called on a later SUCCESS or HIDE.
                DOTween.Kill("services.promotion");
                
                if (state != Telretor.Platform.Ad.EventType.SUCCESS && state != Telretor.Platform.Ad.EventType.HIDE)
                    return;

                EventsManager.OnHideLoading(() => action(true));
            });

            // On timeout the loading screen is hidden, action gets false and the video ad is
            // hidden.
            DOTween.Sequence().AppendInterval(5)
                .AppendCallback(() =>
                {
                    EventsManager.OnHideLoading(() =>
                    {
                        action(false);
                        Ad.Hide(Telretor.Platform.Ad.Type.VIDEO);
                    });
                }).SetId("services.promotion");
            
        });
    }

    public static void ShowIncentivized(Action<bool> action)
    {
        // The same action is handed both to RewardClass and to the Ad.Show callback below.
        RewardClass.init();
        RewardClass.myAction = action;
        RewardClass.showRewardVideo();
        Debug.LogError("我被调用了....");

        // Only SUCCESS and HIDE reach action; other states just hide the loading screen.
        Ad.Show(Telretor.Platform.Ad.Type.INCENTIVIZED, state =>
        {
            EventsManager.OnHideLoading(() =>
            {
                if (state == Telretor.Platform.Ad.EventType.SUCCESS)
                    action(true);
                else if (state == Telretor.Platform.Ad.EventType.HIDE)
                    action(false);
            });
        }, ApplicationManager.ToogleGame);
    }
    
    
    /// <summary>
    /// When Services.State() is true, the leaderboards open directly with no loading screen and
    /// action gets true at once; otherwise the reply is awaited for up to 15 seconds.
    /// </summary>
    public static void ShowLeaderboards(Action<bool> action)
    {
        if (Internet.Status() == Telretor.Platform.Internet.Type.NONE)
        {
            action(false);
            return;
        }

        if (Services.State())
        {
            Services.ShowLeaderboards(null);
            action(true);
            return;
        }

        EventsManager.OnShowLoading(() =>
        {
            // The returned status is ignored: any reply kills the timeout and reports true.
            Services.ShowLeaderboards(status =>
            {
                DOTween.Kill("services.leaderboards");
                EventsManager.OnHideLoading(() => action(true));
            });
            
            DOTween.Sequence().AppendInterval(15)
                .AppendCallback(() =>
                {
                    EventsManager.OnHideLoading(() => action(false));
                }).SetId("services.leaderboards");
            
        });
    }

    public static void MakeShare(Action<bool> action)
    {
        if (Internet.Status() == Telretor.Platform.Internet.Type.NONE)
        {
            action(false);
            return;
        }

        EventsManager.OnShowLoading(() =>
        {
            Media.SaveScreenshot();

            // Sharing starts two seconds after the screenshot is requested. The message counts
            // lastAvailable - 1 levels, so 12 gives "completed 11 levels", followed by the store
            // link.
            DOTween.Sequence().AppendInterval(2).AppendCallback(() =>
                Share.Picture(string.Format("OMG! I've completed {0} levels in #PenRun! Try to beat my result!\n{1}", LevelsManager.lastAvailable - 1, Settings_Parameters.GetStoreLink(Settings.GetInstance())), (state, service) =>
                    EventsManager.OnHideLoading(() =>
                    {
                        // Every share state other than NONE counts as success.
                        if (state != Share.State.NONE)
                            action(true);
                        else
                            action(false);
                    })));
        });
    }

    public static void Purchase(string index, Action<bool> action)
    {
        EventsManager.OnShowLoading(() => Purchases.Purchase(index, state =>
            EventsManager.OnHideLoading(() =>
            {
                // States other than SUCCESS, FAIL and CANCEL still go through OnHideLoading but
                // never call action.
                switch(state)
                {
                    case Purchases.State.SUCCESS:
                        action(true);
                        break;
                    case Purchases.State.FAIL:
                    case Purchases.State.CANCEL:
                        action(false);
                        break;
                }
            })));
    }

    public static void Restore(Action<bool> action)
    {
        EventsManager.OnShowLoading(() => Purchases.Restore(state =>
            EventsManager.OnHideLoading(() =>
            {
                // Same mapping as Purchase: only SUCCESS reports success.
                switch(state)
                {
                    case Purchases.State.SUCCESS:
                        action(true);
                        break;
                    case Purchases.State.FAIL:
                    case Purchases.State.CANCEL:
                        action(false);
                        break;
                }
            })));
    }
}
