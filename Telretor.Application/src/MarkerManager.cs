/*
 * Drives the player's marker pen: builds it from prefabs with a jointed anchor rig and an ink
 * trail, pushes the anchors forward each physics step, drains and refills its ink, tracks which
 * dash lines it passes through, and flings it loose when the player loses. Global events from
 * EventsManager drive its lifecycle: the menu, tutorial, game and reset handlers destroy or
 * rebuild the marker, and the lose, revive, finish and game-over handlers set its State.
 * FixedUpdate does the per-step work only while the global state is GAME and the marker is MOVING.
 * A looping audio source follows the anchors' sideways motion.
 */
using DG.Tweening;
using Telretor;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Audio;
using Telretor.Entities;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Managers = Telretor.Application.Managers;

public class MarkerManager : MonoBehaviour
{
    /// <summary>
    /// STAY leaves the marker idle, MOVING is the only state in which FixedUpdate advances and
    /// checks it, and LOSE is set by OnPlayerLose.
    /// </summary>
    public enum State
    {
        STAY,
        MOVING,
        LOSE
    }

    public GameObject                               markerPrefab;
    public GameObject                               jointsAnchorsPrefab;
    public GameObject                               trailPrefab;
    public Marker                                   marker;
    public Telretor.Node                              joints;
    public TrailRenderer                            trail;
    public Telretor.Node                              hat;
    /// <summary>
    /// Dash lines touched in a row. Reaching exactly 3 raises the perfect-mode start event.
    /// CheckDashLines, CreateMarker and DestroyMarker set it back to 0.
    /// </summary>
    private int                                     perfectModeDashLinesCollected  = 0;
    public State                                    state                          = State.STAY;
    public bool                                     isHighAccuracy                 = false;
    /// <summary>
    /// Ink level from 0 to 1. It is set to 1 on create and reset, drained in FixedUpdate, and
    /// raised by 0.3 for each collected drop.
    /// </summary>
    public float                                    currentMarkerFillAmount        = 0f;
    /// <summary>
    /// Pooled audio node created in Awake that loops the marker texture clip; FixedUpdate only
    /// changes its volume and pitch.
    /// </summary>
    private Telretor.Audio.Node                       audioTexture;
    /// <summary>
    /// X component of the anchors' movement since the previous step, which sets the texture sound's
    /// pitch and volume.
    /// </summary>
    private float                                   jointsXDelta                   = 0;
    private Vector3                                 jointsPreviousPosition;
    private bool                                    inDashLine                     = false;
    /// <summary>
    /// Index into ItemsManager.unlockItems when the random skin is on, otherwise -1. It is also
    /// passed to ColorsManager.GetInkColor and stored in PlayerPrefs.
    /// </summary>
    public int                                      randomMarker;
    private int                                     collectedBezierPoints;
    /// <summary>
    /// Dash line the anchors are currently within, or null while between lines.
    /// </summary>
    private Line                                    currentDashLineWeInside;
    /// <summary>
    /// Last line entered; unlike currentDashLineWeInside it is kept after leaving, so the next line
    /// along the track can be found from it.
    /// </summary>
    private Line                                    previousDashLineWeWasInside;
    private Color                                   previousPerfectModeColor;
    private Color                                   nextPerfectModeColor;
    private bool                                    inPerfectMode;
    /// <summary>
    /// While true, the next UpdateSkin in random mode draws a new random index; otherwise the
    /// previous index is reused when the marker is rebuilt.
    /// </summary>
    private bool                                    reseted = true;
    /// <summary>
    /// Marker position at the previous CheckDashLines call, used to measure how far it moved in one
    /// step.
    /// </summary>
    private Vector3                                 previousMarkerPosition = Vector3.zero;

    /// <summary>
    /// Set in Awake, so it refers to the last instance that woke.
    /// </summary>
    public static MarkerManager                     Instance;
    /// <summary>
    /// Seconds a full marker lasts at the current speed, recomputed each moving step.
    /// </summary>
    private static float inkTime;
    /// <summary>
    /// True while the low-ink blink runs; guards StartInkSequence and StopInkSequence so each takes
    /// effect only once per change.
    /// </summary>
    private bool isInkSmallAmount;

