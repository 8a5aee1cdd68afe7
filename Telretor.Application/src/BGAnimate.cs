/*
 * Plays a looping backdrop of expanding coloured balls: StartAnimation runs a coroutine that grows
 * this node in, then spawns a pooled ball every quarter of time, alternating two colours, and
 * tweens each one forward and up in scale before destroying it. StopAnimation halts the loop and
 * collapses this node.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using Telretor;
using Telretor.Entities;
using Telretor.Audio;
using Telretor.Application.Managers;
using Telretor.Platform;

public class BGAnimate : Telretor.Node
{
    public Color color1;
    public Color color2;
    bool color;
    public float time = 10f;

    public void StartAnimation()
    {
        // Started by name so that StopAnimation's StopCoroutine with the same string can end it.
        StartCoroutine("Animation");
    }

    public void StopAnimation()
    {
        StopCoroutine("Animation");
        Node_Scale.SetScale(this, 1f);
        Tweener_Scale.Scale(this, 0, 0f);
    }

    IEnumerator Animation()
    {
        PoolsManager.GetPool<BGBall>().Clear();
        Node_Scale.SetScale(this, 0f);
        Tweener_Scale.Scale(this, 0.5, 1f);

        while (true)
        {
            Telretor.Node newBG = PoolsManager.GetPool<BGBall>().Create();
            Node_Position.SetPosition(newBG, 0, 0, -20);
            Node_Scale.SetScale(newBG, 0f);
            Node_Misc.SetParent(newBG, this, false);
            newBG.transform.SetSiblingIndex(transform.childCount - 1);

            if (color)
            {
                Node_Color.SetColor(newBG, color2);
                color = false;
            }
            else
            {
                Node_Color.SetColor(newBG, color1);
                color = true;
            }

            newBG.Sequence(Tweener_Move.Move(newBG, time, 0, 0, -10));
            newBG.Sequence(Tweener_Scale.Scale(newBG, time, 3),
                           Tweener_Misc.Finish(newBG, () => { newBG.Destroy(true); }));

            // Each ball lives time seconds and a new one spawns every time/4, so about four
            // overlap; with time 10 a ball appears every 2.5 s.
            yield return new WaitForSeconds(time / 4);
        }
    }
}
