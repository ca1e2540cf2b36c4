/*
 * Plays the bounce sound through the AudioController singleton when a tagged collision begins.
 */
using Telrolin.Game.Utils;
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game.Colliders
{
	public class SideCollider : ActionTrigger
	{
		protected override void CollisionEntered(Collision collision)
		{
			SingletonInstance<AudioController>.Instance.PlayBounceSound();
		}
	}
}
