/*
 * Stores two inspector-set root transforms, source and target bones; no logic.
 */
using UnityEngine;

public class BonesTransformTransfer : MonoBehaviour {

	public Transform SourceRootBones;
	public Transform TargetRootBones;
}
