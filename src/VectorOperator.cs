using UnityEngine;

/// <summary>
/// Vector helpers for the cue's guide lines and the ball in hand.
/// </summary>
public static class VectorOperator
{
	/// <summary>
	/// The vector on the table's plane (y dropped), normalized when asked.
	/// </summary>
	public static Vector3 getProjectXZ(Vector3 v, bool normalize)
	{
		Vector3 projection = new Vector3(v.x, 0f, v.z);
		return normalize ? projection.normalized : projection;
	}

	/// <summary>
	/// The cue ball's velocity after it meets what lies ahead of position. A struck ball takes the
	/// part along the line between the centres (hitBallVelocity) and the cue ball keeps the rest,
	/// turned a little by side spin; a cushion reflects it.
	/// </summary>
	public static Vector3 getBallVelocity(float ballRadius, Vector3 velocity, Vector3 position, LayerMask mask, float distance,
		ref Vector3 hitBallVelocity, ref Collider hitCollider, float spin)
	{
		RaycastHit hit;
		if (!Physics.SphereCast(new Ray(position - ballRadius * velocity.normalized, velocity), ballRadius, out hit, distance, mask))
		{
			hitBallVelocity = Vector3.zero;
			return velocity;
		}

		hitCollider = hit.collider;
		if (hitCollider.GetComponent<BallController>() != null)
		{
			Vector3 line = getProjectXZ(hitCollider.transform.position - position, true);
			hitBallVelocity = Vector3.Dot(velocity, line) * line;
			Vector3 after = velocity - hitBallVelocity;
			return after + spin * after.magnitude * Vector3.Cross(Vector3.up, after.normalized);
		}

		hitBallVelocity = Vector3.zero;
		Vector3 normal = getProjectXZ(hit.normal, true);
		return velocity - 2f * Vector3.Dot(velocity, normal) * normal;
	}

	/// <summary>
	/// Places the ball in hand at point, kept inside the quad's area by the ball's radius.
	/// </summary>
	public static void MoveBallInQuad(Transform quad, float ballRadius, Vector3 point, ref Vector3 position)
	{
		Vector3 center = quad.position;
		Vector3 half = 0.5f * quad.lossyScale;
		position = new Vector3(
			Mathf.Clamp(point.x, center.x - half.x + ballRadius, center.x + half.x - ballRadius),
			point.y,
			Mathf.Clamp(point.z, center.z - half.z + ballRadius, center.z + half.z - ballRadius));
	}
}
