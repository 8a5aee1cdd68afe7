/*
 * Gift button that switches between a ready view (spine animation) and a waiting view (static
 * image plus countdown), driven by GiftManager.gift and by the GiftReady and GiftCollect events.
 * Each Update event rewrites the countdown, and GiftCollect opens a ready gift and moves the app
 * to the GIFT state.
 */
using UnityEngine;
using DG.Tweening;
using Telretor;
using Telretor.Application;

public class Gift : Telretor.Application.Entities.Entity
{
    public GameObject spine;
    public GameObject image;
    public Telretor.Entities.Text text;

    public Gift() {}

    public void StartGift()
    {
        if (GiftManager.gift)
        {
            image.SetActive(false);
            spine.SetActive(true);
            text.gameObject.SetActive(false);
        }
        else
        {
            image.SetActive(true);
            spine.SetActive(false);
            text.gameObject.SetActive(true);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        EventsManager.GiftReady += OnGiftReady;
        EventsManager.Update += OnUpdate;
        EventsManager.GiftCollect += OnGiftCollect;
    }

    void OnGiftReady()
    {
        image.SetActive(false);
        spine.SetActive(true);
        text.gameObject.SetActive(false);
    }

    void OnGiftCollect()
    {
        image.SetActive(true);
        spine.SetActive(false);
        text.gameObject.SetActive(true);
    }

    void OnUpdate()
    {
        // Shows the time left until the open time plus the gift delay as two-digit minutes and
        // seconds, e.g. 3 and 7 give 03:07.
        text.SetData(string.Format("{0:00}:{1:00}", Times.MinutesLeft(GiftManager.GetOpenTime() + GiftManager.GetTimeToGift()), Times.SecondsLeft(GiftManager.GetOpenTime() + GiftManager.GetTimeToGift())));
    }

    public void GiftCollect()
    {
        // Does nothing unless a gift is ready.
        if(GiftManager.gift)
        {
            GiftManager.OpenGift();
            image.SetActive(true);
            spine.SetActive(false);
            text.gameObject.SetActive(true);
            StatesManager.ChangeState(StatesManager.State.GIFT);
        }
    }
}
