/*
 * Freezes and restores a node: Pause saves its linear and angular velocity into node.pause, turns
 * simulation off and pauses its tweens. Resume writes the saved values back, turns simulation on
 * and resumes the tweens. The pause.state flag turns repeated calls into no-ops, so the saved
 * velocities are not overwritten.
 */
using UnityEngine;

namespace Telretor.Entities
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to pause and resume some node parameters.
    /// </summary>
    public static class Node_Pause
    {
        public static void Pause(this Node node)
        {
            if (!node.pause.state)
            {
                node.pause.state = true;
                node.pause.velocity = node.GetVelocity();
                node.pause.angularVelocity = node.GetAngularVelocity();
                node.SetSimulate(false);

                node.PauseTweens();
            }
        }

        public static void Resume(this Node node)
        {
            if (node.pause.state)
            {
                node.pause.state = false;
                node.SetVelocity(node.pause.velocity);
                node.SetAngularVelocity(node.pause.angularVelocity);
                node.SetSimulate(true);

                node.ResumeTweens();
            }
        }
    }
}
