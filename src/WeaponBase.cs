/*
 * Base behaviour for a weapon held by a character. Initialize must run first: it caches the
 * owner's controller, character data, audio source and abilities, reports rounds to the callback,
 * and clones the weapon's "firepoint" child into a free object that LateUpdate keeps on the
 * firepoint. Shooting plays a sound, shows the muzzle effect spawned on enable under that clone,
 * and casts a ray spread by accuracy. ShootRay then damages each non-trigger, non-allied hit in
 * the hit sorter's order until a collider that cannot be pierced. Ammo counts come from the
 * owner's weapon set, and destruction removes the clone, the effect and the player's weapon icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class WeaponBase : MonoBehaviour
{
	//---------------------  INFORM FIELDS   -----------------------
	public enum WeaponClassType
	{
		none,
		Gun,
		Rifle,
		assaultRifle,
		RocketLauncher,
		Shotgun,
		Grenade
	}
	public string weaponName;
	public Weapon.State weaponState;
	protected Weapon.Abilities weaponAbilities;
	public CharacterType ownerType { get; protected set; }
	[Tooltip("field of view koefficient")]
	public float fovK = 1f;	// per-weapon figure, shows wider or closer FOV
	protected float lastFireTime;
	protected AudioSource audioSource;
	protected GameObject owner;
	protected RootCharacterController ownerController;
	protected CharacterMain ownerMain;
	protected float lastActionPauseDecrementTimer;
	/// <summary>
	/// Called with (rounds, all held rounds), or with ReloadController.INFINITE_ROUNDS as the
	/// second value when ammo is infinite; may be null.
	/// </summary>
	protected Action<int, int> onRoundsChange;
	protected GameObject cachedWeaponFirePoint;
	/// <summary>
	/// A root-level copy of the firepoint, not parented to the weapon; effects attach to it, and
	/// OnDestroy destroys it half a second later.
	/// </summary>
	protected GameObject lerpedFirePoint;

	/// <summary>
	/// Stays null until LoadEffect's delayed spawn succeeds, so it is only shown through
	/// WeaponEffect's null check.
	/// </summary>
	private GameObject weaponEffect;
	ParticleSystem[] weaponEffectParticles;
	/// <summary>
	/// On the first enable this can run before Initialize; LoadEffect's 0.05 s delay gives
	/// Initialize a chance to create the clone the effect hangs on.
	/// </summary>
	protected virtual void OnEnable()
	{
		LoadEffect();
	}
	void OnDisable()
	{
		HideEffect();
	}
	void OnDestroy()
	{		
		string deploySound = "audio/weapons/deploy1";
		PlaySound(deploySound);

		if (lerpedFirePoint != null)
		{
			Destroy(lerpedFirePoint, 0.5f);
		}
		// MainController.instance may already be gone while the scene is unloading; in that case
		// the icon step is skipped.
		if (MainController.instance != null && ownerMain.myType == CharacterType.PlayerCharacter)
		{
			MainController.instance.GetControllerByName("Reload").transform.SearchHierarchyForChild("WeaponIcon").GetComponent<Image>().enabled = false;
		}
		UnloadEffect();
	}
	
	//---------------------   METHODS   -----------------------

	public WeaponClassType GetWeaponClassType()
	{
		// An unknown weaponName logs an error and yields none.
		return GetweaponAnimationClassTypeByInGameName(weaponName);
	}

	public static WeaponClassType GetweaponAnimationClassTypeByInGameName(string _name)
	{
		WeaponClassType _type = WeaponClassType.none;
		// Matching is case-insensitive, and several names share a class: "UZI" lowercases to "uzi"
		// and gives Gun. A null name throws here.
		switch (_name.ToLower())
		{
			case "silencer":
			case "gun":
			case "tes9":
			case "uzi":
				_type = WeaponClassType.Gun;
				break;

			case "rifle":
				_type = WeaponClassType.Rifle;
				break;

			case "shotgun":
				_type = WeaponClassType.Shotgun;
				break;

			case "ak47":
			case "m16":
				_type = WeaponClassType.assaultRifle;
				break;

			case "throwweapon":
				_type = WeaponClassType.Grenade;
				break;

			case "rocketlauncher":
				_type = WeaponClassType.RocketLauncher;
				break;

			default:
				Debug.LogError("Invalid weaponName " + _name, false);
				break;
		}
		return _type;		
	}
	public virtual Weapon.State GetWeaponState()
	{
		return Weapon.State.Normal;
	}

	public virtual GameObject GetOwner()
	{
		return owner;
	}

	/// <summary>
	/// Start, AmmoShowCountRefresh and every shot read the owner references set here. The owner
	/// must carry a CharacterMain, because its type is read immediately.
	/// </summary>
	public virtual void Initialize(GameObject _owner, Weapon.Abilities _abilities, Action<int,int> _onRoundsChange = null)
	{
		owner = _owner;
		ownerController = owner.GetComponent<RootCharacterController>();
		ownerMain = owner.GetComponent<CharacterMain>();
		ownerType = ownerMain.myType;
		weaponAbilities = _abilities;
		audioSource = _owner.GetComponent<AudioSource>();
		onRoundsChange = _onRoundsChange;
		if (null != _onRoundsChange) {
			if (weaponAbilities.infiniteAmmo) {
				_onRoundsChange(ownerMain.characterWeaponsSet.GetWeaponResource(weaponName).rounds, ReloadController.INFINITE_ROUNDS);
			} else {
				_onRoundsChange(ownerMain.characterWeaponsSet.GetWeaponResource(weaponName).rounds, ownerMain.characterWeaponsSet.GetWeaponResource(weaponName).allHavingrounds);
			}
		}
		// The "throwweapon" weapon skips firepoint setup and the deploy sound. Its clone stays
		// null, so LateUpdate returns early and LoadEffect never spawns an effect for it.
		if ("throwweapon" != weaponName) {
			//Find firepoint
			try {
				// Any exception here, such as a missing "firepoint" child, is caught and logged,
				// which can leave both points null.
				cachedWeaponFirePoint = this.transform.SearchHierarchyForChild("firepoint").gameObject;
				lerpedFirePoint = Instantiate(cachedWeaponFirePoint, cachedWeaponFirePoint.transform.position, cachedWeaponFirePoint.transform.rotation);
				// Weapon "uzi" on owner "Bot1" gets the name "LFP_uzi_Bot1".
				lerpedFirePoint.name = "LFP_" + weaponName + "_" + owner.name;
			} catch {
				Debug.LogError("Can't find firepoint in weapon " + weaponName, false);
			}
			string deploySound = "audio/weapons/deploy1";
			PlaySound(deploySound);
		}
	}

	/// <summary>
	/// This runs after Update and animation, so the clone takes the firepoint's final pose for the
	/// frame.
	/// </summary>
	void LateUpdate()
	{
		if (lerpedFirePoint == null || cachedWeaponFirePoint == null) {
			return;
		}
		lerpedFirePoint.transform.position = cachedWeaponFirePoint.transform.position;
		lerpedFirePoint.transform.rotation = cachedWeaponFirePoint.transform.rotation;
	}
	public virtual void Shoot(RootCharacterController Shooter) {
		ShootProcess(Shooter);
	}

	protected void PlayShootSound()
	{
		string shootSound = "audio/weapons/" + weaponName + "_shot";
		PlaySound(shootSound);
	}
	public void PlayReloadSound()
	{
		string reloadSound = "audio/weapons/" + weaponName + "_reload";
		PlaySound(reloadSound);
	}
	protected void PlaySound(string resName, float pos = 0f)
	{
		ownerController.PlaySound(resName, pos);
	}
	/// <summary>
	/// Order: sound, muzzle effect, then the shooter's own OnShoot reaction. No ray is cast here.
	/// </summary>
	protected virtual void ShootProcess(RootCharacterController Shooter)
	{
		PlayShootSound();
		WeaponEffect();
		Shooter.OnShoot();
	}
	protected void WeaponEffect()
	{
		if (null != weaponEffect) {
			ShowEffect();
		}
	}
	/// <summary>
	/// Each call spawns a new effect copy under the clone after 0.05 s of game time and destroys it
	/// 2 s later, whereas LoadEffect keeps one reusable instance.
	/// </summary>
	protected void WeaponEffectSaved() {
		string path = "prefabs/weapon_effects/" + weaponName + "_effect";
		GameObject prefab = ResourceManager.instance.GetResourceItemAsObject(path) as GameObject;
		StartCoroutine(this.WaitTime(0.05f, () => {
			if (lerpedFirePoint != null)         {
				GameObject go = Instantiate(prefab, lerpedFirePoint.transform.position, lerpedFirePoint.transform.rotation);;
				go.transform.parent = lerpedFirePoint.transform;     
				Destroy(go, 2);
			}
		}, TimeType.GameTime));
		
	}
	/// <summary>
	/// shotSpeed is shots per second. With shotSpeed 4 the gap is 0.25 s, so after lastFireTime
	/// 10.0 the weapon is ready once Time.time passes 10.25. A shotSpeed of 0 gives an infinite
	/// gap, so the weapon is never ready.
	/// </summary>
	public bool IsWeaponReadyToShot()
	{
		if (lastFireTime + (1 / weaponAbilities.shotSpeed) < Time.time)
			return true;
		return false;
	}

	/// <summary>
	/// Returns false when the hit's root carries a CharacterMain, and true otherwise.
	/// </summary>
	protected bool NeedIDrawBullitTrail(RaycastHit _hitInfo)
	{
		if (_hitInfo.collider.transform.root.GetComponent<CharacterMain>() != null)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Damages only the nearest non-allied hit, preferring that target's head collider. A head hit
	/// is multiplied by 3, with no crit or shooter modifier. Hits on the shooter's own root deal no
	/// damage.
	/// </summary>
	public void ShootRayOldCode(RootCharacterController Shooter)
	{
		Ray fireRay = ReturnFireRayWithAccuracy(Shooter.GetFireRay(), GetAccuracy());
		RaycastHit rayHit = GetNearestHitInfoRaycast(fireRay, 200);

        UnityEngine.Debug.DrawRay(fireRay.origin, fireRay.direction * 10, Color.magenta, 2);

		// A default hit with a null collider means nothing non-allied was within 200 units.
		if (null == rayHit.collider) {
			return;
		}
		ShotResult _shotResult = null;
		
		_shotResult = new ShotResult
		{
			rootGameObject = rayHit.transform.root.gameObject,
			hitBodyPart = rayHit.collider.name
		};
		var damageable = _shotResult == null ? null : _shotResult.rootGameObject.GetComponent<I_ThisObjCanGetDamage>();
		if (damageable != null && Shooter.transform.root.gameObject != _shotResult.rootGameObject)
		{
			float headShotModifyer = 1f;
			if (_shotResult.hitBodyPart.ToLower() == "head") {
				headShotModifyer = 3f;
			}
			damageable.GetDamage(weaponAbilities.damage * headShotModifyer, gameObject, headShotModifyer > 1f ? true : false, false);
		}
	}
	
	/// <summary>
	/// A collider with no cached impact counts as solid, so the ray stops there.
	/// </summary>
	private bool PierceThisCollider(ColliderImpact _impact)
	{
		if (null == _impact) {
			return false;
		}
		return _impact.canBePierced;
	}
  	public void ShootRay(RootCharacterController Shooter)
	{
		Ray fireRay = ReturnFireRayWithAccuracy(Shooter.GetFireRay(), GetAccuracy());
		// RaycastAll returns hits in no guaranteed order; the sort decides the order in which the
		// loop damages them and where it stops.
		RaycastHit[] _hits = Physics.RaycastAll(fireRay, 200);
		Service.HitsSorter hsrtr = new Service.HitsSorter();
		Array.Sort(_hits, hsrtr);

        UnityEngine.Debug.DrawRay(fireRay.origin, fireRay.direction * 10, Color.magenta, 2);

		foreach (var hit in _hits) {
			if (hit.collider.isTrigger) {
				continue;
			}
			// Allied roots, including the shooter itself, are passed over without stopping the
			// ray.
			if (IgnoreThisObject(hit.transform.root.gameObject)) {
				continue;
			}
			// Every non-trigger, non-allied hit gets an impact, whether or not it takes damage.
			MainInGameLogic.impacts.Impact(hit);
			// ---------------all charackters who can take damage must have this interface-------------
			var co = hit.collider.transform.root.GetComponent<I_ThisObjCanGetDamage>();

			//here get damage!!!
			if (null != co) {
				bool checkHeadShot = CheckHeadShot(hit.collider.transform.root, _hits);
				// Worked example: damage 20, head ×5, crit ×2 and shooter modifier 1.5 give
				// 20·5·2·1.5 = 300. A critChance of 25 means a 0.25 probability.
				float headShotModifyer = checkHeadShot ? 5f : 1f;
				bool isCrit = UnityEngine.Random.Range(0f, 1f) < weaponAbilities.critChance / 100f;
				float critMod = isCrit ? 2f : 1f;
				float playerModifyer = Shooter.characterMain.damageModifier;
				co.GetDamage(weaponAbilities.damage * headShotModifyer * critMod * playerModifyer, gameObject, checkHeadShot, isCrit);
				if (ownerMain.GetMyType() == CharacterType.PlayerCharacter) {
					AimMarker.ZoomMarker();
				}
			}
			// The ray goes on to the next hit only when this collider's cached impact allows
			// piercing.
			if (!PierceThisCollider(Impacts.CollidersCache.GetImpact(hit.collider))) {
				break;
			}
		}
	}

	/// <summary>
	/// Scans the full hit list, including hits beyond the point where ShootRay stops. Any collider
	/// named "head" under the same root counts.
	/// </summary>
	private bool CheckHeadShot(Transform rootMobObject, RaycastHit[] _hits )
	{
		foreach (var hit in _hits)
		{
			if (hit.collider.transform.root != rootMobObject) {
				continue;
			}
			if (hit.collider.name.ToLower() == "head") {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Example: character accuracy 0.8 × aimed accuracy 0.9 = 0.72.
	/// </summary>
	protected float GetAccuracy()
	{
		var subaccuracy = ownerController.playerAiming ? weaponAbilities.accuracyAimed : weaponAbilities.accuracyNorm;
		float accuracy = ownerMain.accuracy * subaccuracy;
		return accuracy;
	}
	
	protected Ray ReturnFireRayWithAccuracy(Ray _ray, float _accuracy)
	{
		_accuracy = Mathf.Clamp01(_accuracy);
		// Accuracy 1 gives no spread and 0 gives up to ±15 on each axis. With 0.72, k = 4.2, so
		// each angle falls in [-4.2, 4.2].
		float k = 15f * (1f - _accuracy); 
		Vector2 angles = new Vector2(UnityEngine.Random.Range(-k, +k), UnityEngine.Random.Range(-k, +k));
		Vector3 dir = _ray.direction.RotateByAngles3D(angles);
		Ray ray = new Ray(_ray.origin, dir.normalized);
		return ray;
	}

	public Weapon.WeaponResource GetWeaponResource()
	{
		return ownerMain.characterWeaponsSet.GetWeaponResource(weaponName);
	}

	/// <summary>
	/// Only the player's counter is refreshed; other characters return at once.
	/// </summary>
	public virtual void AmmoShowCountRefresh()
	{
		if (ownerMain.GetMyType() != CharacterType.PlayerCharacter)
			return;
		Weapon.WeaponResource _res = ownerMain.characterWeaponsSet.GetWeaponResource(weaponName);
		if (null != onRoundsChange){
			if (weaponAbilities.infiniteAmmo) {
				onRoundsChange(_res.rounds, ReloadController.INFINITE_ROUNDS);
			} else {
				onRoundsChange(_res.rounds, _res.allHavingrounds);
			}
		}
		
	}
	
	/// <summary>
	/// Picks the non-allied hit nearest the ray origin and fires impacts for every non-allied hit,
	/// triggers included. If nothing qualifies, it returns a default hit with a null collider.
	/// </summary>
	protected RaycastHit GetNearestHitInfoRaycast(Ray _ray, float _distance) {
		RaycastHit[] hits = Physics.RaycastAll(_ray, _distance);
		RaycastHit retHit = new RaycastHit();
		var rayOrigin = _ray.origin;
		var distance = float.PositiveInfinity;
		foreach (var hit in hits) {
			if (IgnoreThisObject(hit.transform.root.gameObject)) {
				continue;
			}
			MainInGameLogic.impacts.Impact(hit);
			if ((hit.point - rayOrigin).magnitude < distance) {
				distance = (hit.point - rayOrigin).magnitude;
				retHit = hit;
			}
		}
		foreach (var hit in hits) {
			// If any "head" collider shares the nearest hit's root, it replaces the nearest hit,
			// so a ray through a chest that also crosses the head counts as a head hit.
			if (retHit.collider != null && hit.collider.name.ToLower() == "head" && hit.collider.transform.root == retHit.transform.root) {
				retHit = hit;
				return retHit;
			}
		}
		return retHit;
	}
	/// <summary>
	/// Objects without the damage interface are never ignored. Those in the owner's fraction, the
	/// owner itself included, are ignored.
	/// </summary>
	private bool IgnoreThisObject(GameObject _go)
	{
		I_ThisObjCanGetDamage objectDamageable = _go.GetComponent<I_ThisObjCanGetDamage>();
		if (objectDamageable == null)
			return false;
		I_ThisObjCanGetDamage selfDamageable = owner.GetComponent<I_ThisObjCanGetDamage>();

		if (selfDamageable == null)
		{
			Debug.LogError("Can't Find owner GetDamage component " + owner.name, true);
		}

		if (owner.GetComponent<I_ThisObjCanGetDamage>().GetMyFraction() == objectDamageable.GetMyFraction()) {
			return true;
		}
		return false;
	}

	public virtual void Reload()
	{

	}
	public static Weapon.weaponnames GetTypeByMenuWeaponName(string menuWeaponName)
	{
		// Keys are exact and case-sensitive, and the menu name "grenade" maps to throwweapon.
		Dictionary<string, Weapon.weaponnames> ammotypedic = new Dictionary<string, Weapon.weaponnames>(){
			{"gun", Weapon.weaponnames.gun}, 
			{"silencer", Weapon.weaponnames.silencer}, 
			{"tes9", Weapon.weaponnames.tes9},
			{"uzi", Weapon.weaponnames.uzi},
			{"m16", Weapon.weaponnames.m16},
			{"ak47", Weapon.weaponnames.ak47},
			{"rifle", Weapon.weaponnames.rifle},
			{"shotgun", Weapon.weaponnames.shotGun},
			{"grenade", Weapon.weaponnames.throwweapon},
			{"rocketlauncher", Weapon.weaponnames.rocketlauncher}};
		Weapon.weaponnames _type = Weapon.weaponnames.none;
		try
		{
			// A missing key throws, and the catch turns it into none, which is then logged as an
			// error.
			_type = ammotypedic[menuWeaponName];
		}
		catch
		{
			_type = Weapon.weaponnames.none;
		}
		if (Weapon.weaponnames.none == _type)
		{
			Debug.LogError("wrong weapon ammo type " + menuWeaponName, true);
		}
		return _type;
	}

	public static string GetNameByType(Weapon.weaponnames _type)
	{
		string _name = string.Empty;
		// Lowercases the enum name, so shotGun gives "shotgun" and throwweapon gives
		// "throwweapon", not the menu's "grenade".
		_name = _type.ToString().ToLower();
		return _name.ToLower();
	}

	/// <summary>
	/// Reads ownerMain, so Initialize must have been called before this first frame.
	/// </summary>
	protected void Start()
	{
		if (ownerMain.myType == CharacterType.PlayerCharacter)
		{
			MainController.instance.GetControllerByName("Reload").transform.SearchHierarchyForChild("WeaponIcon").GetComponent<Image>().enabled = true;
			MainController.instance.GetControllerByName("Reload").ChangeIconStyle(weaponName);
		}
	}

	public Weapon.Abilities GetWeaponAbilities()
	{
		return weaponAbilities;
	}	
	
	/// <summary>
	/// Loads, for example, "prefabs/weapon_effects/ak47_effect". If the clone is still null after
	/// 0.05 s of game time, nothing is spawned and weaponEffect stays null.
	/// </summary>
	protected void LoadEffect() 
	{
		if (null == weaponEffect) {
			string path = "prefabs/weapon_effects/" + weaponName + "_effect";
			GameObject prefab = ResourceManager.instance.GetResourceItemAsObject(path) as GameObject;
			StartCoroutine(this.WaitTime(0.05f, () => {
				if (lerpedFirePoint != null)
				{
					GameObject go = Instantiate(prefab, lerpedFirePoint.transform.position, lerpedFirePoint.transform.rotation);;	
					go.transform.parent = lerpedFirePoint.transform;
					weaponEffect = go;
					weaponEffect.SetActive(false);
					weaponEffectParticles = weaponEffect.GetComponentsInChildren<ParticleSystem>();
				}
			}, TimeType.GameTime));
		}
	}
	/// <summary>
	/// Reactivates the effect and restarts each cached particle system so every shot replays the
	/// effect.
	/// </summary>
	protected void ShowEffect()
	{
		weaponEffect.SetActive(true);
		if (weaponEffectParticles != null) {
			foreach(ParticleSystem ps in weaponEffectParticles) {
				ps.Play();
			}
		}
	}
	public void HideEffect()
	{
		if (null != weaponEffect) {
			weaponEffect.SetActive(false);
		}
	}
	protected void UnloadEffect() {
		Destroy(weaponEffect);
		weaponEffectParticles = null;
	}
	
}
