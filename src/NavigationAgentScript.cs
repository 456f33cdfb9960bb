/*
 * Drives a NavMeshAgent that runs ahead of a MobAI "hunter" as a moving lead point. Each frame it
 * heads for the target and writes its own position into the hunter's destination. Its speed drops
 * as it gets farther from the hunter, and it stops near the target while the hunter can see it. If
 * it gets too far ahead on a sharply turning path, it halts and warps back to the hunter after 0.5
 * s. Callers set it up through NavAgentSettings.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class NavigationAgentScript : MonoBehaviour
{
	public bool stopFlag;

	public GameObject OWNER_FOR_DEBUG;

	public NavigationAgentScript.NavAgentSettings settings;

	/// <summary>
	/// Time when the agent first stalled while too far ahead. Values of 0 or less mean that no
	/// stall is being timed.
	/// </summary>
	private float warpTimer;

	private const float MAX_WARP_TIMER = 0.5f;

	private NavMeshAgent agent;

	private const float MoveForWarpThreshold = 1f;

	private const float SQMoveForWarpThreshold = 1f;

	private const float TimerForWarpThreshold = 1f;

	private float thresholdTimer;

	private Vector3 savedPosition;

	private void Start()
	{
		this.agent = base.GetComponent<NavMeshAgent>();
		Transform cube = base.transform.SearchHierarchyForChild("Cube", true);
		if (cube != null)
		{
			UnityEngine.Object.Destroy(cube.gameObject);
		}
	}

	private void Update()
	{
		if (this.settings == null)
		{
			return;
		}
		if (this.settings.target == null || this.settings.hunter == null)
		{
			return;
		}
		this.OWNER_FOR_DEBUG = this.settings.hunter.gameObject;
		Vector3 position = this.settings.hunter.transform.position;
		if (this.agent.isOnNavMesh)
		{
			this.agent.SetDestination(this.settings.target.position);
		}
		// Too far ahead of the hunter: a path that bends sharply right away makes it stop and,
		// after 0.5 s, jump back onto the hunter.
		if ((position - base.transform.position).magnitude > this.settings.maxDistance)
		{
			if (!this.ValidateAgentMoveDirection())
			{
				this.agent.speed = 0f;
				if (this.warpTimer > 0f)
				{
					if (Time.time - this.warpTimer > MAX_WARP_TIMER)
					{
						// Set to -1 so that the next stall starts a new 0.5 s count instead of
						// warping at once.
						this.warpTimer = -1f;
						this.agent.Warp(this.settings.hunter.transform.position);
					}
				}
				else
				{
					this.warpTimer = Time.time;
				}
			}
			else
			{
				this.DropDownAgentSpeed();
			}
		}
		else
		{
			this.DropDownAgentSpeed();
		}
		// The hunter is steered toward this agent, not straight to the target.
		this.settings.hunter.currentDestinationPosition = base.transform.position;
		if (this.stopFlag)
		{
			// stopFlag overrides any speed chosen above for this frame.
			this.agent.speed = 0f;
		}
	}

	private void DropDownAgentSpeed()
	{
		if (this.ValidateAgentMoveDistance())
		{
			// Speed falls off with distance from the hunter. For example, at 0.74 units the factor
			// is (0.74 + 0.01) / 1.5 = 0.5, giving half of settings.speed. From about 1.49 units
			// on, Lerp clamps the factor and the speed is 0.01.
			float distanceFactor = (base.transform.position - this.settings.hunter.transform.position).magnitude + 0.01f;
			distanceFactor /= 1.5f;
			this.agent.speed = Mathf.Lerp(this.settings.speed, 0.01f, distanceFactor);
		}
		else
		{
			this.agent.speed = 0f;
		}
	}

	public bool IsThisTarget(Transform _target)
	{
		// Returns false when no settings have been assigned.
		return !(this.settings == null) && this.settings.target == _target;
	}

	public void SetNewTarget(Transform _target, float _minDistanceToClose = -1f)
	{
		if (this.settings == null)
		{
			return;
		}
		this.settings.target = _target;
		if (_minDistanceToClose < 0f)
		{
			// A negative distance falls back to the hunter's own closing distance, as in the
			// settings constructor.
			this.settings.minDistanceClose = this.settings.hunter.minDistanceTocloseMoveTarget;
		}
		else
		{
			this.settings.minDistanceClose = _minDistanceToClose;
		}
		this.agent.SetDestination(this.settings.target.position);
	}

	private bool ValidateAgentMoveDirection()
	{
		NavMeshPath path = this.agent.path;
		if (path.status == NavMeshPathStatus.PathComplete)
		{
			if (path.corners.Length > 1)
			{
				// Compares the directions from the hunter to the first two path corners. A gap of
				// 30 degrees or more counts as a sharp turn.
				Vector3 from = path.corners[0] - this.settings.hunter.transform.position;
				Vector3 to = path.corners[1] - this.settings.hunter.transform.position;
				float angle = Vector3.Angle(from, to);
				if (angle < 30f)
				{
					return true;
				}
				return false;
			}
			else
			{
				return false;
			}
		}
		// An incomplete path counts as valid, so it never triggers the warp.
		return true;
	}

	private bool ValidateAgentMoveDistance()
	{
		// The agent keeps moving while it is outside the closing distance, or while the hunter
		// cannot see the target.
		return (this.settings.target.transform.position - base.transform.position).magnitude > this.settings.minDistanceClose || !this.settings.hunter.VisibilityTargetCheck();
	}

	public void OnMoveToTargetMissionUpdate()
	{
		// Sampled once per second: if the agent moved less than 1 unit since the last sample, it
		// is taken as stuck and warped onto the hunter.
		if (Time.time - TimerForWarpThreshold > this.thresholdTimer)
		{
			if ((this.savedPosition - base.transform.position).sqrMagnitude < SQMoveForWarpThreshold)
			{
				this.agent.Warp(this.settings.hunter.transform.position);
			}
			this.savedPosition = base.transform.position;
			this.thresholdTimer = Time.time;
		}
	}

	public void CalculatePath(Vector3 _targetPosition, NavMeshPath _path)
	{
		this.agent.CalculatePath(_targetPosition, _path);
	}

	public class NavAgentSettings
	{
		public Transform target;

		public float speed;

		public MobAI hunter;

		public float maxDistance;

		public float minDistanceClose;

		public NavAgentSettings(Transform _target, float _speed, MobAI _hunter, float _maxDistance, float _minDistanceToClose = -1f)
		{
			this.target = _target;
			this.speed = _speed;
			this.hunter = _hunter;
			this.maxDistance = _maxDistance;
			if (_minDistanceToClose < 0f)
			{
				this.minDistanceClose = _hunter.minDistanceTocloseMoveTarget;
			}
			else
			{
				this.minDistanceClose = _minDistanceToClose;
			}
		}
	}
}
