/*
 * Plays the machine-back sound through the AudioController singleton on each tagged collision that
 * begins.
 */
using Telrolin.Game.Utils;
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game.Colliders
{
    public class MachineBackCollider : ActionTrigger
    {
        protected override void CollisionEntered(Collision collision)
        {
            SingletonInstance<AudioController>.Instance.PlayMachineBackSound();
        }
    }
}
