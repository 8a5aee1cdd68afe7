/*
 * A static publish/subscribe hub: other code attaches handlers to the public static events, and
 * the matching On* method raises an event only when at least one handler is attached, doing
 * nothing otherwise. C# lets only the declaring class invoke an event, so these On* methods are
 * the one way for outside code to fire them. Every raise is synchronous: handlers run on the
 * caller's thread, in subscription order, before the On* method returns. An exception thrown by
 * one handler reaches the caller and skips the handlers after it. Because the events are static,
 * each keeps its subscribers reachable until they remove themselves with -=.
 */
namespace Telretor.Application
{
    public static class EventsManager
    {
        /// <summary>
        /// Update has no arguments and fires once for each call to OnUpdate, so the cost of its
        /// handlers is paid at whatever rate callers invoke that method.
        /// </summary>
        public static event System.Action Update;
        public static event System.Action CurrencyChange;
        public static event System.Action ScoreAdd;
        /// <summary>
        /// ControlChanged carries the single float that OnControlChanged names xCoordinate,
        /// forwarded exactly as given with no clamping or conversion.
        /// </summary>
        public static event System.Action<float> ControlChanged;
        /// <summary>
        /// LevelComplete and PlayerFinishedLevel share the (stars, progressPercents) signature but
        /// are independent. Raising one through its On* method never raises the other, so a
        /// listener that needs both must subscribe to both.
        /// </summary>
        public static event System.Action<int, int> LevelComplete;
        public static event System.Action CoinCollected;
        public static event System.Action DropCollected;
        public static event System.Action MarkerTouchedObstacle;
        public static event System.Action MarkerFellIntoHole;
        /// <summary>
        /// The lose reason is passed through unchanged. MarkerTouchedObstacle and
        /// MarkerFellIntoHole are separate events, and none of the raisers here fires PlayerLose on
        /// their behalf.
        /// </summary>
        public static event System.Action<Marker.LoseReason> PlayerLose;
        /// <summary>
        /// ItemSelected receives the item reference exactly as passed to OnItemSelected, null
        /// included, since only the event field is checked.
        /// </summary>
        public static event System.Action<Application.Managers.ItemsManager.DBItem> ItemSelected;
        public static event System.Action PointCollected;
        public static event System.Action RandomItem;
        public static event System.Action GiftReady;
        public static event System.Action GiftCollect;
        /// <summary>
        /// PlayerTouchedDashLine carries the int that its raiser names
        /// perfectModeDashLinesCollected, while PlayerLeftDashLine carries nothing.
        /// </summary>
        public static event System.Action<int> PlayerTouchedDashLine;
        public static event System.Action PlayerLeftDashLine;
        public static event System.Action<string> SpineEvent;
        public static event System.Action<int, int> PlayerFinishedLevel;
        public static event System.Action PlayerStartedPerfectMode;
        public static event System.Action PlayerBrokePerfectMode;
        public static event System.Action LevelShare;
        public static event System.Action ReviveSuccess;
        public static event System.Action<Line> PerfectModeNodePulsation;
        public static event System.Action NoInkBlink;

        /// <summary>
        /// Each raiser follows one pattern: test the event field for null, which is its value when
        /// no handler is attached, then invoke it with the given arguments.
        /// </summary>
        public static void OnNoInkBlink() { if (NoInkBlink != null) NoInkBlink(); }
        public static void OnPerfectModeNodePulsation(Line line) { if (PerfectModeNodePulsation != null) PerfectModeNodePulsation(line); }
        public static void OnReviveSuccess() { if (ReviveSuccess != null) ReviveSuccess(); }
        public static void OnLevelShare() { if (LevelShare != null) LevelShare(); }
        public static void OnPlayerStartedPerfectMode() { if (PlayerStartedPerfectMode != null) PlayerStartedPerfectMode(); }
        public static void OnPlayerBrokePerfectMode() { if (PlayerBrokePerfectMode != null) PlayerBrokePerfectMode(); }
        public static void OnPlayerFinishedLevel(int stars, int progressPercents) { if (PlayerFinishedLevel != null) PlayerFinishedLevel(stars, progressPercents); }
        public static void OnSpineEvent(string name) { if (SpineEvent != null) SpineEvent(name); }

