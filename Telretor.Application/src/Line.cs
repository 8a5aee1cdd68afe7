/*
 * Pooled line segment whose renderer starts gray on each creation and, the first time a marker
 * uses it, pops in scale and fades to that marker's ink color.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Node = Telretor.Node;
using Object = UnityEngine.Object;

public class Line : Node, Telretor.Entities.IPoolable
{
    public LineRenderer lineRenderer;
    [HideInInspector]
    public Node nodeLineRenderer;

    public float lastPointPositionZ = 0f;

    public bool isUsedByMarker = false;

    #region ENTITY STATES

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnCreate()
    {
        lineRenderer.endColor = lineRenderer.startColor = Color.gray;
        nodeLineRenderer = lineRenderer.GetComponent<Node>();
        // Reset on every pool creation so a reused line can be marked again.
        isUsedByMarker = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    #endregion ENTITY STATES

    public void UseByMarker(int randomMarker)
    {
        // Runs at most once per creation; later calls return before any tween starts.
        if (isUsedByMarker)
            return;

        isUsedByMarker = true;

        var lineNode = lineRenderer.GetComponent<Node>();

        // Scales up to 1.3 over 0.1 s, then back to 1.0 over 0.3 s.
        this.Sequence(new Tween[]
        {
            Telretor.Tweener_Scale.Scale(this, 0.1, 1.3),
            Telretor.Tweener_Scale.Scale(this, 0.3, 1.0)
        });

        lineNode.Sequence(new Tween[]
        {
            Telretor.Tweener_Color.Color(lineNode, 0.5, ColorsManager.GetInkColor(randomMarker)),
        });
    }
}