    public MarkerManager()
    {
    }
    /// <summary>
    /// Hooks every lifecycle handler to the global events and starts the texture loop at volume 0,
    /// so it is already playing when FixedUpdate raises its volume.
    /// </summary>
    private void Awake()
    {
        UnityEngine.Debug.logger.logEnabled = true;
        Telretor.Application.EventsManager.Menu              += OnMenu;
        Telretor.Application.EventsManager.PlayerLose        += OnPlayerLose;
        Telretor.Application.EventsManager.Game              += OnGame;
        Telretor.Application.EventsManager.Reset             += OnReset;
        Telretor.Application.EventsManager.Revive            += OnRevive;
        Telretor.Application.EventsManager.GameOver          += OnGameOver;
        Telretor.Application.EventsManager.Finish            += OnFinish;
        Telretor.Application.EventsManager.Tutorial          += OnTutorial;
        Telretor.Application.EventsManager.DropCollected     += OnDropCollected;
        Telretor.Application.EventsManager.StateChanged      += OnStateChanged;
        Telretor.Application.EventsManager.ReviveSuccess     += OnReviveSuccess;
        Telretor.Application.EventsManager.PlayerStartedPerfectMode += OnPlayerStartedPerfectMode;
        Telretor.Application.EventsManager.PlayerBrokePerfectMode   += OnPlayerBrokePerfectMode;
        audioTexture                            = Managers.PoolsManager.CreateElement<Telretor.Audio.Node>();
        audioTexture.source.playOnAwake         = false;
        audioTexture.source.loop                = true;
        audioTexture.source.clip                = Managers.SettingsManager.sound.markerTexture.clip;
        audioTexture.source.volume              = 0;
        audioTexture.source.Play();
        Instance = this;
    }
    /// <summary>
    /// Leaving GAME for any state except PAUSE ends the streak and the low-ink blink; a pause keeps
    /// both.
    /// </summary>
    protected virtual void OnStateChanged(StatesManager.State state, StatesManager.State previousState)
    {
        if (previousState == StatesManager.State.GAME && state != StatesManager.State.PAUSE)
        {
            EventsManager.OnPlayerBrokePerfectMode();
            StopInkSequence();
        }
    }
    /// <summary>
    /// The flag makes repeated start events a no-op. The Kill leaves at most one wave loop under
    /// the id, and SetLoops(-1) repeats it until OnPlayerBrokePerfectMode kills it, calling
    /// StartDashLinesWave about once a second.
    /// </summary>
    private void OnPlayerStartedPerfectMode()
    {
        if (inPerfectMode) return;
        inPerfectMode = true;
        DOTween.Kill("dash-line-wave");
        DOTween.Sequence().AppendCallback(() => { StartDashLinesWave(); }).AppendInterval(1).SetId("dash-line-wave").SetLoops(-1);
    }
    private void StartDashLinesWave()
    {
        // The wave starts from the line the anchors are in, so there is no wave while they are
        // between lines.
        if (currentDashLineWeInside == null) return;
        // Pooled lines whose end Z lies beyond the current line's, nearest first, so the pulse
        // travels forward along the track.
        List<Line> lines = Managers.PoolsManager.GetPoolElements<Line>().Where(line => line.lastPointPositionZ > currentDashLineWeInside.lastPointPositionZ).OrderBy(line => line.lastPointPositionZ).ToList();
        float delay = 0;
        foreach (Line dashLine in lines)
        {
            dashLine.StopTweens(false);
            dashLine.Sequence
            (
                dashLine.Delay(delay),
                dashLine.Finish(() => { EventsManager.OnPerfectModeNodePulsation(dashLine); }),
                dashLine.Scale(0.05f, 0.7f),
                dashLine.Scale(0.1f, 1.5f),
                dashLine.Scale(0.2f, 1d)
            );

            // The line's renderer node runs its own colour flash on the same delay, plus 0.05 s.
            Telretor.Node lineRenderer = dashLine.nodeLineRenderer;
            lineRenderer.Sequence
            (
                lineRenderer.Delay(delay),
                lineRenderer.Delay(0.05),
                lineRenderer.Color(0.1f, Color.black),
                lineRenderer.Color(0.2f, Color.gray)
            );
            // Each later line starts 0.1 s after the one before; the third line in the list waits
            // 0.2 s.
            delay += 0.1f;
        }
    }
    private void OnPlayerBrokePerfectMode()
    {
        if (!inPerfectMode) return;
        inPerfectMode = false;
        DOTween.Kill("dash-line-wave");
    }
    /// <summary>
    /// In random mode the index is drawn only after a reset, so rebuilding the marker within a run
    /// keeps the same random skin. Otherwise the index is -1 and the selected item's texture is
    /// used. The index is then shared with ItemsManager and PlayerPrefs before the ink colours and
    /// hat are refreshed, since both depend on it.
    /// </summary>
    private void UpdateSkin(Managers.ItemsManager.DBItem dbItem)
    {
        if (Managers.ItemsManager.Random)
        {
            if (reseted)
            {
                randomMarker = Random.Range(0, Managers.ItemsManager.unlockItems.Count);
                reseted = false;
            }
            marker.bodyRenderer.SetTexture($"Markers/{Managers.ItemsManager.unlockItems[randomMarker].texture}");
        }
        else
        {
            randomMarker = -1;
            marker.bodyRenderer.SetTexture($"Markers/{dbItem.texture}");
        }
        Managers.ItemsManager.RandomMarker = randomMarker;
        ColorsManager.DropPaint();
        PlayerPrefs.SetInt("RandomMarker", randomMarker);
        UpdateInkColor();
        UpdateHat();
    }
    /// <summary>
    /// Rebuilds the hat from the skin in use: the selected item when randomMarker is -1, otherwise
    /// the random unlocked item. The prefab is loaded from Resources under "Hats/" and parented to
    /// the marker at its origin. An item without a hat ends the method after the old hat has been
    /// destroyed.
    /// </summary>
    private void UpdateHat()
    {
        // Destroy current hat
        if (hat != null)
            Destroy(hat.gameObject);
        // Create a new hat
        if (randomMarker == -1)
        {
            if (Managers.ItemsManager.current.hat == null) return;
            hat = Instantiate(Resources.Load<GameObject>("Hats/" + Managers.ItemsManager.current.hat)).GetComponent<Telretor.Node>();
            hat.transform.parent = marker.transform;
            hat.transform.localPosition = new Vector3(0, 0, 0);
            hat.transform.position = new Vector3(marker.transform.position.x, marker.transform.position.y, marker.transform.position.z);
        }
        else if (randomMarker >= 0)
        {
            if (Managers.ItemsManager.unlockItems[randomMarker].hat == null) return;
            hat = Instantiate(Resources.Load<GameObject>("Hats/" + Managers.ItemsManager.unlockItems[randomMarker].hat)).GetComponent<Telretor.Node>();
            hat.transform.parent = marker.transform;
            hat.transform.localPosition = new Vector3(0, 0, 0);
            hat.transform.position = new Vector3(marker.transform.position.x, marker.transform.position.y, marker.transform.position.z);
        }
    }
    /// <summary>
    /// Once distance progress reaches 1, the marker stops and stars are graded from dash-line
    /// progress with strict thresholds. For example, 0.6 gives 2 stars, exactly 0.75 also gives 2,
    /// and 0.25 or less gives 0.
    /// </summary>
    private void CheckLevelProgress()
    {
        float progress = Managers.LevelsManager.GetLevelDistanceProgress();
        if (progress >= 1)
        {
            state = State.STAY;
            int collectedStars = 0;
            if (Managers.LevelsManager.GetLevelDashLineProgress() > 0.75f)
            {
                collectedStars = 3;
            }
            else if (Managers.LevelsManager.GetLevelDashLineProgress() > 0.50f)
            {
                collectedStars = 2;
            }
            else if (Managers.LevelsManager.GetLevelDashLineProgress() > 0.25f)
            {
                collectedStars = 1;
            }
            EventsManager.OnPlayerFinishedLevel(collectedStars, Managers.LevelsManager.GetLevelDashLinePercentsProgress());
        }
    }
    /// <summary>
    /// Starts the blink loop only on the first call after it was stopped, so calling it on every
    /// low-ink step does not stack loops.
    /// </summary>
    private void StartInkSequence()
    {
        if (isInkSmallAmount) return;
        isInkSmallAmount = true;
        InkSequence();
    }
    /// <summary>
    /// One blink cycle: wait, turn the fill white, wait, restore the ink colour and raise the blink
    /// event, then call itself to build the next cycle. Each wait is the fill amount clamped to
    /// 0.25–0.5 s, read when the cycle is built, so a fill of 0.3 gives 0.3 s halves. The sequence
    /// is named "no-ink", which StopInkSequence and FixedUpdate's SetTweenSpeed refer to.
    /// </summary>
    private void InkSequence()
    {
        Telretor.Node fill = marker.fillRenderer.GetComponent<Telretor.Node>();
        fill.Sequence
        (
            fill.Delay(Mathf.Clamp(currentMarkerFillAmount, 0.25f, 0.5f)),
            fill.Finish(() => { fill.GetComponent<Vertex>().SetColor(Color.white); }),
            fill.Delay(Mathf.Clamp(currentMarkerFillAmount, 0.25f, 0.5f)),
            fill.Finish(() => { fill.GetComponent<Vertex>().SetColor(ColorsManager.GetInkColor(randomMarker)); EventsManager.OnNoInkBlink(); }),
            fill.Name("no-ink"),
            fill.Finish(() => { InkSequence(); })
        );
    }
    /// <summary>
    /// Restores the ink colour after stopping because the blink may have left the fill white.
    /// </summary>
    private void StopInkSequence()
    {
        if (!isInkSmallAmount) return;
        isInkSmallAmount = false;
        Telretor.Node fill = marker.fillRenderer.GetComponent<Telretor.Node>();
        fill.StopTween("no-ink");
        fill.GetComponent<Vertex>().SetColor(ColorsManager.GetInkColor(randomMarker));
    }
    /// <summary>
    /// Tweens the fill up by 0.3 over 0.15 s, capped at 1; from 0.85 it goes to 1. The tween writes
    /// absolute values, so for those 0.15 s they replace whatever FixedUpdate drains in between.
    /// </summary>
    private void OnDropCollected()
    {
        DOTween.Sequence().Append(DOTween.To((value) => { currentMarkerFillAmount = value; }, currentMarkerFillAmount, Mathf.Clamp01(currentMarkerFillAmount + 0.3f), 0.15f));
    }
    /// <summary>
    /// CreateMarker returns early when a marker exists, so the old one is destroyed first to get a
    /// fresh marker.
    /// </summary>
    private void OnTutorial()
    {
        state = State.STAY;
        DestroyMarker();
        CreateMarker();
    }
    private void OnRevive()
    {
        state = State.STAY;
    }
    private void OnFinish()
    {
        state = State.STAY;
    }
    private void OnMenu()
    {
        state = State.STAY;
        DestroyMarker();
        CreateMarker();
    }
    private void OnGameOver()
    {
        state = State.STAY;
    }
    /// <summary>
    /// Coming from the tutorial, a pause or a revive keeps the existing marker, and CreateMarker
    /// then does nothing; from any other state a new marker is built. The texture loop plays or
    /// stops according to the global sound setting.
    /// </summary>
    private void OnGame()
    {
        if (StatesManager.previousState != StatesManager.State.TUTORIAL && StatesManager.previousState != StatesManager.State.PAUSE && StatesManager.previousState != StatesManager.State.REVIVE)
        {
            DestroyMarker();
        }
        CreateMarker();
        if (Telretor.Audio.Sound.state == Telretor.Audio.Sound.State.ENABLED)
        {
            audioTexture.source.Play();
        }
        else
        {
            audioTexture.source.Stop();
        }
        state = State.MOVING;
    }
    /// <summary>
    /// Clears run state, with fill at 1 and no previous position. A marker is built here only on
    /// the startup move from NONE to MENU. The reseted flag is set after that, so the next marker
    /// built in random mode draws a new index.
    /// </summary>
    private void OnReset()
    {
        DestroyMarker();
        previousMarkerPosition = Vector3.zero;
        collectedBezierPoints = 0;
        currentMarkerFillAmount = 1;
        state = State.STAY;
        if (StatesManager.previousState == StatesManager.State.NONE && StatesManager.currentState == StatesManager.State.MENU)
        {
            CreateMarker();
        }
        reseted = true;
    }
    /// <summary>
    /// Applies the one ink colour of the current skin to the cap, draw element, fill and both trail
    /// ends.
    /// </summary>
    private void UpdateInkColor()
    {
        marker.capRenderer.GetComponent<Vertex>().SetColor(ColorsManager.GetInkColor(randomMarker));
        marker.drawElementRenderer.GetComponent<Vertex>().SetColor(ColorsManager.GetInkColor(randomMarker));
        marker.fillRenderer.GetComponent<Vertex>().SetColor(ColorsManager.GetInkColor(randomMarker));
        trail.startColor = ColorsManager.GetInkColor(randomMarker);
        trail.endColor = ColorsManager.GetInkColor(randomMarker);
    }
    /// <summary>
    /// Detaches the marker from its anchors, turns on gravity, makes it lighter and removes drag,
    /// then gives a kick that depends on the reason. An obstacle throws it forward and up at
    /// velocity (0, 3, 6); a fall or no-ink push moves it forward at 2.
    /// </summary>
    private void OnPlayerLose(Marker.LoseReason loseReason)
    {
        state = State.LOSE;
        StopInkSequence();
        RemoveJointsFromMarker();
        Rigidbody rigidbody = marker.GetComponent<Rigidbody>();
        rigidbody.mass /= 3;
        rigidbody.drag = 0;
        rigidbody.angularDrag = 0;
        switch (loseReason)
        {
            case Marker.LoseReason.OBSTACLE:
                rigidbody.velocity = (Vector3.forward + Vector3.up / 2) * 6;
                rigidbody.angularVelocity = (Vector3.forward + Vector3.up) * 3;
                break;
            case Marker.LoseReason.FALL:
                rigidbody.velocity = Vector3.forward * 2;
                rigidbody.angularVelocity = Vector3.forward * 2;
                break;
            case Marker.LoseReason.NO_INK:
                rigidbody.velocity = Vector3.forward * 2;
                rigidbody.angularVelocity = Vector3.forward * 2 * Telretor.Math.Chance(50);
                break;
        }
    }
    /// <summary>
    /// Runs each moving step. While inside a line it adds 1.2 times the distance moved to level
    /// progress and checks whether the anchors still touch the line. A line's first touch adds to
    /// the streak and marks the line used. While outside, it searches the created pooled lines for
    /// one to enter. Finally, passing the end of the next line after the last one entered resets
    /// the streak.
    /// </summary>
    private void CheckDashLines()
    {
        Vector3 movement = marker.transform.position - previousMarkerPosition;
        previousMarkerPosition = marker.transform.position;
        Vector3[] dashLinePoints;
        if (currentDashLineWeInside != null)
        {
            if (StatesManager.currentState == StatesManager.State.GAME && state == State.MOVING)
            {
                // Steps longer than 1 unit add nothing. For example, the first step after OnReset
                // zeroes previousMarkerPosition would otherwise add the whole distance from the
                // origin.
                float units = movement.magnitude;
                if (units > 1)
                {
                    units = 0;
                }
                Managers.LevelsManager.currentLevelProgress += units * 1.2f;
            }
            bool stillInLine = false;
            dashLinePoints = new Vector3[currentDashLineWeInside.lineRenderer.positionCount];
            currentDashLineWeInside.lineRenderer.GetPositions(dashLinePoints);
            for (int i = 0; i < dashLinePoints.Length; i++)
            {
                // The anchors count as on the line when any line point lies within widthMultiplier
                // of them in the XZ plane.
                if (IsPointInsideCircle(dashLinePoints[i].x, dashLinePoints[i].z, currentDashLineWeInside.lineRenderer.widthMultiplier, joints.transform.position.x, joints.transform.position.z))
                {
                    stillInLine = true;
                    // isUsedByMarker makes each line count toward the streak and bezier points
                    // only once.
                    if (!currentDashLineWeInside.isUsedByMarker)
                    {
                        currentDashLineWeInside.UseByMarker(randomMarker);
                        collectedBezierPoints++;
                        perfectModeDashLinesCollected++;
                        EventsManager.OnPlayerTouchedDashLine(perfectModeDashLinesCollected);
                        // Equality, not >=, so the start event fires on the third line only and
                        // not again on the fourth or later.
                        if (perfectModeDashLinesCollected == 3)
                        {
                            EventsManager.OnPlayerStartedPerfectMode();
                        }
                    }
                    break;
                }
            }
            // Only the current line is cleared; previousDashLineWeWasInside stays set so the
            // next-line check below still works.
            if (!stillInLine)
            {
                EventsManager.OnPlayerLeftDashLine();
                currentDashLineWeInside = null;
            }
        }
        else
        {
            // The first created line containing the anchors becomes current. Its touch is counted
            // on the next call, in the branch above.
            foreach (Line dashLine in Managers.PoolsManager.GetPoolElements<Line>())
            {
                if (dashLine.states.create)             // If dash line exists
                {
                    bool isContain = false;
                    dashLinePoints = new Vector3[dashLine.lineRenderer.positionCount];
                    dashLine.lineRenderer.GetPositions(dashLinePoints);
                    for (int i = 0; i < dashLinePoints.Length; i++)
                    {
                        if (IsPointInsideCircle(dashLinePoints[i].x, dashLinePoints[i].z, dashLine.lineRenderer.widthMultiplier, joints.transform.position.x, joints.transform.position.z))
                        {
                            isContain = true;
                            break;
                        }
                    }
                    if (isContain)
                    {
                        currentDashLineWeInside = dashLine;
                        previousDashLineWeWasInside = currentDashLineWeInside;
                        break;
                    }
                }
            }
        }
        // The next line along the track, when there is one: the live line whose end Z is the nearest
        // beyond the last line touched's.
        Line nextDashLine = previousDashLineWeWasInside == null ? null : Managers.PoolsManager.GetPoolElements<Line>().Where(line => line.states.create && line.lastPointPositionZ > previousDashLineWeWasInside.lastPointPositionZ).OrderBy(line => line.lastPointPositionZ).FirstOrDefault();
        if (nextDashLine != null)
        {
            // Once the anchors pass its end Z, the streak count drops to 0.
            float lastLinePositionZ = nextDashLine.lastPointPositionZ;
            if (joints.transform.position.z > lastLinePositionZ)
            {
                // The break event is raised only if the streak had reached perfect mode; a shorter
                // streak is just cleared.
                if (perfectModeDashLinesCollected >= 3)
                {
                    EventsManager.OnPlayerBrokePerfectMode();
                }
                perfectModeDashLinesCollected = 0;
            }
        }
    }

