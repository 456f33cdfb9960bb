/*
 * Switches a character between animated and ragdoll physics. Awake caches every collider and
 * rigidbody in the hierarchy plus the head-top bone's local pose. On entering ragdoll, TurnRegDoll
 * enables the colliders and simulated bodies and kicks the hips with five times the root velocity.
 * It also disables the animator, motor and AI, and after 2.5 seconds arms a one-shot freeze. While
 * ragdolled, LateUpdate keeps limbs within 4 units of a point above the root and caps their speeds
 * for the first 3 seconds. The armed freeze then makes the bodies kinematic if the root is not
 * rising, and disables the colliders.
 */
using UnityEngine;

public class RagDollPhysX : MonoBehaviour
{
	private const float maxRadius = 4f;
	protected Rigidbody myCachedRb;
	protected Collider[] cachedCollides;
	protected Rigidbody[] cachedRbsComponets;
	protected Vector3 headTopEndPosition;
	protected Vector3 headTopEndScale;
	protected Quaternion headTopEndRotation;

	private Transform headTopEnd;

	private bool ragdollState;

	/// <summary>
	/// Center of the clamp sphere, 0.85 units above the root position.
	/// </summary>
	Vector3 offset = new Vector3(0, 0.85f, 0);

	/// <summary>
	/// Refreshed every frame while not ragdolled, so it holds the moment the ragdoll started and
	/// the 3-second clamp window counts from there.
	/// </summary>
	private float updateTimer;

    private bool TurnOffRBsByVerticalVelocity;
	private float cachedVelocity;

    private void Awake()
	{
		GetCachedComponents();
	}
public void TurnRegDoll(bool _state)
	{
		ragdollState = _state;

		// The head-top bone's local pose is captured on entering ragdoll and restored on leaving,
		// because the simulation can move that bone.
		if (_state)
		{
			SaveHeadTop();
		}
		else
		{
			LoadHeadTop();
		}


		foreach (var col in cachedCollides)
		{
			col.enabled = _state;
		}
		foreach (var rb in cachedRbsComponets)
		{
			// Bodies are kinematic without gravity while animated and simulated with gravity while
			// ragdolled. These arrays include the root's own components; TurnInGamePhysic, called
			// below, then sets the root collider and body again.
			rb.isKinematic = !_state;
			rb.useGravity = _state;
		}

		if (_state)
		{
			foreach (var rb in cachedRbsComponets)
			{

				// A case-insensitive name match picks the hips bone and launches it with five
				// times the root velocity. For example, 2 units/s forward becomes 10 units/s.
				if (rb.gameObject.name.ToLower() == "mixamorig:Hips".ToLower())
				{
					rb.velocity = myCachedRb.velocity*5;
				}
			}
		}

		TurnInGamePhysic(!_state);
		TurnObjectLogic(!_state);


        // The head collider is the inverse of the ragdoll state: off while ragdolled, even though
        // the loop above turned it on, and on while animated.
        Transform neck = transform.SearchHierarchyForChild("head");
		if (neck != null)
		{
			Collider col = neck.GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = !_state;
			}
		}
        if (_state)
        {
            // After 2.5 seconds the flag lets TurnOffRbsByVelocity run once on the next
            // LateUpdate.
            MainProcessLogic.instance.StartCoroutine(MainProcessLogic.instance.WaitTime(2.5f, () => {
                TurnOffRBsByVerticalVelocity = true;
            }));
        }
	}

	/// <summary>
	/// A _state of true means normal animated physics: root capsule and body active, animator on,
	/// and every TurnCollider receiver told the same.
	/// </summary>
	protected virtual void TurnInGamePhysic(bool _state)
	{

		CapsuleCollider bodyCollider = GetComponent<CapsuleCollider>();
		if (bodyCollider != null)
		{
			bodyCollider.enabled = _state;
		}

		Rigidbody rb = GetComponent<Rigidbody>();
		if (rb != null)
		{
			rb.detectCollisions = _state;
			rb.isKinematic = !_state;
			rb.useGravity = _state;
		}

		BroadcastMessage("TurnCollider", _state);
		GetComponent<Animator>().enabled = _state;
	}

	protected void GetCachedComponents()
	{
        // Must run before SaveHeadTop, which reads the bone found here.
        headTopEnd = transform.SearchHierarchyForChild("mixamorig:HeadTop_End");
		SaveHeadTop();
        cachedCollides = transform.GetComponentsInChildren<Collider>();
		cachedRbsComponets = transform.GetComponentsInChildren<Rigidbody>();
		myCachedRb = GetComponent<Rigidbody>();
	}

	protected void TurnObjectLogic(bool _state)
	{
		ThirdPersonCover.CharacterMotor cm = GetComponent<ThirdPersonCover.CharacterMotor>();
		if (cm != null)
			cm.enabled = _state;
		var mob = GetComponent<MobAI>();
		if (mob != null)
			mob.enabled = _state;
	}
	
	protected void LoadHeadTop()
	{
		headTopEnd.localPosition = headTopEndPosition;
		headTopEnd.localRotation = headTopEndRotation;
		headTopEnd.localScale = headTopEndScale;
	}

	protected void SaveHeadTop()
	{
		headTopEndPosition = headTopEnd.localPosition;
		headTopEndRotation = headTopEnd.localRotation;
		headTopEndScale = headTopEnd.localScale;
	}



	private void LateUpdate()
	{
		if (ragdollState)
		{
			if (Time.time - updateTimer < 3f)
			{
				Vector3 center = transform.position + offset;
				foreach (Collider col in cachedCollides)
				{
					// A collider farther than 4 units from the center is pulled back onto the
					// 4-unit sphere along the same direction. For example, a limb 6 units straight
					// up ends up 4 units up.
					if (Vector3.SqrMagnitude(col.transform.position - center) > maxRadius * maxRadius)
					{
						col.transform.position = center + (col.transform.position - center).normalized * maxRadius;
					}

				}
				foreach (Rigidbody rb in cachedRbsComponets)
				{
					// Linear speed is capped at 10 and angular speed at 720, keeping each
					// direction.
					if (rb.velocity.magnitude>10f)
					{
						rb.velocity = rb.velocity.normalized * 10;
					}
					if (rb.angularVelocity.magnitude > 720)
					{
						rb.angularVelocity = rb.angularVelocity.normalized * 720;
					}
				}
			}
		}
		else
		{
			updateTimer = Time.time;
		}
        TurnOffRbsByVelocity();
    }


    private void TurnOffRbsByVelocity()
    {
        if (TurnOffRBsByVerticalVelocity && gameObject!=null)
        {
            // Bodies freeze only if the root's vertical speed is under 0.1. The colliders are
            // disabled and the flag cleared either way, so this runs once per arming.
            if (myCachedRb.velocity.y < 0.1f)
            {
                foreach (Rigidbody rb in cachedRbsComponets)
                {
                    if (rb != null)
                    {
                        rb.isKinematic = true;
                    }
                }
            }
            foreach (Collider col in cachedCollides)
            {
                col.enabled = false;
            }

            TurnOffRBsByVerticalVelocity = false;
        }
    }
}
