/*
 * Slides a UI element in from off-screen with an overshoot, or fades it when direction is NONE,
 * and plays the reverse to hide it. Awake derives the off-screen point and two overshoot points
 * from the captured rest position, the screen size and the element's scaled size. ShowButton and
 * HideButton tween between these points after the configured delay.
 */
using Telretor;
using DG.Tweening;
using Telretor.Platform;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slides or fades a UI element in and out; off-screen position and overshoot points are fixed in
/// Awake from the anchored position at the first Awake.
/// </summary>
public class UIMover : Node
{
    /// <summary>
    /// Overshoot distance in anchored units; the second swing uses half of it by integer division,
    /// so 61 gives 30.
    /// </summary>
    public int extraMoveCount = 60;
    private bool isAwaked = false;
    /// <summary>
    /// Seconds to wait before a show and before a directional hide; a NONE hide ignores it.
    /// </summary>
    public float delay;
    public bool auto = true;
    public DIRECTION direction;
    private Vector3 inScreenPosition = new Vector3();
    private Vector3 outScreenPosition = new Vector3();
    private float startFade;

    private Vector3 extraMove;
    private Vector3 extraMove2;

    public enum DIRECTION
    {
        NONE,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    protected override void Awake()
    {
        base.Awake();
        // The rest position is captured at the first Awake only: when ShowButton runs it again
        // (auto false), the element may still be where HideButton left it.
        if (!isAwaked)
        {
            inScreenPosition = gameObject.GetComponent<RectTransform>().anchoredPosition;
        }
        switch (direction)
        {
            case DIRECTION.NONE:
                {
                    // For NONE the first Awake's fade is kept as the target alpha that ShowButton
                    // fades back up to.
                    if (!isAwaked)
                    {
                        startFade = Node_Color.GetFade(this);
                    }
                    break;
                }
            case DIRECTION.DOWN:
                {
                    // Off-screen lies half the screen height plus the scaled element height below
                    // rest: rest y 0, height 1920 and size 200 at scale 1 give -1160, and the
                    // overshoots land at +60 and then -30.
                    outScreenPosition = new Vector3(inScreenPosition.x, inScreenPosition.y - Screen.height / 2 - GetComponent<RectTransform>().sizeDelta.y * transform.localScale.y, inScreenPosition.z);
                    extraMove = new Vector3(inScreenPosition.x, inScreenPosition.y + extraMoveCount, inScreenPosition.z);
                    extraMove2 = new Vector3(inScreenPosition.x, inScreenPosition.y - extraMoveCount / 2, inScreenPosition.z);
                    break;
                }
            case DIRECTION.LEFT:
                {
                    // Screen.width / 2 is integer division, so a width of 1081 counts as 540; the
                    // first overshoot lands right of rest, on the side opposite the entry.
                    outScreenPosition = new Vector3(inScreenPosition.x - Screen.width / 2 - GetComponent<RectTransform>().sizeDelta.x * transform.localScale.x, inScreenPosition.y, inScreenPosition.z);
                    extraMove = new Vector3(inScreenPosition.x + extraMoveCount, inScreenPosition.y, inScreenPosition.z);
                    extraMove2 = new Vector3(inScreenPosition.x - extraMoveCount / 2, inScreenPosition.y, inScreenPosition.z);
                    break;
                }
            case DIRECTION.RIGHT:
                {
                    outScreenPosition = new Vector3(inScreenPosition.x + Screen.width / 2 + GetComponent<RectTransform>().sizeDelta.x * transform.localScale.x, inScreenPosition.y, inScreenPosition.z);
                    extraMove = new Vector3(inScreenPosition.x - extraMoveCount, inScreenPosition.y, inScreenPosition.z);
                    extraMove2 = new Vector3(inScreenPosition.x + extraMoveCount / 2, inScreenPosition.y, inScreenPosition.z);
                    break;
                }
            case DIRECTION.UP:
                {
                    outScreenPosition = new Vector3(inScreenPosition.x, inScreenPosition.y + Screen.height / 2 + GetComponent<RectTransform>().sizeDelta.y * transform.localScale.y, inScreenPosition.z);
                    extraMove = new Vector3(inScreenPosition.x, inScreenPosition.y - extraMoveCount, inScreenPosition.z);
                    extraMove2 = new Vector3(inScreenPosition.x, inScreenPosition.y + extraMoveCount / 2, inScreenPosition.z);
                    break;
                }
        }
        // Set last, so that the first-Awake captures above still see false on the first run.
        isAwaked = true;
    }

    public void ShowButton()
    {
        // With auto off, the off-screen and overshoot positions are recalculated on every show
        // so they follow the current screen size.
        if (!auto)
        {
            Awake();
        }
        if (direction != DIRECTION.NONE)
        {
            // Snapping off-screen first makes each show start from the same point even if an
            // earlier tween left the element elsewhere.
            gameObject.GetComponent<RectTransform>().anchoredPosition = outScreenPosition;
            // After the delay the element takes 0.25 s to reach the overshoot, 0.15 s to swing
            // back past rest by half, and 0.1 s to settle at rest, 0.5 s in all.
            Sequence(
                Tweener_Delay.Delay(this, delay),
                Tweener_Move.Move(this, 0.25f, extraMove.x, extraMove.y, extraMove.z).SetEase(Ease.InOutCubic),
                Tweener_Move.Move(this, 0.15f, extraMove2.x, extraMove2.y, extraMove2.z).SetEase(Ease.InOutCubic),
                Tweener_Move.Move(this, 0.1f, inScreenPosition.x, inScreenPosition.y, inScreenPosition.z)
                ).SetEase(Ease.InOutCubic);


        }
        else
        {
            // Alpha is forced to 0 so the fade always rises from transparent up to startFade.
            Node_Color.SetFade(this, 0);
            Sequence(
            Tweener_Delay.Delay(this, delay),
            Tweener_Color.Fade(this, 0.2f, startFade)
                );
        }
    }

    public void HideButton()
    {
        if (direction != DIRECTION.NONE)
        {
            // The hide starts from rest, nudges to the overshoot point in 0.05 s, then leaves in
            // 0.25 s.
            gameObject.GetComponent<RectTransform>().anchoredPosition = inScreenPosition;
            Sequence(
                Tweener_Delay.Delay(this, delay),
                Tweener_Move.Move(this, 0.05f, extraMove.x, extraMove.y, extraMove.z),
                Tweener_Move.Move(this, 0.25f, outScreenPosition.x, outScreenPosition.y, outScreenPosition.z)
            );
        }
        else
        {
            Sequence(
           Tweener_Color.Fade(this, 0.3f, 0)
           );


        }
    }
}
