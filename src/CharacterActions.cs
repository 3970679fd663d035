using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The fighting core of the player and of every enemy: moving, attacks, blasts, blocks, teleports,
/// powering up and forms. EnemyAI derives from it and replaces Update with its own decisions; the
/// player's controls set the inputs and call the triggers.
/// </summary>
public class CharacterActions : MonoBehaviour {

	public Transform target;
	public CharacterController player;
	public Vector3 playerMove;
	public float inputX;
	public float inputY;
	public float lastRotInputX = 1f;
	public float lastRotInputY;

	public bool moving;
	public bool attacking;
	public bool blasting;
	public bool blocking;
	public bool poweringUp;
	public bool powerDashing;
	public bool stunned;
	public bool falling;
	public bool dead;
	public bool transformed;
	public int combo; // attacks in a row
	public float attackDistance = 2f;

	public string PrimaryAttack;
	public string SecondaryAttack;
	public string PrimaryBlast;
	public string SecondaryBlast;

	// The active skin pushes these every frame.
	[HideInInspector] public Transform blastPivot;
	[HideInInspector] public Transform powerAura;
	[HideInInspector] public float formMultiplier = 1f;
	[HideInInspector] public float formCost;
	[HideInInspector] public float formSpeedMultiplier = 1f;
	[HideInInspector] public string transformationName;

	private float powerDashMultiplier = 2f; // a dash doubles the speed
	private float powerDashCost = 10f; // energy a second of dashing
	private float powerUpSpeed = 20f; // energy a second of powering up
	private float teleportCost = 10f;
	private float teleportDistance = 2f; // how far past the target a teleport lands
	private float blastCost = 20f;
	private float blastSpeed = 20f;
	private float blockedDamage = 0.25f; // a block stops three quarters of a hit
	private float hitStunTime = 0.3f;

	private float stepInSpeed;
	private float stepInTimer;
	private float fallSpeed;
	private float fallTimer;
	private float stunTimer;
	private bool teleporting;
	private Vector3 teleportPosition;

	private string blastType = "Blast";
	private Transform blast; // the blast on its way, if any
	private Transform blastTarget;
	private Vector3 blastAim;

	private bool wasPoweringUp;
	private bool wasPowerDashing;
	private bool wasTransformed;

	private CharacterStats stats;
	private CharacterSkinController baseSkin;
	private CharacterSkinController formSkin;
	private CharacterSkinController skin;

	void Start () {
		InitCharacter();
	}

	// The player's frame. EnemyAI's Update replaces it with the same core moves after its decisions.
	void Update () {
		GetTarget();
		if (moving) {
			lastRotInputX = inputX;
			lastRotInputY = inputY;
		}

		MovementLogic();
		AttackingLogic();
		BlockLogic();
		TeleportLogic();
		PowerUpLogic();
		PowerDashLogic();
		StunLogic();
		PowerAuraLogic();
		Move(stats.speed);
		StepInMove();
		FallMove();
		DeadLogic();
		PositionStabilizer();
		InitSfxLogic();

		player.Move(playerMove * Time.deltaTime);
		CoordinateZStabilizer();
		transform.rotation = Quaternion.LookRotation(OrientationDirection());
	}

	/// <summary>
	/// Finds the controller and the skins: the active child skin is the base, an inactive one the form.
	/// </summary>
	public void InitCharacter () {
		player = GetComponent<CharacterController>();
		stats = GetComponent<CharacterStats>();
		baseSkin = GetComponentInChildren<CharacterSkinController>();
		foreach (CharacterSkinController s in GetComponentsInChildren<CharacterSkinController>(true)) {
			if (s != baseSkin)
				formSkin = s;
		}
		UseSkin(baseSkin);
	}

	void UseSkin (CharacterSkinController newSkin) {
		if (skin != null)
			skin.gameObject.SetActive(false);
		skin = newSkin;
		skin.gameObject.SetActive(true);
		PrimaryAttack = skin.PrimaryAttack;
		SecondaryAttack = skin.SecondaryAttack;
		PrimaryBlast = skin.PrimaryBlast;
		SecondaryBlast = skin.SecondaryBlast;
	}

	// CharacterTargetting keeps the targets nearest first.
	public void GetTarget () {
		List<Transform> targets = GetComponent<CharacterTargetting>().targets;
		if (targets != null && targets.Count > 0)
			target = targets[0];
		else
			target = null;
	}

