/*
 * Sends tagged trigger entries to GameController, which plays a drop sound and may mark the ball
 * scored.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game.Colliders
{
    public class DropCollider : ActionTrigger
    {
        protected override void TriggerEntered(Collider other)
        {
            Game.DropColliderBallHit(other.gameObject);
        }
        protected override void TriggerExited(Collider other)
        {
            base.TriggerExited(other);
        }
    }
}
