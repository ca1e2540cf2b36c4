/*
 * Turns its object by -8 degrees about Z every frame, so the spin speed depends on the frame rate.
 */
using UnityEngine;

namespace Telrolin.ArcadeMachine
{
	public class Rotator : MonoBehaviour
	{
		void Update()
		{
            transform.Rotate(new Vector3(0, 0, -8));
		}
	}
}