	public float TargetDistance () {
		if (target == null)
			return Mathf.Infinity;
		return Vector3.Distance(transform.position, target.position);
	}

	public Vector3 TargetDirection () {
		if (target == null)
			return Vector3.zero;
		return (target.position - transform.position).normalized;
	}

	// The last input's direction; with none, the facing stays.
	public Vector3 OrientationDirection () {
		Vector3 direction = new Vector3(lastRotInputX, lastRotInputY, 0f);
		if (direction == Vector3.zero)
			return transform.forward;
		return direction;
	}

	public void OrientTarget () {
		if (target != null) {
			lastRotInputX = TargetDirection().x;
			lastRotInputY = TargetDirection().y;
		}
	}

	#region Moving

	public void MovementLogic () {
		if (moving && !attacking && !blasting && !poweringUp && !stunned && !falling && !dead)
			playerMove = new Vector3(inputX, inputY, 0f);
		else
			playerMove = Vector3.zero;
	}

	public void Move (float speed) {
		if (powerDashing)
			speed *= powerDashMultiplier;
		playerMove *= speed;
	}

	public void PowerDashLogic () {
		if (powerDashing && playerMove != Vector3.zero) {
			stats.curEnergy -= powerDashCost * Time.deltaTime;
			if (stats.curEnergy <= 0f) {
				stats.curEnergy = 0f;
				powerDashing = false;
			}
		}
	}

	public void SetStepInSpeed (float stepInSpeedValue) {
		stepInSpeed = stepInSpeedValue;
	}

	public void TriggerStepIn (float stepInTimerValue) {
		stepInTimer = stepInTimerValue;
	}

	public void StepInMove () {
		if (stepInTimer > 0f) {
			stepInTimer -= Time.deltaTime;
			playerMove += OrientationDirection().normalized * stepInSpeed;
		}
	}

	public void SetFallSpeed (float fallSpeedValue) {
		fallSpeed = fallSpeedValue;
	}

	public void TriggerFall (float fallTimerValue) {
		fallTimer = fallTimerValue;
		falling = true;
	}

	public void FallMove () {
		if (falling) {
			fallTimer -= Time.deltaTime;
			playerMove += Vector3.up * -fallSpeed;
			if (fallTimer <= 0f)
				falling = false;
		}
	}

	// Keeps the character between the stage's walls, sky and floor.
	public void PositionStabilizer () {
		Vector3 p = transform.position;
		transform.position = new Vector3(Mathf.Clamp(p.x, StageController.borderLeft, StageController.borderRight), Mathf.Clamp(p.y, StageController.borderFloor, StageController.borderSky), p.z);
	}

	public void CoordinateZStabilizer () {
		Vector3 p = transform.position;
		transform.position = new Vector3(p.x, p.y, 0f);
	}

	#endregion

	#region Attacks

	// The clip's events reach AttackHit through CharacterSkinController.
	public void TriggerAttack (string attackName) {
		if (attacking || blasting || blocking || stunned || falling || dead)
			return;
		attacking = true;
		combo++;
		skin.GetComponent<Animator>().Play(attackName);
	}

	public void AttackingLogic () {
		if ((attacking || blasting) && skin.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
			attacking = false;
			blasting = false;
		}
		if (blast != null)
			BlastFlight();
	}

	public void ComboCancel () {
		combo = 0;
	}

	public void AttackHit () {
		if (TargetDistance() > attackDistance)
			return;
		if (!target.GetComponent<CharacterActions>().blocking)
			target.GetComponent<CharacterActions>().TriggerStun(hitStunTime);
		Hit(target, stats.curStrength);
	}

	// Damage is the stat against the victim's defense; the HP_ratio carries it, as HPLogic rebuilds
	// curHP from it every frame.
	void Hit (Transform victim, float stat) {
		CharacterStats victimStats = victim.GetComponent<CharacterStats>();
		float damage = stat * stat / (stat + victimStats.defense);
		if (victim.GetComponent<CharacterActions>().blocking)
			damage *= blockedDamage;
		victimStats.HP_ratio -= damage / victimStats.fullHP;
	}

