/*
 * Handles the marker's physics contacts during play. Coin and drop triggers have their colliders
 * turned off, spin and shrink away, then get reported, while touching a solid obstacle ends the
 * run. Triggers are ignored outside the GAME state. An obstacle only causes a loss while the game
 * runs and MarkerManager reports the marker as MOVING. Layers are matched by name through
 * LayerMask.NameToLayer, so the Coin, Drop and Obstacle layer names must exist in the project.
 */
using System;
using DG.Tweening;
using Telretor.Entities;
using Telretor.Platform;
using UnityEngine;
using Object = UnityEngine.Object;

public class Marker : MonoBehaviour
{
    public Telretor.Node bodyRenderer;
    public Telretor.Node fillRenderer;
    public Telretor.Node drawElementRenderer;
    public Telretor.Node capRenderer;

    /// <summary>
    /// Cast to int and passed to StatesManager.ChangeState when the run is lost.
    /// </summary>
    public enum LoseReason { NONE, OBSTACLE, FALL, NO_INK };

    #region TRIGGERS/COLLISIONS

    private void OnTriggerEnter(Collider other)
    {
        if (StatesManager.currentState != StatesManager.State.GAME)
            return;

        if (other.isTrigger && other.gameObject.layer == LayerMask.NameToLayer("Coin"))
        {
            Telretor.Node coin = other.GetComponent<Telretor.Node>();

            // Turning the collider off first keeps the same coin from triggering again while its
            // 0.2-second animation plays.
            coin.GetComponent<Collider>().enabled = false;

            #region Rotation
            coin.Sequence(new Tween[]
            {
                Telretor.Tweener_Rotate.RotateBy(coin, 0.2, 0, 360, 0),
            });
            #endregion
            #region Scale
            // Shrinks to a tenth of its size, then destroys the coin once the scale tween ends.
            coin.Sequence(new Tween[]
            {
                Telretor.Tweener_Scale.Scale(coin, 0.2, 0.1),
                Telretor.Tweener_Misc.Finish(coin,() =>
                {
                    coin.Destroy(true);
                }),
            });
            #endregion
            // Currency grows by one per coin, since the disabled collider stops repeat triggers.
            Telretor.Application.EventsManager.OnCoinCollected();
            Telretor.Application.Managers.CounterManager.AddCurrency(1);
        }
        else if (other.isTrigger && other.gameObject.layer == LayerMask.NameToLayer("Drop"))
        {
            Telretor.Node drop = other.GetComponent<Telretor.Node>();

            drop.GetComponent<Collider>().enabled = false;

            #region Rotation
            drop.Sequence(new Tween[]
            {
                Telretor.Tweener_Rotate.RotateBy(drop, 0.2, 0, 360, 0),
            });
            #endregion
            #region Scale
            // Unlike coins, drops shrink to zero and add no currency; only the event is raised.
            drop.Sequence(new Tween[]
            {
                Telretor.Tweener_Scale.Scale(drop, 0.2, 0.0),
                Telretor.Tweener_Misc.Finish(drop,() =>
                {
                    drop.Destroy(true);
                }),
            });
            #endregion
            Telretor.Application.EventsManager.OnDropCollected();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only non-trigger colliders on the Obstacle layer can end the run.
        if (!collision.collider.isTrigger && collision.collider.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
        {
            if(StatesManager.currentState == StatesManager.State.GAME && MarkerManager.Instance.state == MarkerManager.State.MOVING) 
                StatesManager.ChangeState(StatesManager.State.LOSE, (int)LoseReason.OBSTACLE);
        }
    }

    #endregion TRIGGERS/COLLISIONS
}
