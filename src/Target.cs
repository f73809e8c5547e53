/*
 * Holds the collider of one target listed by TargetsAI.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
	public Collider targetCollider;
}
