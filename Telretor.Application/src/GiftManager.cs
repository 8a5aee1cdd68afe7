/*
 * Runs a saved countdown to the next gift. OpenGift stores openTime in PlayerPrefs. Each frame
 * measures Times.Now() against it, and once the gap passes timeToGift the class raises the
 * gift-ready event and sets gift until the next OpenGift call.
 */
using Telretor.Application;
using Telretor;

public class GiftManager
{
    private static int openTime;
    private static int elapsedTime;
    public static bool gift;
    public static void Initialize()
    {
        EventsManager.Update += Update;
        // With no stored key, openTime is 0, so the first elapsed value equals Times.Now().
        openTime = UnityEngine.PlayerPrefs.GetInt("GiftOpenTime");
    }

    private static void Update()
    {
        // Once ready, the timer stops updating until OpenGift clears the flag, so GetElapsedTime
        // holds its last value.
        if (!gift) 
        {
            elapsedTime = Times.Now() - openTime;
            // The check is strictly greater: with openTime 1000, a Now of 1900 gives 900 and
            // waits, while 1901 fires.
            if (elapsedTime > timeToGift)
            {
                EventsManager.OnGiftReady();
                gift = true;

            }
        }
    }

    public static void OpenGift()
    {
        openTime = Times.Now();

        gift = false;
        UnityEngine.PlayerPrefs.SetInt("GiftOpenTime", openTime);
        StatesManager.ChangeState(StatesManager.State.GIFT);
    }

    public static int GetElapsedTime()
    {
        return elapsedTime;
    }

    public static int GetOpenTime()
    {
        return openTime;
    }
    
    public static int GetTimeToGift()
    {
        return timeToGift;
    }

    private static int timeToGift = 900;
}
