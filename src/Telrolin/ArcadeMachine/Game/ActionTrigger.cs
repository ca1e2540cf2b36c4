/*
 * Filters Unity physics callbacks by tag and passes each match to a virtual hook that subclasses
 * override. Each callback runs only when its own flag is set, and the hook gets the original
 * collider or collision.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game
{
	public class ActionTrigger : MonoBehaviour
	{
		public string[] TagsToCheck;
		public bool TriggerEnter;
		public bool TriggerExit;
		public bool CollisionEnter;
        public GameController Game;
		void OnTriggerEnter(Collider other)
		{
			if (!TriggerEnter)
			{
				return;
			}
			// The hook runs once for each matching entry, so a tag listed twice fires it twice.
			// TagsToCheck must not be null.
			for (int i = 0; i < TagsToCheck.Length; i++)
			{
				if (other.CompareTag(TagsToCheck[i]))
				{
					TriggerEntered(other);
				}
			}
		}

		protected virtual void TriggerEntered(Collider other)
		{
		}
		void OnTriggerExit(Collider other)
		{
			if (!TriggerExit)
			{
				return;
			}
			for (int i = 0; i < TagsToCheck.Length; i++)
			{
				if (other.CompareTag(TagsToCheck[i]))
				{
					TriggerExited(other);
				}
			}
		}

		protected virtual void TriggerExited(Collider other)
		{
		}
		
		void OnCollisionEnter(Collision collision)
		{
			if (!CollisionEnter)
			{
				return;
			}
			for (int i = 0; i < TagsToCheck.Length; i++)
			{
				if (collision.gameObject.CompareTag(TagsToCheck[i]))
				{
					CollisionEntered(collision);
				}
			}
		}

		protected virtual void CollisionEntered(Collision collision)
		{
		}

	}
}
