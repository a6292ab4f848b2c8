using UnityEngine;

/// <summary>
/// Pooled missile of the missile launcher: heads for target, then for mainTarget once
/// initialTargetChangeTimer has passed, and hits the first monster it touches or burns out.
/// </summary>
public class HomingMissle : MonoBehaviour {

	public GameObject target;
	public GameObject mainTarget;
	public float kProportionalConst;
	public float maxSpeed;
	public float initialTargetChangeTimer;
	public bool isTrackingInitialTarget;
	public float fuelAmount;

	[SerializeField]
	private int damage;

	// maxSpeed is a step per 1/43 s, so 0.35 flies about 15 units a second.
	const float kStepsPerSecond = 43f;

	Transform myTransform;
	Vector3 velocity;
	float age;

	void Awake()
	{
		myTransform = transform;
	}

	void OnEnable()
	{
		velocity = Vector3.zero;
		age = 0;
	}

	void Update()
	{
		age += Time.deltaTime;
		if (age >= fuelAmount)
		{
			Remove();
			return;
		}
		if (isTrackingInitialTarget && age >= initialTargetChangeTimer)
			isTrackingInitialTarget = false;

		Vector3 goal = (isTrackingInitialTarget ? target : mainTarget).transform.position;
		goal.z = 0;
		Vector3 desired = (goal - myTransform.position).normalized * maxSpeed;
		velocity += (desired - velocity) * kProportionalConst;
		myTransform.position += velocity * Time.deltaTime * kStepsPerSecond;
		myTransform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.layer == Definitions.kEnemyLayer)
		{
			other.GetComponent<ObjectEntity>().TakeDamage(damage, null);
			Remove();
		}
	}

	void Remove()
	{
		FastPoolManager.GetPool(13, null, false).FastDestroy(gameObject);
	}
}
