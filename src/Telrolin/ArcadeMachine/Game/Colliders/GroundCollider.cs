/*
 * Sends tagged trigger entries to GameController, which ends a thrown ball's throw.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game.Colliders
{
    public class GroundCollider : ActionTrigger
    {
        protected override void TriggerEntered(Collider other)
        {
            Game.GroundColliderBallHit(other.gameObject);
        }
    }
}
