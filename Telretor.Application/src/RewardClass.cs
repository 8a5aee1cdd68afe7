/*
 * Bridges rewarded-video requests to a static method on an Android Java class and hands the
 * outcome back to a stored callback. init creates a host GameObject only when no instance is
 * registered; Start and Update keep mInstance and the object name pointing at the running
 * component. showRewardAd records an EventType callback in myAction2 before making the Java call.
 * giveReward and rewardFail each take the pending bool callback in myAction, clear it, then invoke
 * it with true or false, so one request is answered at most once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EventType = Telretor.Platform.Ad.EventType;

[AddComponentMenu("NGUI/Internal/AMenu")]
public class RewardClass : MonoBehaviour
{

    #region 回调
    /// <summary>
    /// Shared handle to the live component; init, Start and Update all write it, and init creates a
    /// new object only while it reads null.
    /// </summary>
    public static RewardClass mInstance;


    /// <summary>
    /// Pending bool callback; it is cleared before being invoked, so a second giveReward or
    /// rewardFail with no new request does nothing.
    /// </summary>
    public static Action<bool> myAction;
    public static void LogString(string text)
    {
        Debug.LogError(text);
    }

    public static void showRewardVideo()
    {
        // The using block disposes the Java class reference once the static call returns.
        using (AndroidJavaClass reviewGuide = new AndroidJavaClass("com.google.littleDog.ReviewGuide"))
        {
            object[] arguments = new object[2];
            // Boxed as long and int, so the values cross to Java with those primitive types.
            arguments[0] = 200L;
            arguments[1] = 1;
            reviewGuide.CallStatic("postShowReviewGuide", arguments);
        }
    }

    public void Start()
    {
        name = "RewardUtils";
        mInstance = this;
        LogString("my class start");
    }

    public void Update()
    {
        // Runs every frame, so if two components exist, mInstance ends each frame on whichever one
        // updated last.
        name = "RewardUtils";
        mInstance = this;
    }

    public static Action<EventType> myAction2;

    public static void init()
    {
        // Unity's overloaded equality reports a destroyed component as null, so a destroyed
        // instance is recreated here.
        if (mInstance == null)
        {
            var go = new GameObject("RewardUtils");
            mInstance = go.AddComponent<RewardClass>();

            Debug.LogError("初始化完成....");
        }
    }

    public void giveReward()
    {
        if (myAction != null)
        {
            // Each answer reaches its own caller once; a later video must not pay it again.
            Action<bool> action = myAction;
            myAction = null;
            action(true);
        }
    }

    public static void showRewardAd(Action<EventType> action)
    {

        Debug.LogError("我们自己的类被调用了");
        // Overwrites any earlier callback; only the most recent request's callback is kept.
        myAction2 = action;

        using (AndroidJavaClass reviewGuide = new AndroidJavaClass("com.google.littleDog.ReviewGuide"))
        {
            object[] arguments = new object[2];
            arguments[0] = 200L;
            arguments[1] = 1;
            reviewGuide.CallStatic("postShowReviewGuide", arguments);
        }
    }

    public void rewardFail()
    {
        if (myAction != null)
        {
            // Each answer reaches its own caller once; a later video must not pay it again.
            Action<bool> action = myAction;
            myAction = null;
            action(false);
        }
    }

    #endregion
}
