/*
 * Pooled background ball that BGAnimate spawns, tints, tweens and destroys.
 */
using UnityEngine;
using DG.Tweening;

public class BGBall : Telretor.Application.Entities.Element, Telretor.Entities.IPoolable
{
    public BGBall() {}
}
