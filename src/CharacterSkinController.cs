/*
 * Copies this skin's settings into the CharacterActions on this object or a parent, and relays
 * calls to that component or to Sfx. Start clamps both multipliers once, then every Update looks
 * up the component again and pushes the values.
 */
using UnityEngine;

/// <summary>
/// Contains skin related data, Animation events and location data for visual effects attachments
/// </summary>
public class CharacterSkinController : MonoBehaviour {
	public string transformationName;
	CharacterActions action;
	public Transform blastPivot;
	public Transform powerAura;
	public string PrimaryAttack;
	public string SecondaryAttack;
	public string PrimaryBlast;
	public string SecondaryBlast;
	public int requirement;
	public float formSpeedMultiplier;
	public float formMultiplier;
	public float formCost;

	void Start () {
		//Get the parent of this class and set it equal
		action = GetComponentInParent<CharacterActions> ();

		// Values below 1 become 1 (0.5 becomes 1), but only here, so later values below 1 reach
		// CharacterActions unclamped through Update.
		if (formMultiplier < 1) {
			formMultiplier = 1;
		}

		if (formSpeedMultiplier < 1) {
			formSpeedMultiplier = 1;
		}
	}

	void Update () {

		//Get the parent of this class and set it equal
		action = GetComponentInParent<CharacterActions> ();

		// Assigned every frame; if no CharacterActions exists in the hierarchy, action is null and
		// these lines throw.
		action.blastPivot = blastPivot;
		action.powerAura = powerAura;
		action.formMultiplier = formMultiplier;
		action.formCost = formCost;
		action.formSpeedMultiplier = formSpeedMultiplier;
		action.transformationName = transformationName;

	}

	/// <summary>
	/// Relays its argument to the CharacterActions found by the latest Start or Update.
	/// </summary>
	void SetStepInSpeed (float stepInSpeedValue) {
		action.SetStepInSpeed (stepInSpeedValue);
	}

	void TriggerStepIn (float stepInTimerValue) {
		action.TriggerStepIn (stepInTimerValue);
	}

	void SetFallSpeed (float fallSpeed) {
		action.SetFallSpeed (fallSpeed);
	}

	void TriggerFall (float fallTimer) {
		action.TriggerFall (fallTimer);
	}

	void AttackHit () {
		action.AttackHit ();
	}

	void TriggerStun (float stunState) {
		action.TriggerStun (stunState);
	}

	void InitBlastType (string blastName) {
		action.InitBlastType (blastName);
	}

	public void ReleaseBlast () {
		action.ReleaseBlast ();
	}

	public void OrientTarget () {
		action.OrientTarget ();
	}

	/// <summary>
	/// Plays the sound named by the argument; the footstep method passes a fixed name.
	/// </summary>
	public void TriggerSfx (string sfxName) {
		Sfx.PlaySoundEffect (sfxName);
	}

	public void TriggerFootstepSfx () {
		Sfx.PlaySoundEffect ("sfx-footstep");
	}

}
