/*
 * Sends tagged trigger entries and exits to GameController, which ends a throw on entry and lowers
 * the dock count on exit.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game.Colliders
{
    public class BackCollider : ActionTrigger
    {
        protected override void TriggerEntered(Collider other)
        {
            Game.BackColliderBallHit(other.gameObject);
        }
        protected override void TriggerExited(Collider other)
        {
            Game.BackColliderBallExit(other.gameObject);
        }
    }
}
