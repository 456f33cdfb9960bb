/*
 * Plays footstep sounds when a toe bone touches the floor, for characters within 20 units of the
 * player. Init waits for the ResourceManager, loads two clips, finds both toe bones under the
 * parent and builds the floor layer mask. Only after that does the per-frame check run. Each
 * frame, a small sphere at each toe is tested against the floor layer, and a sound fires only on
 * the frame a foot first touches it. OnFootStep spaces sounds at least 0.1 s apart.
 */
using System;
using System.Collections;
using ThirdPersonCover;
using UnityEngine;

public class FootStep : MonoBehaviour
{
	private const float SEARCHRADIUS = 0.05f;

	private const float UPDATE_DELAY = 0.1f;

	private const int LEFT_FOOT = 0;

	private const int RIGHT_FOOT = 1;

	private bool isInitialized;

	private AudioSource audiosource;

	private int _lastStepIndex;

	private string[] footBonesNames = new string[]
	{
		"mixamorig:LeftToeBase",
		"mixamorig:RightToeBase"
	};

	private Transform[] footBones = new Transform[2];

	private const int MAX_FOUND_COLLIDERS_COUNT = 4;

	/// <summary>
	/// Shared buffer reused by both per-foot queries to avoid allocating each frame. At most four
	/// hits are kept.
	/// </summary>
	private Collider[] foundColliders = new Collider[MAX_FOUND_COLLIDERS_COUNT];

	/// <summary>
	/// Remember whether each foot was on the floor last frame, so a step sounds once on contact
	/// instead of every frame while the foot stays down.
	/// </summary>
	private bool leftFootIn;

	private bool rightFootIn;

	private AudioClip[] footstep = new AudioClip[2];

	private AudioClip[] crouchstep = new AudioClip[2];

	private const float MaxSoundsThreshold = 0.1f;

	private float lastTimer;

	private int floorLayerMask;

	private float timer;

	private void Awake()
	{
		this.audiosource = base.GetComponent<AudioSource>();
	}

	public void Start()
	{
		base.StartCoroutine(this.Init());
	}

	private void Update()
	{
		// 400 is 20 squared, so feet are checked only within 20 units of the player.
		if ((MainController.instance.GetPlayer().transform.position - base.transform.position).sqrMagnitude < 400f)
		{
			this.UpdateFootColliders();
		}
	}

	private void UpdateFootColliders()
	{
		if (this.isInitialized)
		{
			// Cleared first because the non-alloc query leaves old entries past its hit count, and
			// CheckFloor scans the whole buffer.
			System.Array.Clear(this.foundColliders, 0, this.foundColliders.Length);
			Physics.OverlapSphereNonAlloc(this.footBones[LEFT_FOOT].position, SEARCHRADIUS, this.foundColliders, this.floorLayerMask);
			if (this.CheckFloor(this.foundColliders))
			{
				if (!this.leftFootIn)
				{
					this.leftFootIn = true;
					this.OnFootStep();
				}
			}
			else
			{
				this.leftFootIn = false;
			}
			System.Array.Clear(this.foundColliders, 0, this.foundColliders.Length);
			Physics.OverlapSphereNonAlloc(this.footBones[RIGHT_FOOT].position, SEARCHRADIUS, this.foundColliders, this.floorLayerMask);
			if (this.CheckFloor(this.foundColliders))
			{
				if (!this.rightFootIn)
				{
					this.rightFootIn = true;
					this.OnFootStep();
				}
			}
			else
			{
				this.rightFootIn = false;
			}
		}
	}

	private IEnumerator Init()
	{
		while (ResourceManager.instance == null || !ResourceManager.instance.Initialized)
		{
			yield return new WaitForEndOfFrame();
		}
		this.footstep[0] = (ResourceManager.instance.GetResourceItemAsObject("Audio/footsteps/footstep1") as AudioClip);
		this.footstep[1] = (ResourceManager.instance.GetResourceItemAsObject("Audio/footsteps/footstep2") as AudioClip);
		// The toe bones are searched from the parent transform, so this component must sit on a
		// child of the rigged character.
		this.footBones[LEFT_FOOT] = base.transform.parent.SearchHierarchyForChild(this.footBonesNames[LEFT_FOOT], false);
		this.footBones[RIGHT_FOOT] = base.transform.parent.SearchHierarchyForChild(this.footBonesNames[RIGHT_FOOT], false);
		this.floorLayerMask = 1 << LayerMask.NameToLayer("floor");
		this.isInitialized = true;
		yield break;
	}

	private int GetNextFootStep()
	{
		int attempts = 0;
		int stepIndex;
		// With more than two clips, it retries up to ten times to avoid repeating the previous
		// clip. Otherwise it picks any index at random.
		if (this.footstep.Length > 2)
		{
			do
			{
				stepIndex = UnityEngine.Random.Range(0, this.footstep.Length);
				if (stepIndex != this._lastStepIndex)
				{
					this._lastStepIndex = stepIndex;
					break;
				}
				attempts++;
			}
			while (attempts < 10);
		}
		else
		{
			stepIndex = UnityEngine.Random.Range(0, this.footstep.Length);
		}
		return stepIndex;
	}

	public void OnFootStep()
	{
		if (!this.isInitialized)
		{
			return;
		}
		// Throttles to one sound per 0.1 s, so both feet landing together play a single clip.
		if (Time.time - this.lastTimer > MaxSoundsThreshold)
		{
			this.lastTimer = Time.time;
			this.audiosource.PlayOneShot(this.footstep[this.GetNextFootStep()]);
		}
	}

	private bool CheckFloor(Collider[] _foundColliders)
	{
		for (int i = 0; i < MAX_FOUND_COLLIDERS_COUNT; i++)
		{
			if (!(_foundColliders[i] == null))
			{
				// The layer bit is compared for equality with the single-bit floor mask, so a
				// collider counts only if it is on the floor layer itself.
				if (1 << _foundColliders[i].gameObject.layer == this.floorLayerMask)
				{
					return true;
				}
			}
		}
		return false;
	}
}
