/*
 * Destroys every child of its object whenever the object is disabled, walking the children from
 * last to first.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine.Utils
{
	public class ContentClearer : MonoBehaviour
	{
		void OnDisable()
		{
			var childCount = this.transform.childCount;
			if (childCount == 0) { return; }

			for (int i = childCount - 1; i >= 0; i--)
			{
				Destroy(this.transform.GetChild(i).gameObject);
			}
		}
	}
}