    /// <summary>
    /// Compares squared distances, so no square root is taken, and a point on the edge counts as
    /// inside. For example, with centre (0,0) and radius 1, the point (0.6,0.8) gives 0.36+0.64 = 1
    /// ≤ 1.
    /// </summary>
    private static bool IsPointInsideCircle(float circleX, float circleY, float rad, float x, float y)
    {
        return ((x - circleX) * (x - circleX) + (y - circleY) * (y - circleY) <= rad * rad);
    }
    /// <summary>
    /// Scales the fill vertically with the ink level, with a floor of 0.05 so an empty marker still
    /// shows a sliver.
    /// </summary>
    private void FillMarker(float fillAmount)
    {
        marker.fillRenderer.transform.localScale = new Vector3(1.0f, Mathf.Clamp(fillAmount, 0.05f, 1.0f), 1.0f);
    }
    /// <summary>
    /// Runs in every state. Speed ramps linearly from start to finish speed over the first half of
    /// the level, so a progress of 0.25 gives the halfway speed, then stays at the finish speed.
    /// </summary>
    void FixedUpdate()
    {
        if (Managers.LevelsManager.GetLevelDistanceProgress() < 0.5f)
        {
            Managers.SettingsManager.application.markerSpeed = Mathf.Lerp(Managers.SettingsManager.application.markerStartSpeed, Managers.SettingsManager.application.markerFinishSpeed, Managers.LevelsManager.GetLevelDistanceProgress() * 2);
        }
        else
        {
            Managers.SettingsManager.application.markerSpeed = Managers.SettingsManager.application.markerFinishSpeed;
        }
        if (StatesManager.currentState == StatesManager.State.GAME)
        {
            if (state == State.MOVING)
            {
                CheckLevelProgress();
                CheckDashLines();
                joints.SetPositionZ(joints.GetPositionZ() + Managers.SettingsManager.application.markerSpeed * Time.deltaTime);
                // Inside FixedUpdate, Time.deltaTime returns the fixed step. Drain per second is
                // speed divided by the ink length in units; 20 units at speed 5 empties a full
                // marker in 4 s, or 0.25 per second.
                inkTime = Managers.SettingsManager.application.markerInkTimeInUnits / Managers.SettingsManager.application.markerSpeed;
                currentMarkerFillAmount -= 1f / inkTime * Time.deltaTime;
                // Below 0.4 the blink speeds up as ink falls: at a fill of 0.1 its speed is 1 +
                // 0.3 × 10 = 4.
                if (currentMarkerFillAmount < 0.4f)
                {
                    marker.fillRenderer.GetComponent<Telretor.Node>().SetTweenSpeed("no-ink", 1 + (0.4f - currentMarkerFillAmount) * 10);
                    StartInkSequence();
                }
                else
                {
                    StopInkSequence();
                }
                // Checked before the clamp, so the lose change is requested only when this step's
                // drain takes the fill below zero.
                if (currentMarkerFillAmount < 0 && StatesManager.currentState == StatesManager.State.GAME && Instance.state == State.MOVING)
                {
                    StatesManager.ChangeState(StatesManager.State.LOSE, (int)Marker.LoseReason.NO_INK);
                }
                currentMarkerFillAmount = Mathf.Clamp01(currentMarkerFillAmount);
                FillMarker(currentMarkerFillAmount);
                isHighAccuracy = PointGenerator.CheckOnLine(marker.transform.position.x, marker.transform.position.z);
                if (!TableGenerator.IsWithinPlanes(marker.transform.position) && StatesManager.currentState == StatesManager.State.GAME && Instance.state == State.MOVING)
                {
                    StatesManager.ChangeState(StatesManager.State.LOSE, (int)Marker.LoseReason.FALL);
                }
                // The trail follows the marker at a fixed height of 0.02.
                trail.transform.position = new Vector3(marker.transform.position.x, 0.02f, marker.transform.position.z);
                Vector3 nextPoint = PointGenerator.GetNextPoint();
                if (nextPoint.z < marker.transform.position.z)
                {
                    EventsManager.OnPointCollected();
                }
                // Sideways anchor motion drives the sound. A delta of 0.5 gives pitch 1.4 and x =
                // 0.2, which adds Lerp(0, 0.6, 0.2) = 0.12 to the base volume. x is capped at 0.6.
                Vector3 delta = joints.transform.position - jointsPreviousPosition;
                jointsXDelta = delta.x;
                audioTexture.source.pitch = 1 + Mathf.Abs(jointsXDelta) * 0.8f;
                jointsPreviousPosition = joints.transform.position;
                float x = Mathf.Abs(jointsXDelta) * 0.8f / 2;
                x = Mathf.Clamp(x, 0f, 0.6f);
                audioTexture.source.volume = Managers.SettingsManager.sound.markerTexture.volume + Mathf.Lerp(0f, 0.6f, x);
                // The hat spins at 75 degrees per second about its Y axis.
                if (hat != null)
                    hat.transform.Rotate(0, 75 * Time.deltaTime, 0);

            }
            else
            {
                ResetMarkerTextureSound();
            }
        }
        else if (StatesManager.currentState == StatesManager.State.TUTORIAL)
        {
            ResetMarkerTextureSound();
            if (hat != null)
                hat.transform.Rotate(0, 75 * Time.deltaTime, 0);
        }
        else
        {
            ResetMarkerTextureSound();
        }
    }
    /// <summary>
    /// Silences the loop without stopping it, so it can be heard again as soon as movement resumes.
    /// </summary>
    private void ResetMarkerTextureSound()
    {
        audioTexture.source.volume = 0;
        audioTexture.source.pitch = 1;
    }
    /// <summary>
    /// With both joints removed and gravity on, the marker's rigidbody moves freely under the kick
    /// OnPlayerLose gives it.
    /// </summary>
    private void RemoveJointsFromMarker()
    {
        Destroy(marker.GetComponent<ConfigurableJoint>());
        Destroy(marker.GetComponent<SpringJoint>());
        Rigidbody rigidbody = marker.GetComponent<Rigidbody>();
        rigidbody.useGravity = true;
    }
    /// <summary>
    /// No-op while a marker exists. Otherwise it resets the streak and places the marker, anchors
    /// and trail at PointGenerator.prevPoint. The ConfigurableJoint is tied to the anchors' first
    /// child and the SpringJoint to that child's first child, so the anchors prefab needs that
    /// hierarchy. UpdateSkin runs only after the marker and trail exist, because it sets their
    /// textures and colours.
    /// </summary>
    private void CreateMarker()
    {
        if (marker != null)
        {
            return;
        }
        perfectModeDashLinesCollected = 0;
        inDashLine = false;
        marker = Instantiate(markerPrefab).GetComponent<Marker>();
        joints = Instantiate(jointsAnchorsPrefab).GetComponent<Telretor.Node>();
        trail = Instantiate(trailPrefab).GetComponent<TrailRenderer>();
        trail.alignment = LineAlignment.TransformZ;
        trail.transform.eulerAngles = new Vector3(90, 0, 0);
        trail.startColor = ColorsManager.GetInkColor(randomMarker);
        trail.time = 500;
        Vector3 position = PointGenerator.prevPoint;
        marker.transform.position = position;
        joints.transform.position = position;
        trail.transform.position = joints.transform.position;
        marker.GetComponent<ConfigurableJoint>().connectedBody = joints.transform.GetChild(0).GetComponent<Rigidbody>();
        marker.GetComponent<SpringJoint>().connectedBody = joints.transform.GetChild(0).GetChild(0).GetComponent<Rigidbody>();
        UpdateSkin(Managers.ItemsManager.current);
        currentMarkerFillAmount = 1;
        FillMarker(currentMarkerFillAmount);
    }
    /// <summary>
    /// Clears live obstacles whose Z lies strictly between 5 before and 10 after the last generated
    /// point; with z = 100 that is between 95 and 110.
    /// </summary>
    public void OnReviveSuccess()
    {
        float z = PointGenerator.prevPoint.z;
        float zscale = 10;
        foreach (Obstacle obstacle in Managers.PoolsManager.GetPoolsElements<Obstacle>())
        {
            if (obstacle.states.create)
            {
                float p = obstacle.GetPosition().z;
                if (p > z - zscale / 2 && p < z + zscale)
                {
                    obstacle.Destroy(true);
                }
            }
        }
    }
    public void DestroyMarker()
    {
        // The streak ends with its pen, also when a paused run is left for the menu or restarted.
        EventsManager.OnPlayerBrokePerfectMode();
        perfectModeDashLinesCollected = 0;
        inDashLine = false;
        // Clearing both lines makes the next marker start by searching for a line instead of
        // checking an old one.
        currentDashLineWeInside = previousDashLineWeWasInside = null;
        if (marker != null)
        {
            Destroy(marker.gameObject);
            marker = null;
        }
        if (joints != null)
        {
            Destroy(joints.gameObject);
        }
        if (trail != null)
        {
            Destroy(trail.gameObject);
        }
        // Destroy hat
        if (hat != null)
            Destroy(hat.gameObject);
    }
}
