/*
 * Runs one character, player or NPC, in a Unity scene. It registers the object in the shared
 * destroyableObjects map, waits until MainInGameLogic reports Initialized, then sets starting
 * health and builds the character's weapon set and throw weapon. Players build their set from
 * cached game data and bought or slot state, then pick a preferred weapon; NPCs get a fixed weapon
 * list, large ammo reserves and a map marker chosen by fraction. Damage enters through GetDamage,
 * which lowers health, updates the player HUD and, at zero health, awards kill achievements before
 * calling Die. Awake must run first, because every later step relies on the components it caches
 * from the root object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Service;
using ThirdPersonCover;
using UnityEngine;



public sealed class CharacterMain : MonoBehaviour, I_ThisObjCanGetDamage, I_GetObjectTriggerType
{

    /// <summary>
    /// Looked up on the transform root in SetupCachedComponents, so this script can sit on a child
    /// of the object that owns the controller.
    /// </summary>
    [HideInInspector] public RootCharacterController cachedCharacterController;
      #region Cached components
    private Rigidbody rb;
    private RagDollPhysX ragDollPhysX;
    #endregion

    public int expForKill;
    public float accuracy;
    [TooltipAttribute("initial char's health mob health will be scaled by level")]
    public float InitialCharacterHealth = 100f;
    [TooltipAttribute("рейты на выброс лута. ТОлько для врагов")]
    public float weaponDropRAte = 0.4f;
    public float moneyDropRate = 0.6f;
    /// <summary>
    /// Invoked by GetDamage with the health left after the hit and the damage applied, for example
    /// (70, 30) when 30 damage lands on 100 health.
    /// </summary>
    public Action<float, float> OnHealthChange = (float t, float change) => { };
    /// <summary>
    /// Raised by Die only while the controller is not already Dead, so listeners fire once per
    /// death; for the player, Initialize subscribes a handler that reports the death to
    /// MainInGameLogic.
    /// </summary>
    public Action<CharacterMain> OnDieCharacterEvent = (CharacterMain CharacterMain) => { };
    [NonSerialized] public string myWaveName = String.Empty;

    public float damageModifier = 1f;
    [HideInInspector] public float maxCharacterHealth;
#region characterhealth
    private float _characterHealth = 100f;
    /// <summary>
    /// Every write goes through the health bar: the first write creates it, and later writes pass
    /// the new value to SetHealth. Damage, healing and clamping all go through here.
    /// </summary>
    public float characterHealth {
        get { return this._characterHealth;}
        set {
            this._characterHealth = value;
            if (this.healthBar == null) {
                // The bar subscribes to onUpdate through a ref, so Update then calls its per-frame
                // handler.
                this.healthBar = new HealthBar(value, this.transform.Find("healthBar"),
                    MainController.instance.GetPlayerCameraObject().transform, ref this.onUpdate);
            }
            else {
                this.healthBar.SetHealth(value);
            }
        }
    }
    #endregion

    public bool amIInitialized;
    /// <summary>
    /// Starts as an empty delegate, so Update can invoke it without a null check even when nothing
    /// has subscribed.
    /// </summary>
    private System.Action onUpdate = () => { };
    [NonSerialized] public WeaponBase currentWeapon;
    [HideInInspector] public ThrowWeapon throwWeapon;
    public CharacterType myType;
    public Fraction myFraction;
    private HealthChange healthChange;
    private HealthBar healthBar;
    public Weapon.WeaponResourceSet characterWeaponsSet { get; private set; }

public Weapon.allowedStartWeaponNames startWeapon;
    [HideInInspector]
    public string startNPCWeapon {
        get {
            string weaponName = this.startWeapon.ToString();
            if (string.IsNullOrEmpty(weaponName) || this.startWeapon == Weapon.allowedStartWeaponNames.none)
                return null;
            return weaponName;
        }
    }

    /// <summary>
    /// The player check comes first, so a player character reports MainHero whatever its fraction.
    /// Any fraction outside the three checked values falls through to none.
    /// </summary>
    public ObjectTriggerType GetTriggerType() {
        if (this.myType == CharacterType.PlayerCharacter)
            return ObjectTriggerType.MainHero;
        if (this.myFraction == Fraction.Friendly)
            return ObjectTriggerType.Friendly;
        if (this.myFraction == Fraction.Foe)
            return ObjectTriggerType.Foe;
        if (this.myFraction == Fraction.Neutral)
            return ObjectTriggerType.Neutral;
        return ObjectTriggerType.none;
    }

    /// <summary>
    /// неуязвимость после старта
    /// </summary>
    public float invulnerabilityTime { get; protected set;}

    #region ImOnOffEvents
    public void OnEnable() {
        ImOn();
    }
    public void OnDisable() {
        ImOff();
    }
    public void OnDestroy() {
       ImOff();
    }

    /// <summary>
    /// Returns quietly if MainInGameLogic does not exist yet; Initialize registers the object again
    /// later for that case. The ContainsKey guard keeps repeated enables from adding the same
    /// object twice.
    /// </summary>
    private void ImOn() {
        if (MainInGameLogic.GetInstance() == null)
            return;
        var destroyableObjectsMap = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
        if (!destroyableObjectsMap.ContainsKey(gameObject)) {
            destroyableObjectsMap.Add(gameObject, this);
        }
    }

    /// <summary>
    /// Called from both OnDisable and OnDestroy. The ContainsKey guard makes the second call a
    /// no-op once the entry is gone.
    /// </summary>
    private void ImOff() {
        if (MainInGameLogic.GetInstance() != null) {
            var destroyableObjectsMap = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
            if (destroyableObjectsMap.ContainsKey(gameObject)) {
                destroyableObjectsMap.Remove(gameObject);
            }
        }
    }
    #endregion

    private void Update() {
        this.onUpdate.Invoke();
    }

    private void Awake() {
        // The components must be cached here before Start, because Start calls
        // ragDollPhysX.TurnRegDoll straight away.
        SetupCachedComponents();
        SetupAnimator();
    }

    private void SetupCachedComponents() {
        // All three lookups use transform.root, so the components must sit on the hierarchy's top
        // object; a missing one is left null.
        ragDollPhysX = transform.root.GetComponent<RagDollPhysX>();
        cachedCharacterController = transform.root.GetComponent<RootCharacterController>();
        rb = transform.root.GetComponent<Rigidbody>();
    }

    private void Start() {
        if (myType == CharacterType.PlayerCharacter) {
            // Refreshes the ammo display every 0.5 seconds, starting after 0.5 seconds.
            // RefreshAllWeaponCountDisplay then does its own checks for the player and the Active
            // state.
            InvokeRepeating("RefreshAllWeaponCountDisplay", 0.5f, 0.5f);
        }
        ragDollPhysX.TurnRegDoll(false);
        // Initialization is deferred to the coroutine. Camera and mobile controller setup below
        // still run in this frame, before Initialize.
        StartCoroutine(StartProcess());
        if (myType == CharacterType.PlayerCharacter) {
            SetupCamera();
            SetupMainContoller();
        }
    }
    /// <summary>
    /// Данная корутина организована специально для того, чтобы инициализация переменных игрока
    /// станчтовала только после того, как инициализирован MainIngameLogic.
    /// </summary>
    /// <returns></returns>
    IEnumerator StartProcess() {
        // Waits at least one 0.1 second step even if MainInGameLogic is already ready, then keeps
        // polling every 0.1 seconds until both checks pass.
        do {
            yield return new WaitForSeconds(.1f);
        } while (MainInGameLogic.GetInstance() == null || MainInGameLogic.GetInstance().Initialized != true);
        Initialize();
    }

    public void Initialize() {

        // Set before any weapon setup, so the flag is true while the delayed weapon callbacks
        // below have not yet run.
        amIInitialized = true;
        if (myType == CharacterType.PlayerCharacter) {
            // This handler is added on top of the empty default delegate. Calling Initialize again
            // would subscribe it a second time.
            OnDieCharacterEvent += (cm) => {
                MainInGameLogic.GetInstance().CharacterDead();
            };
        }
        if (myType == CharacterType.PlayerCharacter) {
            characterHealth = InitialCharacterHealth;
        }
        else {
            characterHealth = MainInGameLogic.GetInstance().HealthLevelMultiplier(InitialCharacterHealth);
        }
        // The max is taken from the starting health, so SetHealth and the HUD thresholds in
        // GetDamage are measured against this value.
        maxCharacterHealth = characterHealth;

        if (myType == CharacterType.PlayerCharacter) {
            // A missing DamageHUD object or component throws inside this block; the catch only
            // logs, so player setup continues.
            try {
                bl_IndicatorManager indicatorManager = GameObject.Find("DamageHUD").GetComponent<bl_IndicatorManager>();
                bl_HudDamageManager hudDamageManager = GameObject.Find("DamageHUD").GetComponent<bl_HudDamageManager>();
                indicatorManager.SetPlayer(this.transform);
                hudDamageManager.SetMaxHealth(characterHealth);
            }
            catch {
                Debug.LogError("something wrong with setup player to damageHud", true);
            }
            IngameMap.SetPlayer(transform, MainController.instance.GetPlayerCamera_camera().transform);
            // The player is forced to Friendly here, whatever fraction was set in the inspector.
            myFraction = Fraction.Friendly;
            // The weapon set is built inside the callback handed to Extensions.WaitTime with 0.2
            // and TimeType.GameTime. characterWeaponsSet stays unset until the callback runs.
            StartCoroutine(Extensions.WaitTime(GetComponent<RootCharacterController>(), 0.2f, () => {
                //загрузить все оружие в отдельные переменные 
                characterWeaponsSet = new Weapon.WeaponResourceSet();
                Dictionary<string, GameData.Weapon> gameDataWeaponsSet = MainInGameLogic.GetInstance().cachedGameData.weapons;
                //names from shop data
                foreach (var itemName in gameDataWeaponsSet.Keys) {
                    Weapon.WeaponResource newWeaponResource = new Weapon.WeaponResource();
                    //меню
                    newWeaponResource.menuWeaponName = itemName;
                    //ингейм
                    newWeaponResource.inGameWeaponName = DataTransferGateway.WeaponNameTransfer(itemName, DataTransferGateway.TransferDirection.MenuToGame);
                    //type
                    newWeaponResource.wtypeName = WeaponBase.GetTypeByMenuWeaponName(newWeaponResource.menuWeaponName);


                    // The lambda only logs a warning when the in-game name has no ability entry;
                    // the null check below is what actually skips the weapon.
                    Weapon.Abilities weaponAbilities = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(newWeaponResource.inGameWeaponName, () => {
                        Debug.Log("Warning: " + newWeaponResource.wtypeName + "not found in xml conf data");
                    });
                    if (weaponAbilities == null) {
                        newWeaponResource.isHaveAbilities = false;
                        // A weapon with no abilities is skipped before Add, so it never reaches
                        // characterWeaponsSet or the motor.
                        continue;
                    }
                    newWeaponResource.isHaveAbilities=true;
                    //Куплен ли?
                    newWeaponResource.isBought = gameDataWeaponsSet[newWeaponResource.menuWeaponName].isBought;
                    //Стоит ли в слоте?
                    newWeaponResource.isWeaponinSlot = MainProcessLogic.instance.postBox.gameData.IsWeaponInSlot(newWeaponResource.menuWeaponName);
                    //Check if you have less than one weapon. if so, you would  have to use a pistol.
                    if (MainProcessLogic.instance.postBox.gameData.selectedWeapons.Count < 1 && newWeaponResource.inGameWeaponName == "gun") {
                        newWeaponResource.isWeaponinSlot = true;
                    }
                    int clipVol = weaponAbilities.clipVol;
                    int haveammoAllrounds = Mathf.RoundToInt(gameDataWeaponsSet[itemName].ammo);
                    if (newWeaponResource.wtypeName != Weapon.weaponnames.throwweapon) {
                        // Splits the stored ammo into a loaded clip and a reserve. With clipVol 30
                        // and ammo 100: rounds 30, reserve 70. With ammo 20: rounds 20, reserve 0.
                        if (clipVol >= haveammoAllrounds) {
                            newWeaponResource.rounds = haveammoAllrounds;
                            newWeaponResource.allHavingrounds = 0;
                        }
                        else {
                            newWeaponResource.rounds = clipVol;
                            newWeaponResource.allHavingrounds = haveammoAllrounds - newWeaponResource.rounds;
                        }

                    }
                    else {
                        // Throw weapons ignore the per-weapon ammo value: the clip is 0 and the
                        // whole inPackGrenades count goes into the reserve.
                        haveammoAllrounds = MainInGameLogic.GetInstance().cachedGameData.inPackGrenades;
                        newWeaponResource.rounds = 0;
                        newWeaponResource.allHavingrounds = haveammoAllrounds;
                    }
                    characterWeaponsSet.Add(newWeaponResource);
                }
                // The DisplayAmmo delegate is created here but nothing below uses it.
                ReloadController reloadController = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
                Action<int, int> DisplayAmmo = reloadController.DisplayRounds;
                // Runs after the loop so the motor gets one description per added resource. It
                // must come before TakeWeapon, which picks a weapon by in-game name.
                TransferWeaponsToMotor();
                InitThrowWeapon();
                string wName = PreferredWeapon(characterWeaponsSet);
                Debug.Log(wName + " taken", true);
                cachedCharacterController.TakeWeapon(wName);
                // GetHealthChanger can return null after logging an error, and Initialize is then
                // called on that result.
                GetHealthChanger().Initialize(characterHealth);
            }, TimeType.GameTime));
        }
        else {

            #region start_NPC_Weapon
            StartCoroutine(Extensions.WaitTime(GetComponent<RootCharacterController>(), 0.2f, () => {

                // NPCs always get these weapons, as long as each has an ability entry under its
                // lowercased enum name.
                Weapon.weaponnames[] npcWeaponsToCreate = { Weapon.weaponnames.gun, Weapon.weaponnames.uzi, Weapon.weaponnames.rifle, Weapon.weaponnames.m16, Weapon.weaponnames.ak47, Weapon.weaponnames.shotGun, Weapon.weaponnames.silencer, };
                characterWeaponsSet = new Weapon.WeaponResourceSet();
                Weapon.WeaponResource wr;
                foreach (Weapon.weaponnames wNames in npcWeaponsToCreate) {
                    wr = new Weapon.WeaponResource();
                    string inGameWeaponName = wNames.ToString().ToLower();

                    Weapon.Abilities weaponAbilities = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(inGameWeaponName, () => {
                        // This warning reads wr.wtypeName, which has not been assigned yet for the
                        // current weapon at this point.
                        Debug.Log("Warning: " + wr.wtypeName + "not found in xml conf data");
                    });
                    if (weaponAbilities == null) {
                        wr.isHaveAbilities = false;
                        continue;
                    }
                    wr.isHaveAbilities = true;
                    wr.isWeaponinSlot = true;
                    wr.isBought = true;//npc все есть          
                    wr.isHaveAbilities = true;
                    wr.wtypeName = wNames;
                    // The in-game name here is the enum name without lowercasing, while the
                    // ability lookup above used the lowercased form.
                    wr.inGameWeaponName = wr.wtypeName.ToString();
                    wr.menuWeaponName = DataTransferGateway.WeaponNameTransfer(wr.inGameWeaponName,
                        DataTransferGateway.TransferDirection.GameToMenu);

                    wr.rounds = weaponAbilities.clipVol;
                    // Clip and reserve always add up to 550. For a clip of 30 that gives 30 loaded
                    // and 520 in reserve.
                    wr.allHavingrounds = 550 - wr.rounds;

                    characterWeaponsSet.Add(wr);
                }
                TransferWeaponsToMotor();
                // NPCs start with "gun" unless startNPCWeapon names another weapon.
                string startWeaponInGhameName = "gun";

                if (this.startNPCWeapon != null) {
                    startWeaponInGhameName = this.startNPCWeapon;
                }

                GetComponent<RootCharacterController>().TakeWeapon(startWeaponInGhameName);
                InitThrowWeapon();
                // MobAI is initialized only after the weapon is taken and the throw weapon exists,
                // so the AI starts with an armed character.
                GetComponent<MobAI>().Initialize();
                GameObject markerPrefab = null;
                // Foe gets the enemy marker, Friendly the ally marker. Neutral and any other
                // fraction get no marker.
                switch (myFraction) {
                    case Fraction.Foe:
                        markerPrefab = ResourceManager.instance.GetResourceItemAsObject("prefabs/markers/enemy") as GameObject;
                        break;
                    case Fraction.Friendly:
                        markerPrefab = ResourceManager.instance.GetResourceItemAsObject("prefabs/markers/ally") as GameObject;
                        break;
                    case Fraction.Neutral:
                        break;
                    default:
                        break;
                }
                if (markerPrefab != null) {
                    // The marker is spawned at the character's position with no rotation, then
                    // told which object it belongs to.
                    GameObject marker = Instantiate<GameObject>(markerPrefab, transform.position, Quaternion.identity);
                    EnemyNPCMapMarker enemyMarker = marker.GetComponent<EnemyNPCMapMarker>();
                    enemyMarker.SetupMe(gameObject);
                }
            }, TimeType.GameTime));
            #endregion start_NPC_Weapon
        }
        //если CharacterMain добавлен на объект, то добавит объект к объектам с типами, которые можно уничтожить, что бы для разных классов не писать новые методы обработки
        var destroyableObjectsMap = MainInGameLogic.GetInstance().mainvariables.destroyableObjects;
        if (!destroyableObjectsMap.ContainsKey(gameObject)) {
            destroyableObjectsMap.Add(gameObject, this);
        }
        // Runs immediately, not in the delayed weapon callback, so the flesh impact is ready
        // before the weapons are.
        AddFleshImpact();
    }

    /// <summary>
    /// Adds and configures a Flesh ColliderImpact only when none exists; an existing one is left
    /// with its current settings.
    /// </summary>
    protected void AddFleshImpact() {
        var impact = this.GetComponent<ColliderImpact>();
        if (impact == null) {
            impact = this.gameObject.AddComponent<ColliderImpact>();
            impact.impactType = Impacts.ImpactType.Flesh;
            impact.canBePierced = false;
            impact.isTransparent = false;
        }
    }

    /// <summary>
    /// Builds a new motor Weapons array in the same index order as
    /// characterWeaponsSet.weaponResources, so index i describes resource i.
    /// </summary>
    private void TransferWeaponsToMotor() {
        Int32 descritpionCount = characterWeaponsSet.weaponResources.Count;
        this.cachedCharacterController.characterMotor.Weapons = new WeaponDescription[descritpionCount];
        for (Int32 i = 0; i < descritpionCount; i++) {
            // Pistol is the fallback. A class type the switch does not handle logs an error and
            // still gets a Pistol description.
            WeaponAnimationType w_aType = WeaponAnimationType.Pistol;
            WeaponBase.WeaponClassType weaponClassType =
                WeaponBase.GetweaponAnimationClassTypeByInGameName(
                    characterWeaponsSet.weaponResources[i].inGameWeaponName);
            switch (weaponClassType) {
                case WeaponBase.WeaponClassType.Gun:
                    w_aType = WeaponAnimationType.Pistol;
                    break;
                case WeaponBase.WeaponClassType.Rifle:
                    w_aType = WeaponAnimationType.Rifle;
                    break;
                case WeaponBase.WeaponClassType.RocketLauncher:
                    w_aType = WeaponAnimationType.RLauncher;
                    break;
                case WeaponBase.WeaponClassType.Shotgun:
                    w_aType = WeaponAnimationType.Shotgun;
                    break;
                case WeaponBase.WeaponClassType.Grenade:
                    w_aType = WeaponAnimationType.ThrowWeapon;
                    break;
                // assaultRifle shares the Rifle animation set with Rifle.
                case WeaponBase.WeaponClassType.assaultRifle:
                    w_aType = WeaponAnimationType.Rifle;
                    break;
                default:
                    Debug.LogError("Unnown type" + weaponClassType); //Не индексированный класс оружия!
                    break;
            }
            this.cachedCharacterController.characterMotor.Weapons[i] = new WeaponDescription {
                AnimationType = w_aType,
                inGameWeaponName = characterWeaponsSet.weaponResources[i].inGameWeaponName
            };

        }
    }

    /// <summary>
    /// Устанавливает камеру - только камеру. не путать с камера контроллером. это ТПС камера из Service
    /// </summary>
    private void SetupCamera() {
        // Start calls this only for the player character, so the camera found by the scene search
        // is the one that gets this object as its target.
        ThirdPersonCamera[] TPC;
        if (myType == CharacterType.PlayerCharacter)
            TPC = Service.MiscMethodes.FindObjectsOfTypeMatch<ThirdPersonCamera>(typeof(ThirdPersonCamera));
        else
            TPC = GetComponentsInChildren<BotViewController>();
 
        // Exactly one camera must match; zero or several only log an error, and no target is set.
        if (TPC.Length != 1) {
            Debug.LogError("Can't find Camera, or multiply cameras on scene");
        }
        else {
            TPC[0].Target = gameObject;
        }
    }
    //Setup mobile controller
    private void SetupMainContoller() {
        // Hands the root controller to MainController so the on-screen controls drive this
        // character.
        MainController.instance.SetupPLayerController(cachedCharacterController);
    }

    /// <summary>
    /// добавить здоровье до максимального параметра, из конфига
    /// </summary>
    /// <param name="health"></param>
    public void AddHealth(float health) {
        // Adds to the current health and clamps through SetHealth. With max 100 and health 90,
        // AddHealth(20) gives 110, which is capped at 100.
        SetHealth(this.characterHealth + health);
    }
    /// <summary>
    /// важно - оно не увеличивает. оно именно устанавливает. т.е. вкололи +20. дб if(health<50)  SetHealth (+20)
    /// </summary>
    /// <param name="health"></param>
    public void SetHealth(float health) {
        // Only an upper limit is applied. A zero or negative value is stored as is and does not
        // trigger Die here.
        this.characterHealth = health;
        this.characterHealth = this.characterHealth > this.maxCharacterHealth ? this.maxCharacterHealth : this.characterHealth;
        // Only the player has a HUD health changer to update.
        if (this.myType == CharacterType.PlayerCharacter)
            GetHealthChanger().SetHealthValue(this.characterHealth);
    }

    /// <summary>
    /// выдает призовые очки, если убил маин героя
    /// </summary>
    /// <param name="_Sender"></param>
    private void AddKillAchievement(GameObject _Sender) {
    // Called only when health reaches zero. A null sender just logs and returns, so no XP or
    // achievements are given.
    if (_Sender == null) {
        Debug.LogErrorWOPause("Damage sender is null", true);
        return;
    }
       MainInGameLogic.Achievements mainAchievements = MainInGameLogic.GetInstance().mainAchievements;
    //Если это не маин герой
    Explosive explosiveSender = _Sender.GetComponent<Explosive>();
    WeaponBase weapon;
    if (explosiveSender == null) {
        weapon = _Sender.GetComponent<WeaponBase>();
    }
    else {
        weapon = explosiveSender.launcher;
    }
        // Kills count only when the credited weapon is owned by the player character; NPC kills
        // return here.
        if (weapon == null || weapon.ownerType != CharacterType.PlayerCharacter) {
            return;
        }

    #region achievements
    mainAchievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.DoKills);
    #endregion

    //Добавляю опыт (актуально для всех способов убийсвт). 
    MainInGameLogic.GetInstance().AddXP(this.expForKill);
    
        // Grenade and rocket launcher kills both count toward ExplodeEnemy. The checks below are
        // independent, so one kill can add several achievements.
        if (weapon.GetWeaponClassType() == WeaponBase.WeaponClassType.Grenade || weapon.GetWeaponClassType() ==WeaponBase.WeaponClassType.RocketLauncher) {
            mainAchievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.ExplodeEnemy);
        }

        // Assumes the weapon owner has a RootCharacterController, which gives KillFromHide when
        // the owner is hiding at the moment of the kill.
        if (weapon.GetOwner().GetComponent<RootCharacterController>().amIHiding) {
            mainAchievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.KillFromHide);
        }

        if (weapon.GetWeaponClassType() == WeaponBase.WeaponClassType.assaultRifle) {
            mainAchievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.KillWithMG);
        }
        
        if (weapon.GetWeaponClassType()==WeaponBase.WeaponClassType.Gun ) {
            mainAchievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.KillWithGun);
        }
        // Each kill by the same Explosive raises its bodyCount, so it counts the kills from that
        // one blast. Only the best count is kept: if the stored value is 1 and this blast has now
        // killed 2, the value becomes 2.
        if (explosiveSender) {
            //учет тел сразу двух врагов за выстрел
            explosiveSender.bodyCount++;
            //Достижение 
            MainInGameLogic.WhatToDoAchievement whatToDo = MainInGameLogic.WhatToDoAchievement.none;
            if (explosiveSender.launcher.GetWeaponClassType() == WeaponBase.WeaponClassType.RocketLauncher)
                whatToDo = MainInGameLogic.WhatToDoAchievement.KillWithRLAtOneTime;
            if (explosiveSender.launcher.GetWeaponClassType() == WeaponBase.WeaponClassType.Grenade)
                whatToDo = MainInGameLogic.WhatToDoAchievement.KillWithGrenadeAtOneTime;
            // An explosive whose launcher is neither a rocket launcher nor a grenade logs an
            // error, and the compare below still runs with none.
            if (whatToDo == MainInGameLogic.WhatToDoAchievement.none)
                Debug.LogError("wrong explosive type", true);

            if (mainAchievements.GetcurrentAchievementValue(whatToDo) < explosiveSender.bodyCount) {
                mainAchievements.SetcurrentAchievementValue(whatToDo, explosiveSender.bodyCount);
            }
        }

    }

    private float CalculateDamage(float damage) {
        return damage;
    }

    /// <summary>
    /// обработчик урона - 
    /// </summary>
    /// <param name="damage"> само сила выстрела</param>
    /// <param name="_Sender">отправитель пули - кто выстрелил</param>
    public void GetDamage(float damage, GameObject Sender, bool IsHeadshot = false, bool _isCrit = false) {
        // Checks run in order: the character must be Active, past its invulnerability time, and
        // the game must be running. Any failed check drops the damage without side effects.
        if (this.cachedCharacterController.characterState !=CharacterStates.Active)
        {

            return;
        }
        if (Time.time < this.invulnerabilityTime) {
            return;
        }

        var gm = MainProcessLogic.instance.mainIngameLogicInstance.gameState;
        if (gm != MainInGameLogic.GameState.running) {
            return;
        }
        float calcDamage = CalculateDamage(damage);

        // Health drops before the event is raised, so OnHealthChange listeners see the new value.
        this.characterHealth -= calcDamage;
        this.OnHealthChange.Invoke(this.characterHealth, calcDamage);

        I_ThisObjCanGetDamage senderObject = null;
        // Looks up the root object of the sender in destroyableObjects. The result is a
        // CharacterMain only if that root is registered with a CharacterMain script; otherwise it
        // is null and senderCharacterType stays null.
        CharacterMain senderCharacter = Sender != null && MainInGameLogic.GetInstance().mainvariables.destroyableObjects.TryGetValue(Sender.transform.root.gameObject, out senderObject) ? senderObject.GetScript() as CharacterMain : null;
        CharacterType? senderCharacterType = senderCharacter != null ? senderCharacter.myType : (CharacterType?)null;

        if (myType == CharacterType.PlayerCharacter) {
            //мы игрок - тогда генерируем событие получения урона
            if (MiscMethodes.IsFirstScene() && this.characterHealth < maxCharacterHealth / 2f)
                this.characterHealth = maxCharacterHealth / 2f;

            // The HUD event gets the raw damage, while health was lowered by calcDamage.
            bl_DamageInfo damageInfo = new bl_DamageInfo(damage);
            damageInfo.Sender = Sender;
            bl_DamageDelegate.OnDamageEvent.Invoke(damageInfo);
            //для отрисовки индикатора на худе
            bl_IndicatorUtils.SetIndicator(Sender);

            GetHealthChanger().SetHealthValue(this.characterHealth);
            //Если мало хп у игрока, добавляем подсказку против кровотечения
            if (characterHealth < maxCharacterHealth * 0.3f && MainProcessLogic.instance.postBox.gameData.medKitTutorCount < 2) {
                MainProcessLogic.instance.postBox.gameData.medKitTutorCount++;
                CharacterMedKitHelper();
            }
        }

        // Every hit that leaves health at or below zero reaches this point again, so
        // AddKillAchievement can run more than once; Die itself raises OnDieCharacterEvent only
        // once.
        if (this.characterHealth <= 0f) {
            this.AddKillAchievement(Sender);
            this.Die();
        }
        // Headshots count only when the sender resolved to the player character, and they are
        // counted even on the killing hit.
        if (IsHeadshot && senderCharacterType == CharacterType.PlayerCharacter) {
            MainInGameLogic.Achievements mainAchievements = MainInGameLogic.GetInstance().mainAchievements;
            mainAchievements.AddOneAchievement(MainInGameLogic.WhatToDoAchievement.DoHeadshots);
        }

        //Отображаем кол-во урона over player
        if (senderCharacterType == CharacterType.PlayerCharacter) {
            // Damage numbers are shown only for hits dealt by the player, truncated to an int.
            // Crits are red, others white.
            if (_isCrit) {
                OnScreenMessager.FromHudMesssage(string.Empty + ((int) calcDamage).ToString(), Color.red);
            }
            else {
                OnScreenMessager.FromHudMesssage(((int) calcDamage).ToString(), Color.white);
            }
        }
    }

    private bool ImBossFlagInitalized;
    private bool isImBoss;
    /// <summary>
    /// Checks for a BossComponent once and caches the result in isImBoss for later calls.
    /// </summary>
    private bool IsImBoss() {
        if (ImBossFlagInitalized == false) {
            ImBossFlagInitalized = true;
            isImBoss = GetComponent<BossComponent>() != null;
        }
        return isImBoss;
    }

    /// <summary>
    /// Draws a world-space bar whose child is scaled to the health fraction and turned each frame
    /// toward the player camera through onUpdate.
    /// </summary>
    private class HealthBar {
        private float maxHealth;
        public Transform healthBarObj;
        private Transform child;
        public Transform cameraTransform;
        private Vector3 startedPosition;
        public HealthBar(float _maxHealth, Transform _healthBarObj, Transform _cameraTransform, ref Action refAction) {
            if (_healthBarObj != null)
                GameObject.Destroy(_healthBarObj.gameObject);
            healthBarObj = null;
            if (healthBarObj == null)
                return;
            cameraTransform = _cameraTransform;
            child = healthBarObj.GetChild(0);
            maxHealth = _maxHealth;
            startedPosition = healthBarObj.localPosition;
            refAction += OnUpdate;
        }
        public void SetHealth(float _newHealth) {
            if (healthBarObj == null)
                return;
            // Adds 0.05 to the health fraction. For 50 of 100 that gives 0.55. Health at or below
            // zero instead hides the bar with zero width.
            float koef = _newHealth / maxHealth + (0.05f / 1f);
            if (_newHealth <= 0) {
                child.transform.localScale = new Vector3(0, child.transform.localScale.y, child.transform.localScale.z);
                healthBarObj.gameObject.SetActive(false);
            }
            else {
                healthBarObj.gameObject.SetActive(true);
                child.transform.localScale = new Vector3(koef, child.transform.localScale.y, child.transform.localScale.z);
            }
            // Shifts the child left by half of its missing width, clamped to [-1, 0]. For a koef
            // of 0.55, x = (0.55 - 1) / 2 = -0.225.
            float x = Mathf.Clamp((koef - 1f) / 2f, -1f, 0);
            Vector3 vectorDelta = startedPosition + new Vector3(x, 0, 0);
            child.localPosition = vectorDelta;
        }


        /// <summary>
        /// Sets the rotation from LookRotation of the camera-to-bar direction, so the bar's forward
        /// axis points along the camera's line of sight. Skipped while the bar is hidden.
        /// </summary>
        public void OnUpdate() {
            if (healthBarObj == null)
                return;
            if (!healthBarObj.gameObject.activeSelf)
                return;
            Vector3 dirToCamera = (healthBarObj.position - cameraTransform.position);

            Quaternion rotationQuat = Quaternion.LookRotation(dirToCamera);
            healthBarObj.rotation = rotationQuat;
        }
    }

    public void InitThrowWeapon() {

        string name = "Throwweapon";

        // Loads the throw weapon prefab from ResourceManager by the fixed name under
        // weaponprefabs.
        GameObject grenadeHeap = ResourceManager.instance.GetResource("weaponprefabs/" + name).data.GetObject() as GameObject;

        // The hand bone is found by the mixamorig:RightHand name; the copy is parented to it, with
        // worldPositionStays set to false.
        GameObject rihgthHAnd = Extensions.SearchHierarchyForChild(this.transform, "mixamorig:RightHand").gameObject;

        GameObject grenadeInHand = Instantiate(grenadeHeap, rihgthHAnd.transform, false);
        // The cast leaves throwWeapon null if the prefab's WeaponBase is not a ThrowWeapon.
        this.GetComponent<CharacterMain>().throwWeapon = grenadeInHand.GetComponent<WeaponBase>() as ThrowWeapon;
        if (myType == CharacterType.PlayerCharacter) {
            ThrowController throwController = MainController.instance.GetController("Throw").GetComponent<ThrowController>();
            if (throwController == null) {
                Debug.LogError("No ThrowController in scene");
            }
            
            // Only the player passes the throw controller's DisplayRounds as the display callback;
            // NPCs pass null.
            grenadeInHand.GetComponent<WeaponBase>().Initialize(gameObject, MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(grenadeHeap.GetComponent<WeaponBase>().weaponName), throwController.DisplayRounds);
        }
        else {
            grenadeInHand.GetComponent<WeaponBase>().Initialize(gameObject, MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(grenadeHeap.GetComponent<WeaponBase>().weaponName), null);
        }

    }
    private HealthChange GetHealthChanger() {
        // Searches the Main object's hierarchy on every call, with no caching. It logs and returns
        // null if the object or the component is missing.
        Transform healtBarTransf = Extensions.SearchHierarchyForChild(GameObject.Find ("Main").transform, "HealthBar");
        if (healtBarTransf == null) {
            Debug.LogError ("No object HealthBar in hierarchy Main");
            return null;
        }
        HealthChange _healthChange = healtBarTransf.GetComponent<HealthChange>();
        if (_healthChange == null) {
            Debug.LogError ("No requested component in HealthBar");
            return null;
        }
        return _healthChange;
    }

    //Characteristics
    #region Characteristics
    public Fraction GetMyFraction() {
        return myFraction;
    }
    public CharacterType GetMyType() {
        return myType;
    }

    public Vector3 GetCenterOfMass() {
        // Returns a point 1 unit above the transform's position.
        return this.transform.position + Vector3.up * 1.0f;
    }

    /// <summary>
    /// Returns the cached root Rigidbody. When that body is kinematic, it returns the Rigidbody on
    /// the mixamorig:Hips bone instead.
    /// </summary>
    public Rigidbody GetActualRigidBody() {
        Rigidbody result = rb;
        if (rb == null) {
            Debug.LogError("No Rb on " + gameObject.name, true);
            return null;
        }
        if (rb.isKinematic) {

            result = Extensions.SearchHierarchyForChild(transform, "mixamorig:Hips").GetComponent<Rigidbody>();
        }
        return result;
    }

    public CharacterStates GetCurrentCharacterState() {
        return cachedCharacterController.GetCurrentCharacterState();
    }

    public MonoBehaviour GetScript() {
        return this;
    }
    #endregion
    public void AddOneClipToAllWeapons() {
    }

    public void Die() {
        // The state check stops the death event from firing twice, but the controller's Die is
        // called on every call.
        if (cachedCharacterController.characterState != CharacterStates.Dead) {
            OnDieCharacterEvent.Invoke(this);
        }
        cachedCharacterController.Die();
    }

    public void OnThrowApogee() {
        // Sets onApogee on the current throwWeapon; throwWeapon must already be set by
        // InitThrowWeapon.
        throwWeapon.onApogee = true;
    }

    // не тормозит => не перегружать
    public void RefreshAllWeaponCountDisplay() {
        
        // Runs every 0.5 seconds from Start, but does nothing unless this is the player and the
        // controller is Active.
        if (myType != CharacterType.PlayerCharacter || cachedCharacterController.GetCurrentCharacterState() != CharacterStates.Active)
            return;
        if (currentWeapon != null) {
            currentWeapon.AmmoShowCountRefresh();
            
        }
        if (throwWeapon != null) {
            throwWeapon.AmmoShowCountRefresh();
            // Re-enables the grenade control each time the throw weapon reports it is ready. This
            // method never disables it.
            if (throwWeapon.IsWeaponReadyToShot())
                MainController.instance.GetControllerByType(MainController.ControllerType.ThrowGrenade).SetEnabled(true);
            
       }

    }


    /// <summary>
    /// Устанавливиает время неуязвимости игрока после рестарта статей
    /// </summary>
    public void SetInvulnerabilityDelay() {
        // Damage is ignored for 6 seconds from now; GetDamage compares Time.time against this
        // value.
        this.invulnerabilityTime = Time.time + 6f;
    }

    /// <summary>
    /// Chooses the first usable main weapon. If there is none, it takes the first usable secondary
    /// weapon that is not a default weapon, then startNPCWeapon if set, and finally "gun".
    /// </summary>
    private string PreferredWeapon(Weapon.WeaponResourceSet weaponSet) {
        string wName = "gun";
        string weaponSBoughtAndMounted = String.Empty;
        string weaponSNotBought = String.Empty;


        if (this.startNPCWeapon != null) {
            wName = this.startNPCWeapon;
        }

        // GetAbilitiesByInGameName is called here without a fallback, and its result is used at
        // once. Every resource in the set passed the null ability check when it was built.
        var mainWeaponList = weaponSet.weaponResources
                                    .Where(x => MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(x.inGameWeaponName).weaponCategory == WeaponObject.weaponCategory.main)
                                    .Where(x => x.IsWeaponCanBeUsed()).ToArray();
        if (mainWeaponList.Length > 0) {
            weaponSBoughtAndMounted = mainWeaponList[0].inGameWeaponName;
        }
        var secondWeaponList = weaponSet.weaponResources
                            .Where(x => MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(x.inGameWeaponName).weaponCategory == WeaponObject.weaponCategory.secondary)
                            .Where(x => x.IsWeaponCanBeUsed()).Where(x => !MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(x.inGameWeaponName).isDefaultWeapon).ToArray();
        if (secondWeaponList.Length > 0) {
            weaponSNotBought = secondWeaponList[0].inGameWeaponName;
        }
        if (weaponSBoughtAndMounted != String.Empty) {
            return weaponSBoughtAndMounted;
        }
        else {
            if (weaponSNotBought != String.Empty) {
                return weaponSNotBought;
            }
            else {
                return wName;
            }
        }
    }

    /// <summary>
    /// Sets setting Animator
    /// </summary>
    private void SetupAnimator() {
        // Runs in Awake, so myType must already be set in the inspector. The player always
        // animates, while other characters skip transform updates when culled.
        Animator myAnimator = GetComponent<Animator>();
        if (myType == CharacterType.PlayerCharacter) {
            myAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }
        else {
            myAnimator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
        }
    }
    private void CharacterMedKitHelper() {
        // Shows the medkit tutorial through the FirstAid controller; GetDamage limits this to when
        // the saved tutorial counter is below 2.
        MainController.instance.GetControllerByType(MainController.ControllerType.FirstAid).gameObject.GetComponent<MedKitTutor>().ShowMedKitTutor();
    }
}
