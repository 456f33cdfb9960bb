/*
 * Disables the ragdoll at start, leaving the animated character active.
 */
using UnityEngine;

public class DebugCharacterScript : MonoBehaviour
{
	private RagDollPhysX ragDollPhysX;

	private void Awake()
	{
		this.ragDollPhysX = base.GetComponent<RagDollPhysX>();
	}

	private void Start()
	{
		this.ragDollPhysX.TurnRegDoll(false);
	}
}
