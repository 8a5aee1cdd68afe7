/*
 * Provides an animated on/off switch built from a knob, a background and a label. SetState applies
 * a value at once, with no tweens and no events. Switch animates to the opposite state, raises the
 * static SwitchedOn or SwitchedOff event, and only then flips value.
 */
using System;
using DG.Tweening;
using Telretor;
using Telretor.Entities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Toggle : Node
{
    /// <summary>
    /// Static, so every Toggle instance raises into the same listeners, and a subscriber cannot
    /// tell which toggle changed.
    /// </summary>
    public static event Action SwitchedOn;
    public static event Action SwitchedOff;

    public float SwitchDuration = 1;

    public Color ColorBlue;
    public Color ColorGreen;

	public Node Text;
	public Node Background;
	public Node Toogle;

    [SerializeField]
    protected UnityEvent OnSwitchedOn;
    [SerializeField]
    protected UnityEvent OnSwitchedOff;

    /// <summary>
    /// When on, the knob sits at onXPosition and the label at offXPosition, and when off the two
    /// swap, so knob and label trade sides.
    /// </summary>
    public float onXPosition = -26;
    public float offXPosition = -26;

    public bool value;
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Snaps colour, positions and label to the given value; nothing is animated and neither event
    /// fires.
    /// </summary>
    public void SetState(bool value)
    {
        this.value = value;
        if (value)
        {
            Node_Color.SetColor(Background, ColorGreen);
            Node_Position.SetPosition(Text, offXPosition, 0, 0);
            Text.GetComponent<UnityEngine.UI.Text>().text = "ON";
            Node_Position.SetPosition(Toogle, new Vector3(onXPosition, 0, 0));
        }
        else
        {
            Node_Color.SetColor(Background, ColorBlue);
            Node_Position.SetPosition(Text, onXPosition, 0, 0);
            Text.GetComponent<UnityEngine.UI.Text>().text = "OFF";
            Node_Position.SetPosition(Toogle, new Vector3(offXPosition, 0, 0));
        }
    }
    public void Switch()
    {
        if (value)
        {
            SwitchOff();
        }
        else
        {
            SwitchOn();
        }

        // value flips after the event is raised, so a SwitchedOn listener that reads value still
        // sees false.
        value = !value;
    }

    private void SwitchOn()
    {
        // With SwitchDuration 1, six steps of 1/6 s each give a 1 s pulse of the knob; the middle
        // step passes two scale values.
        Toogle.Sequence
            (
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1.2f),
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1),

                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1.5f, 0.6f),
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1f),

                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1.2f),
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1f)
            );

        // The slide waits two sixths of SwitchDuration, then takes a quarter of it, e.g. 0.33 s
        // and then 0.25 s for a duration of 1.
        Toogle.Sequence
        (
            Tweener_Delay.Delay(Toogle, SwitchDuration / 6f),
            Tweener_Delay.Delay(Toogle, SwitchDuration / 6f),

            Tweener_Move.Move(Toogle, SwitchDuration / 4f, onXPosition, 0, 0)
        );
        // The colour waits a third of SwitchDuration, lining up with the start of the slide, and
        // then blends in over a tenth.
        Background.Sequence
            (
            Tweener_Delay.Delay(Background, SwitchDuration / 3f),
            Tweener_Color.Color(Background, SwitchDuration / 10f, ColorGreen)
            );

        Text.Sequence
            (
            Tweener_Delay.Delay(Text, SwitchDuration / 6f),
            Tweener_Delay.Delay(Text, SwitchDuration / 6f),

            Tweener_Move.Move(Text, SwitchDuration / 4f, offXPosition, 0, 0)
            );
        // The label text changes immediately in this call, not through a tween, while the label's
        // move is still delayed.
        Text.GetComponent<UnityEngine.UI.Text>().text = "ON";

        if (SwitchedOn != null)
        {
            SwitchedOn();
        }
    }

    private void SwitchOff()
    {
        // Mirrors SwitchOn with the off position and blue colour; keep the two timings in step
        // when changing either.
        Toogle.Sequence
            (
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1.2f),
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1),

                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1.5f, 0.6f),
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1f),

                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1.2f),
                Tweener_Scale.Scale(Toogle, SwitchDuration / 6f, 1f)
            );

        Toogle.Sequence
            (
            Tweener_Delay.Delay(Toogle, SwitchDuration / 6f),
            Tweener_Delay.Delay(Toogle, SwitchDuration / 6f),

            Tweener_Move.Move(Toogle, SwitchDuration / 4f, offXPosition, 0, 0)
            );
        Background.Sequence
            (
            Tweener_Delay.Delay(Background, SwitchDuration / 3f),
            Tweener_Color.Color(Background, SwitchDuration / 10f, ColorBlue)
            );

        Text.Sequence
            (
            Tweener_Delay.Delay(Text, SwitchDuration / 6f),
            Tweener_Delay.Delay(Text, SwitchDuration / 6f),

            Tweener_Move.Move(Text, SwitchDuration / 4f, onXPosition, 0, 0)
            );
        Text.GetComponent<UnityEngine.UI.Text>().text = "OFF";

        if (SwitchedOff != null)
        {
            SwitchedOff();
        }
    }


}
