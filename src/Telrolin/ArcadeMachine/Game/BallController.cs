/*
 * Holds per-ball flags that GameController's collider handlers read and update during a throw.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game
{
	public class BallController : MonoBehaviour
	{
		public bool Thrown = false;
		public bool Scored = false;
		public bool ShootedInTimer = false;
		public bool IsTrigger = false;
		public bool HitToBank = false;
		public bool CanPickUp;
	}
}