        public static void OnPlayerTouchedDashLine(int perfectModeDashLinesCollected) { if (PlayerTouchedDashLine != null) PlayerTouchedDashLine(perfectModeDashLinesCollected); }
        public static void OnPlayerLeftDashLine() { if (PlayerLeftDashLine != null) PlayerLeftDashLine(); }
        public static void OnGiftCollect() { if (GiftCollect != null) GiftCollect(); }
        public static void OnGiftReady() { if (GiftReady != null) GiftReady(); }
        /// <summary>
        /// OnRandomItem is the only raiser with a second condition. RandomItem fires only when it
        /// has handlers and ItemsManager.Random is also true, so a call while that flag is false
        /// does nothing. Because of the &amp;&amp; order, the flag is read only when a handler
        /// exists.
        /// </summary>
        public static void OnRandomItem() { if (RandomItem != null && Application.Managers.ItemsManager.Random) RandomItem(); }
        public static void OnPointCollected() { if (PointCollected != null) PointCollected(); }
        public static void OnPlayerLose(Marker.LoseReason loseReason) { if (PlayerLose != null) PlayerLose(loseReason); }
        public static void OnMarkerTouchedObstacle() { if (MarkerTouchedObstacle != null) MarkerTouchedObstacle(); }
        public static void OnMarkerFellIntoHole() { if (MarkerFellIntoHole != null) MarkerFellIntoHole(); }
        public static void OnItemSelected(Application.Managers.ItemsManager.DBItem item) { if (ItemSelected != null) ItemSelected(item); }
        public static void OnDropCollected() { if (DropCollected != null) DropCollected(); }
        public static void OnCoinCollected() { if (CoinCollected != null) CoinCollected(); }
        public static void OnLevelComplete(int stars, int progressPercents) { if (LevelComplete != null) LevelComplete(stars, progressPercents); }
        public static void OnControlChanged(float xCoordinate) { if (ControlChanged != null) ControlChanged(xCoordinate); }
        public static void OnScoreAdd() { if (ScoreAdd != null) ScoreAdd(); }
        public static void OnCurrencyChange() { if (CurrencyChange != null) CurrencyChange(); }
        public static void OnUpdate() { if (Update != null) Update(); }

        /// <summary>
        /// The second group of events is raised the same null-checked way. Most take no arguments,
        /// while Reward and SpineScreen take an int.
        /// </summary>
        public static event System.Action Reset;
        public static event System.Action Lose;
        public static event System.Action Pause;
        public static event System.Action Resume;
        public static event System.Action Loading;
        public static event System.Action Menu;
        public static event System.Action Game;
        public static event System.Action Finish;
        public static event System.Action Settings;
        public static event System.Action Revive;
        public static event System.Action Store;
        public static event System.Action Levels;
        public static event System.Action Tutorial;
        public static event System.Action GameOver;
        public static event System.Action NewMarker;
        public static event System.Action Complete;
        public static event System.Action Gift;
        public static event System.Action<int> Reward;
        /// <summary>
        /// StateChanged passes the new state first and the previous state second, matching
        /// OnStateChanged(state, previousState). Handlers that compare the two must keep that
        /// order.
        /// </summary>
        public static event System.Action<StatesManager.State, StatesManager.State> StateChanged;
        public static event System.Action<int> SpineScreen;

        /// <summary>
        /// The index is forwarded unchanged, with no range check here, so any bounds handling
        /// belongs to the subscribers.
        /// </summary>
        public static void OnSpineScreen(int index) { if (SpineScreen != null) SpineScreen(index); }
        public static void OnReward(int reward) { if (Reward != null) Reward(reward); }
        public static void OnGift() { if (Gift != null) Gift(); }
        public static void OnComplete() { if (Complete != null) Complete(); }
        public static void OnNewMarker() { if (NewMarker != null) NewMarker(); }
        public static void OnTutorial() { if (Tutorial != null) Tutorial(); }
        public static void OnStateChanged(StatesManager.State state, StatesManager.State previousState) { if (StateChanged != null) StateChanged(state, previousState); }
        public static void OnGameOver() { if (GameOver != null) GameOver(); }
        public static void OnLevels() { if (Levels != null) Levels(); }
        public static void OnReset() { if (Reset != null) Reset(); }
        public static void OnLose() { if (Lose != null) Lose(); }
        public static void OnPause() { if (Pause != null) Pause(); }
        public static void OnResume() { if (Resume != null) Resume(); }
        public static void OnLoading() { if (Loading != null) Loading(); }
        public static void OnMenu() { if (Menu != null) Menu(); }
        public static void OnGame() { if (Game != null) Game(); }
        public static void OnFinish() { if (Finish != null) Finish(); }
        public static void OnSettings() { if (Settings != null) Settings(); }
        public static void OnRevive() { if (Revive != null) Revive(); }
        public static void OnStore() { if (Store != null) Store(); }

