/*
 * Per-ball state flags that the collider scripts read and reset during play.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
	public bool ShootedInTimer;
	public bool Scored;
	public bool Thrown;
	public bool Picked;
	public int Id;
	public bool CanPickUp;
	public bool HitToBank;
	public float PrevColliderRadius;
}
