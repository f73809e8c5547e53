using UnityEngine;

/// <summary>
/// One ball on the table. Its physics messages are where the table's rules start: a contact with a
/// ball or a cushion, and a drop into a pocket.
/// </summary>
public class BallController : MonoBehaviour
{
	/// <summary>
	/// Pockets are named after it and their number, Hole1 to Hole6.
	/// </summary>
	private const string HoleName = "Hole";

	[System.NonSerialized]
	public CueController cueController;
	public int id;
	public bool isMain;
	public bool isBlack;
	/// <summary>
	/// 1 a solid, -1 a stripe, 0 the cue ball, 2 the black.
	/// </summary>
	public int ballType;
	public bool isStageTarget;
	/// <summary>
	/// Moves added (or with a negative number taken) when this ball drops in a stage.
	/// </summary>
	public int addMoveNum;
	/// <summary>
	/// Object balls that passed the hit on to this one in the current shot.
	/// </summary>
	public int combinationCount;
	public bool inMove;
	public bool ballIsOut;
	public bool ballIsSelected;
	public Transform ballReflaction;
	[System.NonSerialized]
	public BodyInitializer bodyInitializer;

	private Rigidbody body;

	private GameManager GameManager { get { return cueController.gameManager; } }

	private void Awake()
	{
		body = GetComponent<Rigidbody>();
	}

	public void OnStart()
	{
		if (bodyInitializer == null)
		{
			bodyInitializer = GetComponent<BodyInitializer>();
		}
		UpdateReflaction();
	}

	public bool IsSleeping()
	{
		return body.IsSleeping();
	}

	/// <summary>
	/// The cue ball takes the velocity and spin that CueController worked out for the shot.
	/// </summary>
	public void ShotBall()
	{
		inMove = true;
		body.velocity = cueController.ballShotVelocity;
		body.angularVelocity = cueController.ballShotAngularVelocity;
	}

	/// <summary>
	/// Puts the ball back on the table at position, at rest when sleep is set.
	/// </summary>
	public void RessetPosition(Vector3 position, bool sleep)
	{
		gameObject.SetActive(true);
		ballIsOut = false;
		transform.position = position;
		bodyInitializer.position = position;
		if (sleep)
		{
			bodyInitializer.DeActivate();
		}
		UpdateReflaction();
	}

	public void UpdateReflaction()
	{
		if (ballReflaction != null)
		{
			Vector3 position = transform.position;
			ballReflaction.position = new Vector3(position.x, -position.y, position.z);
		}
	}

	public void EffectUpdate()
	{
		UpdateReflaction();
	}

	/// <summary>
	/// A scratched cue ball comes back to its place once the other balls are at rest.
	/// </summary>
	private void Update()
	{
		if (isMain && ballIsOut && cueController != null && cueController.othersSleeping)
		{
			RessetPosition(bodyInitializer.position, true);
			cueController.OnBallIsOut(false);
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		BallController other = collision.collider.GetComponent<BallController>();
		if (other != null)
		{
			cueController.OnPlayBallSound(Mathf.Clamp01(collision.relativeVelocity.magnitude / cueController.ballMaxVelocity));
			// A ball struck at rest by an object ball carries the combination on.
			if (!other.isMain && !isMain && IsSleeping())
			{
				combinationCount = other.combinationCount + 1;
			}
			if (isMain && GameManager != null && GameManager.firstHitBall == null)
			{
				GameManager.OnFirstHit(other);
			}
		}
		else if (collision.gameObject.layer == LayerMask.NameToLayer("Wall") && GameManager != null)
		{
			GameManager.OnCushion(this);
		}
	}

	/// <summary>
	/// A pocket: the ball is out, counted by the stage or the game, and leaves the table; the cue ball
	/// waits to come back.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (ballIsOut || !other.name.StartsWith(HoleName))
		{
			return;
		}

		ballIsOut = true;
		cueController.StageBallInPocket(this, int.Parse(other.name.Substring(HoleName.Length)));
		cueController.Mode89BallInPocket(this);
		if (GameManager != null)
		{
			GameManager.OnBallInPocket(this);
		}

		body.Sleep();
		if (isMain)
		{
			cueController.OnBallIsOut(true);
			return;
		}

		cueController.ballControllers.Remove(this);
		gameObject.SetActive(false);
		if (GameManager != null)
		{
			cueController.SetGui9BallAuto();
		}
	}
}