        /// <summary>
        /// The third group holds parameterless events, except ShowLoading and HideLoading, which
        /// carry a callback.
        /// </summary>
        public static event System.Action GameShow;
        public static event System.Action GameHide;
        public static event System.Action PopupStartShowing;
        public static event System.Action PopupFinishShowing;
        public static event System.Action PopupStartHiding;
        public static event System.Action PopupFinishHiding;
        /// <summary>
        /// ShowLoading and HideLoading hand a System.Action to their handlers. Whether, when and
        /// how often that callback runs is decided by the handlers, not by this class.
        /// </summary>
        public static event System.Action<System.Action> ShowLoading;
        public static event System.Action<System.Action> HideLoading;
        public static event System.Action StoreItemSelected;
        public static event System.Action PictureCompleteAnimation;
        public static event System.Action LevelNotAvailable;
        public static event System.Action LevelItemSpawn;
        public static event System.Action GiftZipAnimation;
        public static event System.Action GiftCoinAnimation;
        public static event System.Action ReviveDefaultTimer;
        public static event System.Action ReviveFinalTimer;
        public static event System.Action ReviveBubbles;
        public static event System.Action ItemBuy;
        public static event System.Action StoreSelect;

        public static void OnReviveDefaultTimer() { if (ReviveDefaultTimer != null) ReviveDefaultTimer(); }
        public static void OnReviveFinalTimer() { if (ReviveFinalTimer != null) ReviveFinalTimer(); }
        public static void OnReviveBubbles() { if (ReviveBubbles != null) ReviveBubbles(); }
        public static void OnGiftZipAnimation() { if (GiftZipAnimation != null) GiftZipAnimation(); }
        public static void OnGiftCoinAnimation() { if (GiftCoinAnimation != null) GiftCoinAnimation(); }
        public static void OnLevelItemSpawn() { if (LevelItemSpawn != null) LevelItemSpawn(); }
        public static void OnLevelNotAvailable() { if (LevelNotAvailable != null) LevelNotAvailable(); }
        public static void OnPictureCompleteAnimation() { if (PictureCompleteAnimation != null) PictureCompleteAnimation(); }
        public static void OnStoreItemSelected() { if (StoreItemSelected != null) StoreItemSelected(); }
        /// <summary>
        /// OnStoreSelected raises the event named StoreSelect, so the method and event names
        /// differ. Subscribe to StoreSelect to receive it.
        /// </summary>
        public static void OnStoreSelected() { if (StoreSelect != null) StoreSelect(); }
        public static void OnItemBuy() { if (ItemBuy != null) ItemBuy(); }
        public static void OnGameShow() { if (GameShow != null) GameShow(); }
        public static void OnGameHide() { if (GameHide != null) GameHide(); }
        public static void OnPopupStartShowing() { if (PopupStartShowing != null) PopupStartShowing(); }
        public static void OnPopupFinishShowing() { if (PopupFinishShowing != null) PopupFinishShowing(); }
        public static void OnPopupStartHiding() { if (PopupStartHiding != null) PopupStartHiding(); }
        public static void OnPopupFinishHiding() { if (PopupFinishHiding != null) PopupFinishHiding(); }
        /// <summary>
        /// If no handler is attached to ShowLoading, the action passed here is dropped without
        /// being invoked. A caller that relies on it as a continuation then never gets called back.
        /// </summary>
        public static void OnShowLoading(System.Action action) { if (ShowLoading != null) ShowLoading(action); }
        /// <summary>
        /// The same holds for HideLoading: with no subscriber the given action never runs. With
        /// several subscribers, each receives the same action and may invoke it, so it can run more
        /// than once.
        /// </summary>
        public static void OnHideLoading(System.Action action) { if (HideLoading != null) HideLoading(action); }
    }
}