	public void TriggerStun (float stunState) {
		stunned = true;
		stunTimer = stunState;
	}

	public void StunLogic () {
		if (stunned) {
			stunTimer -= Time.deltaTime;
			if (stunTimer <= 0f)
				stunned = false;
		}
	}

	public void BlockLogic () {
		if (blocking) {
			attacking = false;
			playerMove = Vector3.zero;
		}
	}

	#endregion

	#region Blasts

	// The clip's events InitBlastType and ReleaseBlast fire the blast.
	public void TriggerBlast (string blastName) {
		if (attacking || blasting || blocking || stunned || falling || dead || stats.curEnergy < blastCost)
			return;
		blasting = true;
		skin.GetComponent<Animator>().Play(blastName);
	}

	public void InitBlastType (string blastName) {
		blastType = blastName;
	}

	// The blast flies from blastPivot to where the target stands now; an enemy sees it coming.
	public void ReleaseBlast () {
		if (target == null || blast != null)
			return;
		stats.curEnergy -= blastCost;
		blast = new GameObject(blastType).transform;
		blast.position = blastPivot != null ? blastPivot.position : transform.position;
		blastTarget = target;
		blastAim = target.position;
		if (target.GetComponent<EnemyAI>() != null)
			target.GetComponent<EnemyAI>().enemyEnergyAttack = blast;
	}

	void BlastFlight () {
		blast.position = Vector3.MoveTowards(blast.position, blastAim, blastSpeed * Time.deltaTime);
		if (blast.position == blastAim) {
			// A target that teleported away from where it was aimed at is missed.
			if (blastTarget != null && Vector3.Distance(blastTarget.position, blastAim) < teleportDistance)
				Hit(blastTarget, stats.curPower);
			if (blastTarget != null && blastTarget.GetComponent<EnemyAI>() != null)
				blastTarget.GetComponent<EnemyAI>().enemyEnergyAttack = null;
			Destroy(blast.gameObject);
			blast = null;
		}
	}

	#endregion

	#region Teleports

	public void TriggerTeleport () {
		if (target == null || dead || stats.curEnergy < teleportCost)
			return;
		stats.curEnergy -= teleportCost;
		stunned = false;
		falling = false;
		teleporting = true;
		teleportPosition = target.position + TargetDirection() * teleportDistance;
	}

	// Up out of the other enemies' line, or down when the sky is too near.
	public void AIAvoidTeleport () {
		teleporting = true;
		if (transform.position.y + 3f < StageController.borderSky)
			teleportPosition = transform.position + Vector3.up * 3f;
		else
			teleportPosition = transform.position - Vector3.up * 3f;
	}

	public void TeleportLogic () {
		if (teleporting) {
			transform.position = teleportPosition;
			teleporting = false;
		}
	}

	#endregion

	#region Power

	public void PowerUpLogic () {
		if (poweringUp && playerMove == Vector3.zero && !dead) {
			stats.curEnergy = Mathf.Min(stats.curEnergy + powerUpSpeed * Time.deltaTime, stats.energy);
			// At full energy a form whose requirement the level meets takes over.
			if (stats.curEnergy >= stats.energy && !transformed && formSkin != null && stats.level >= formSkin.requirement) {
				UseSkin(formSkin);
				transformed = true;
			}
		}
		// CharacterStats clears transformed when the form runs out.
		if (!transformed && skin != baseSkin)
			UseSkin(baseSkin);
	}

	public void PowerAuraLogic () {
		if (powerAura != null)
			powerAura.gameObject.SetActive(poweringUp || transformed);
	}

	public void InitSfxLogic () {
		if (poweringUp && !wasPoweringUp)
			Sfx.PlaySoundEffect("sfx-power-up");
		if (powerDashing && !wasPowerDashing)
			Sfx.PlaySoundEffect("sfx-power-dash");
		if (transformed && !wasTransformed)
			Sfx.PlaySoundEffect("sfx-transformation");
		wasPoweringUp = poweringUp;
		wasPowerDashing = powerDashing;
		wasTransformed = transformed;
	}

	// The player's death fails the stage.
	public void DeadLogic () {
		if (stats.HP_ratio <= 0f) {
			dead = true;
			if (tag == "Player") {
				StageController.failed = true;
				StageController.gameOver = true;
			}
		}
	}

	#endregion
}
