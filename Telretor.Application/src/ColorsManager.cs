/*
 * Keeps the marker and ink-drop colours in step with the selected item and with perfect mode.
 * Initialize builds a lookup of ink colours keyed by item index from ItemsManager.allItems, so it
 * has to run after ItemsManager.Initialize has filled that list. Starting perfect mode begins a
 * loop that picks a random colour every second. Breaking perfect mode kills that loop by its id,
 * stops the named tweens and tweens back to an ink colour. The inPerfectMode flag turns a repeated
 * start or break event into a no-op.
 */
using System.Collections.Generic;
using Telretor;
using Telretor.Application.Entities;
using Telretor.Application;
using DG.Tweening;
using UnityEngine;
using Telretor.Application.Managers;

public static class ColorsManager
{
    public static Values values;
    private static Color currentColor;
    private static bool inPerfectMode;

    public static void Initialize()
    {
        values = new Values();
        values.inkByItemIndex = new Dictionary<int, Color>(ItemsManager.allItems.Count);

        for (int i = 0; i < ItemsManager.allItems.Count; i++)
        {
            // The parse result is ignored, so an item with an unreadable inkhex still gets an
            // entry holding whatever colour the failed parse produced.
            ColorUtility.TryParseHtmlString(ItemsManager.allItems[i].inkhex, out var value);
            // Keys are each item's own index, not its list position; two items with the same index
            // make Add throw.
            values.inkByItemIndex.Add(ItemsManager.allItems[i].index, value);
        }

        EventsManager.PlayerStartedPerfectMode += OnPlayerStartedPerfectMode;
        EventsManager.PlayerBrokePerfectMode += OnPlayerBrokePerfectMode;
    }

    private static void OnPlayerStartedPerfectMode()
    {
        if (inPerfectMode) {return;}
        inPerfectMode = true;
        SmoothLerpToColor();
    }

    public static void DropPaint()
    {
        // Paints every pooled drop with one ink; when RandomMarker is -1, this is the current
        // item's ink through GetInkColor's default branch.
        foreach (var element in PoolsManager.GetPoolElements<Drop>()) 
        {
            element.inkNode.GetComponent<Vertex>().SetColor(GetInkColor(ItemsManager.RandomMarker));
        }
    }

    /// <summary>
    /// Picks a new random colour every second and reschedules itself under the "perfect-mode-colour"
    /// id, looping until that id is killed.
    /// </summary>
    private static void SmoothLerpToColor()
    {
        int duration = 1;
        currentColor = Random.ColorHSV();

        Node fill = MarkerManager.Instance.marker.fillRenderer;
        Node markerCap = MarkerManager.Instance.marker.capRenderer;
        Node drawElement = MarkerManager.Instance.marker.drawElementRenderer;

        // Each tween is named so that OnPlayerBrokePerfectMode can stop it with StopTween before
        // it starts the tween back.
        fill.Sequence(Tweener_Color.Color(fill, duration, currentColor), Tweener_Misc.Name(fill, "fillRenderer"));
        markerCap.Sequence(Tweener_Color.Color(markerCap, duration, currentColor), Tweener_Misc.Name(markerCap, "markerCap"));
        drawElement.Sequence(Tweener_Color.Color(drawElement, duration, currentColor), Tweener_Misc.Name(drawElement, "drawElement"));

        // Drops switch colour at once, while the marker parts blend over the second.
        foreach (Drop drop in PoolsManager.GetPoolElements<Drop>()) {
            drop.inkNode.GetComponent<Vertex>().SetColor(currentColor);
        }

        // The next colour is picked only after an interval equal to the tween length, so each
        // blend ends before the next one starts.
        DOTween.Sequence().AppendInterval(duration).AppendCallback(() => {
            SmoothLerpToColor();
        }).SetId("perfect-mode-colour");
    }

    private static void OnPlayerBrokePerfectMode()
    {
        if (!inPerfectMode) {return;}
        inPerfectMode = false;

        int duration = 1;
        // Killing "perfect-mode-colour" stops the self-rescheduling loop started by SmoothLerpToColor.
        DOTween.Kill("perfect-mode-colour");
        currentColor = GetInkColor(MarkerManager.Instance.randomMarker);

        Node fill = MarkerManager.Instance.marker.fillRenderer;
        Node markerCap = MarkerManager.Instance.marker.capRenderer;
        Node drawElement = MarkerManager.Instance.marker.drawElementRenderer;

        fill.StopTween("fillRenderer");
        markerCap.StopTween("markerCap");
        drawElement.StopTween("drawElement");

        // The trail takes the ink colour at once, with no tween.
        Color color = GetInkColor(MarkerManager.Instance.randomMarker);
        MarkerManager.Instance.trail.endColor = color;
        MarkerManager.Instance.trail.startColor = color;

        fill.Sequence(Tweener_Color.Color(fill, duration, currentColor), Tweener_Misc.Name(fill, "fillRenderer"));
        markerCap.Sequence(Tweener_Color.Color(markerCap, duration, currentColor), Tweener_Misc.Name(markerCap, "markerCap"));
        drawElement.Sequence(Tweener_Color.Color(drawElement, duration, currentColor), Tweener_Misc.Name(drawElement, "drawElement"));

        foreach (Drop drop in PoolsManager.GetPoolElements<Drop>()) {
            drop.inkNode.GetComponent<Vertex>().SetColor(currentColor);
        }
    }

    /// <summary>
    /// With -1, returns the cached colour of ItemsManager.current, looked up by its item index. Any
    /// other value is a position in unlockItems and is parsed again on each call, so 2 means the
    /// third unlocked item, not the item whose index is 2.
    /// </summary>
    public static Color GetInkColor(int index = -1) 
    {
        if (index == -1) return values.inkByItemIndex[ItemsManager.current.index];

        ColorUtility.TryParseHtmlString(ItemsManager.unlockItems[index].inkhex, out var current);
        return current;
    }

    public struct Values
    {
        public Dictionary<int, Color> inkByItemIndex;
    }
}
