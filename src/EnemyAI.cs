using UnityEngine;

/// <summary>
/// Enemy controller built on CharacterActions. Distance picks idle, aware or battle; retreat
/// freezes that choice; blocking, falling or a stun override all of them. Exp, drop and cleanup
/// happen on death.
/// </summary>
[RequireComponent(typeof(CharacterTargetting))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(CharacterStats))]
public class EnemyAI : CharacterActions {

	public bool hasTransformation; // flag if enemy has tranformation
	public bool isElite; // flag if enemy is elite
    public bool isBoss; // flag if enemy is boss
    public bool drop; // flag if enemy has dropped an item when killed
	public float fullExpValue; // full amount of exp boost enemy will drop after being defeated
	public float curExpValue; // calculated amount of exp boost enemy will drop after being defeated
	private GameObject stageController; // main game controller
	private int crystalChance; // chance to drop crystal
	public float actionTime; // AI awareness state reset timer
	private float setActionTime = 3f; // AI awareness state reset timer time
	private float AI_DetectDistance = 12f; // target detect distance
	private float AI_AttackDistance = 6f; // AI attack distance
	private float AITrappetControllerTimer = 3f; // AI trapped controler timer
	private float defaultAITrappedControllerTime = 3f; // AI trapped controler reset timer
	private float defaultPowerDashTimer = 1f;
	private float defaultAttackDecisionTimer = 0.15f;
	private int attackType = 1;
	private float defaultBlockDecisionTimer = 0.5f;
	private float retreatTimer = 4f;
	private float defaultRetreatTimer = 4f;
	private float stopRetreatDistance = 10f;
	public Transform enemyEnergyAttack;
	private float avoidTimer;
	private float defaultAvoidtimer = 1.75f;
	private float destroyTimer = 1f;

	//AI states
	private bool idleState;
	private bool awareState;
	private bool battleState;
	private bool retreatState;

	private bool battleStateStart;
	private float powerDashDecisionTimer;
	private float attackDecisionTimer;
	private float blockDecisionTimer;

    private void Start () { // life begins
        // The integer range gives 1 to 99, and a crystal drops only on 1 or 2, about a 2% chance;
        // otherwise a power point drops.
        crystalChance = Random.Range(1, 100); 
        stageController = GameObject.FindWithTag("GameController");
        InitCharacter();
	}
	
	private void Update () { // that's how we roll
        
        // The target is refreshed before any use this frame.
        GetTarget();
		player = this.GetComponent<CharacterController>();
		InputAIMovements();

		if ( this.target.GetComponent<CharacterActions>().dead == false && dead == false) { // logic that controlls AI unless the target or this enemy is dead
		
			if ( stunned == false ) { // this controls the logic unless enemy is stunned

                if ( falling == false) { // this is controlled unless enemy is falling

                    if (blocking == false) { // this is controlled unless enemy is blocking

                        #region AWARE AI logic controller

                        // Over 12 units means idle, 6 to 12 aware, under 6 battle; exactly 6 or 12
                        // keeps the current state. Retreat freezes the choice until it ends.
                        // battleState is only set here; idle and aware clear it when their timer
                        // expires.
                        if (TargetDistance() > AI_DetectDistance) {
                            if (retreatState == false) {
                                idleState = true;
                                awareState = false;
                            }
                        }
                        else if (TargetDistance() < AI_DetectDistance && TargetDistance() > AI_AttackDistance ) {
                            if (retreatState == false) {
                                awareState = true;
                                idleState = false;
                            }
                        }
                        else if (TargetDistance() < AI_AttackDistance) {
                            if (retreatState == false) {
                                battleState = true;
                            }
                        }

                        // Order matters: Aware runs before Battle. When the target steps back out
                        // of attack range, the zeroed actionTime left by battle fires an aware
                        // decision at once, which clears battleState.
                        IdleStateLogic();
                        AwareStateLogic();
                        BattleStateLogic();
                        RetreatStateLogic();

                        #endregion

                    }
                    else if (blocking == true) { // is controlled when enemy is blocking

                        #region WAIT AI logic controller

                        // All states are cleared so the distance check picks again once blocking
                        // ends; the last two lines keep it facing the target without moving.
                        inputX = TargetDirection().x; // enemy locks on target
                        inputY = TargetDirection().y; // enemy locks on target
                        idleState = false;
                        awareState = false;
                        battleState = false;

                        inputX = TargetDirection().x; // enemy locks on target
                        inputY = 0f; // disables moving while blocking

                        #endregion

                    }

                    // Runs whether or not blocking, since this is where a block starts.
                    BlockingStateLogic();

                    // The escape timer resets on every frame without a stun, so teleporting out
                    // needs 3 seconds of continuous stun.
                    AITrappetControllerTimer = defaultAITrappedControllerTime;

                } else if ( falling == true) { 

                    inputX = TargetDirection().x; // enemy locks on target
                    inputY = TargetDirection().y; // enemy locks on target
				    idleState = false;
				    awareState = false;
                    battleState = false;

                    inputX = TargetDirection().x; // enemy locks on target
                    inputY = 0f; // disables moving while blocking

                }
			} 
			else if (stunned == true) { // this controlls the logic when enemy is stunned

                #region STUNNED AI controller logic
                inputX = TargetDirection().x;
				inputY = TargetDirection().y;
				idleState = false;
				awareState = false;
                battleState = false;

				AITrappetControllerTimer -= Time.deltaTime;

				if (AITrappetControllerTimer <= 0f) {

					bool trappedTP = DataManager.RandomBool((int)(50f * (this.GetComponent<CharacterStats>().curEnergy / this.GetComponent<CharacterStats>().energy)));

					// At 10 energy or less the timer stays expired and the check repeats every
					// frame.
					if (this.GetComponent<CharacterStats>().curEnergy > 10f) {
						if (trappedTP)
							TriggerTeleport();
                        AITrappetControllerTimer = defaultAITrappedControllerTime;
                    }
				}

				inputX = TargetDirection().x;
				inputY = 0f;
                #endregion

            }
		}

		// The exp drop scales with the enemy's own remaining energy, with a floor of 40%: a full
		// value of 10 at 25% energy gives 2.5, raised to 4. This runs every frame, so the value at
		// the moment of death is what gets paid.
		curExpValue = fullExpValue * this.GetComponent<CharacterStats>().curEnergyProcent;
        if (curExpValue < fullExpValue * 0.4f)
			curExpValue = fullExpValue * 0.4f;

		if (dead == true) { // when enemy is defeated...

			// drop makes the reward, target removal and wave count happen once. The object lives
			// one more second before the bonus spawns.
			if (drop == false && this.gameObject.tag == "Enemy") {
				if (this.target.GetComponent<CharacterStats>().level < DataManager.LevelCap()) {
                    // A boss doubles it and an active reward multiplies it by 1.5 before the stage
                    // bonus, so 4 becomes 12. The float text gets the paid amount times 100.
                    if (isBoss)
                        curExpValue *= 2f;
					if (AdsController.RewardActive())
						curExpValue *= 1.5f;
					this.target.GetComponent<CharacterStats>().exp += curExpValue * StageController.expBonusMultiplier;
                    Vector3 newPosition = (target.position + target.forward) + target.up; // take in account that there COULD be other enemies with an offset
                    BattleText.TriggerFloatText(DataManager.ParsePowerLevel((int)( curExpValue * StageController.expBonusMultiplier * 100f )) + " Exp", newPosition);
					// Saved right away; the target's LevelUp spends it on later frames.
					DataManager.SetStat("Exp", this.target.GetComponent<CharacterStats>().exp);
				}
				else {
					curExpValue = 0f;
				}
				this.target.GetComponent<CharacterTargetting>().RemoveTarget(this.transform);
				
				stageController.GetComponent<StageController>().waveObject.DefeatEnemy();

				drop = true;
			}

			destroyTimer -= Time.deltaTime;
			if (destroyTimer <= 0f) {
                GameObject newBonus;
                if (crystalChance <= 2) {
                    newBonus = Instantiate( Resources.Load("Bonuses/Crystal") ) as GameObject;
                }
                else {
                    newBonus = Instantiate( Resources.Load("Bonuses/PowerPoint") ) as GameObject;
                }
                newBonus.transform.position = this.transform.position + (this.transform.up * this.transform.localScale.y );

                Destroy(this.gameObject);
			}
		}



	#region Core Moves
		// Runs every frame, dead or alive. Move builds playerMove, which is applied once scaled by
		// deltaTime before the Z position is corrected.
		MovementLogic();
		AttackingLogic();
		BlockLogic();
		TeleportLogic();
		PowerUpLogic();
		PowerDashLogic();
		StunLogic();
		PowerAuraLogic();
		Move(this.GetComponent<CharacterStats>().speed);
		StepInMove();
		FallMove();
		DeadLogic();
		PositionStabilizer();
		InitSfxLogic();

		player.Move(playerMove * Time.deltaTime);
		CoordinateZStabilizer();

		#endregion

	}
    
	/// <summary>
	/// Done in LateUpdate so facing is set after this frame's movement.
	/// </summary>
	private void LateUpdate() { // visual texture follows trans.rotation
		this.transform.rotation = Quaternion.LookRotation(OrientationDirection());
	}

    /// <summary>
    /// Controls enemy's inputs
    /// </summary>
	private void InputAIMovements() {

		if ( attacking == false || blasting == false ) {
			lastRotInputX = inputX;
			lastRotInputY = inputY;
			
		}

	}

    /// <summary>
    /// Controls enemy's IDLE state logic
    /// </summary>
    private void IdleStateLogic() {

        if (idleState == true) {
			battleStateStart = false;
			actionTime -= Time.deltaTime;
			// Every 3 s: half the time it stands still, powering up on 60% of those; otherwise it
			// moves, and half of those moves head for the target with a mastery-based dash chance.
			if (actionTime <= 0f) {
				battleState = false;
				bool moveOrStay = DataManager.RandomBool(50); // 50/50 chance movement/charging power
				if (moveOrStay == false) {
					bool powerUp = DataManager.RandomBool(60); // 60% chance to charge power
					if (powerUp == true) {
						poweringUp = true;
					}
					else {
						poweringUp = false;
					}
					inputX = Random.Range(-1f, 1f); // allows enemy to move in random directions
					inputY = 0f;
					moving = false; // don't move if charging power
				}
				else {
					bool evadeOrRandom = DataManager.RandomBool(50);
					if (evadeOrRandom == true) {
						inputX = TargetDirection().x; // enemy locks on target
						inputY = TargetDirection().y; // enemy locks on target
						// The dash chance is mastery × 5 scaled by the energy fraction, so mastery
						// 4 at half energy gives 10.
						powerDashing = DataManager.RandomBool((int)( (this.GetComponent<CharacterStats>().enemyMastery * 5f) * (this.GetComponent<CharacterStats>().curEnergy / this.GetComponent<CharacterStats>().energy)));
					}
					else {
						inputX = Random.Range(-1f, 1f); // allows enemy to move in random directions
						inputY = Random.Range(-1f, 1f); // allows enemy to move in random directions
						powerDashing = false;
					}
					poweringUp = false;
					moving = true; // if movement is chosen then move
				}
				actionTime = setActionTime;
			}
		}


	}

    /// <summary>
    /// Controls enemy's AWARE state logic
    /// </summary>
    private void AwareStateLogic() {
        if (awareState == true) {
			powerDashDecisionTimer -= Time.deltaTime;
			battleStateStart = false;
			inputX = TargetDirection().x; // locks on target
			inputY = TargetDirection().y; //locks on target
			if (blasting == false) {
				lastRotInputY = 0f;
			}
			actionTime -= Time.deltaTime;
			if (actionTime <= 0f) {
				battleState = false;
				bool attackOrRetreat;
				// The weaker check comes first: a weaker enemy powers up 75% of the time, one
				// facing a target that is powering up 95%, otherwise 25%.
				if (this.GetComponent<CharacterStats>().curPowerLeveL < target.GetComponent<CharacterStats>().curPowerLeveL)
					attackOrRetreat = DataManager.RandomBool(75);
				else if (target.GetComponent<CharacterActions>().poweringUp == true)
					attackOrRetreat = DataManager.RandomBool(95);
				else
					attackOrRetreat = DataManager.RandomBool(25);

				if (attackOrRetreat == true) {
					moving = false; // don't move when charging power
					poweringUp = true; // start charging power
				}
				else {
                    // The blast chance is three quarters of current energy, and there is never a
                    // blast at 30 energy or less. Without a blast, retreat or advance is a coin
                    // flip.
                    bool blastOrRetreat = DataManager.RandomBool((int)(this.GetComponent<CharacterStats>().curEnergy * 0.75));
                    if (this.GetComponent<CharacterStats>().curEnergy <= 30f)
						blastOrRetreat = false;
					
					if ( blastOrRetreat == true) {
						bool twoBlastOption = DataManager.RandomBool(50); 
						if ( twoBlastOption == true)
							TriggerBlast(PrimaryBlast);
						else
							TriggerBlast(SecondaryBlast);
					}
					else {
						int retreatOrForward = Random.Range(0, 2);
						if ( retreatOrForward == 0 )
							retreatState = true;
						else	
							moving = true; // move
					}
					poweringUp = false; // stop charging power
				}
				actionTime = setActionTime; // reset timer
			}
		}
	}

    /// <summary>
    /// Controls enemy's BATTLE state logic
    /// </summary>
    private void BattleStateLogic() {

        if (battleState == true) {
			// Holding actionTime at zero means the first idle or aware frame after battle decides
			// immediately.
			actionTime = 0f; //stop timer
			if (battleStateStart == false) {
				idleState = false;
				awareState = false; //disable idle and aware state
				battleStateStart = true; //only execute certain things once
				poweringUp = false; // enemy cannot charge power while in battle state
				powerDashing = false;
			}
			if (blasting == false) {
				if (attacking == false) {
					
					inputX = TargetDirection().x;
					inputY = TargetDirection().y;
					powerDashDecisionTimer -= Time.deltaTime;
					if (powerDashDecisionTimer <= 0f) {
						// The dash chance is mastery × 4.5 scaled by the energy fraction, so
						// mastery 4 at full energy gives 18.
						bool powerDashingOrNot = DataManager.RandomBool((int)( (this.GetComponent<CharacterStats>().enemyMastery * 4.5f) * (this.GetComponent<CharacterStats>().curEnergy / this.GetComponent<CharacterStats>().energy)));
						if ( powerDashingOrNot == true) {
							powerDashing = true;
						}
						else {
							powerDashing = false;
						}
						powerDashDecisionTimer = defaultPowerDashTimer;
					}
					

					#region battle state AI logic

					if (poweringUp == false) {
						if (TargetDistance() <= attackDistance) {

							// attackType runs 1 to 9: 1–2 primary attack, 3–5 secondary attack,
							// 6–8 primary blast, 9 secondary blast. A blast that fails its roll or
							// lacks over 30 energy falls back to 2 or 5, the matching primary or
							// secondary attack.
							if (attackType >= 1 && attackType < 3) {
								TriggerAttack(PrimaryAttack);
							}
							else if (attackType >= 3 && attackType < 6) {
								TriggerAttack(SecondaryAttack);
							} 
							else if (attackType >= 6 && attackType < 9) {
								bool primaryBlast = DataManager.RandomBool((int)(this.GetComponent<CharacterStats>().curEnergy * 0.75)); // can the character blast him
								if (primaryBlast) {
									if (this.GetComponent<CharacterStats>().curEnergy > 30f) {
										TriggerBlast(PrimaryBlast); // RIP
									}
									else 
										attackType = 2; // try again
								}
								else
									attackType = 2; // try again
							}
							else if (attackType >= 9 && attackType < 10) {
								bool primaryBlast = DataManager.RandomBool((int)(this.GetComponent<CharacterStats>().curEnergy * 0.75)); // can the character blast him
								if (primaryBlast == true) {
									if (this.GetComponent<CharacterStats>().curEnergy > 30f) {
										TriggerBlast(SecondaryBlast); // RIP
									}
									else
										attackType = 5; // try again
								} else
									attackType = 5; // try again
							}

							combo = 100;

							// The type is used before it is re-rolled, every 0.15 s while in
							// range.
							attackDecisionTimer -= Time.deltaTime;
							if (attackDecisionTimer <= 0f) {
								attackType = Random.Range(1, 10);
								attackDecisionTimer = defaultAttackDecisionTimer;
							}

							moving = false;
							powerDashing = false;
							// In range, dashing is forced off each frame. The short timer means a
							// dash is rolled soon after the target leaves range.
							powerDashDecisionTimer = defaultAttackDecisionTimer;

						}
						else {
							// Zeroed so the first frame back in range rolls a new attack type.
							attackDecisionTimer = 0f;
							ComboCancel();
							moving = true; // get closer to battle
						}
						lastRotInputY = 0f;
					}

					#endregion

                    AvoidOtherEnemiesLogic();

				}
			}
		}
	}

    /// <summary>
    /// Controls enemy's BLOCKING state logic
    /// </summary>
    private void BlockingStateLogic() {
		// If the target is attacking within attackDistance + 2, or an enemyEnergyAttack is set, it
		// teleports with a chance of half its energy (60 energy gives 30), never at 10 or less.
		// Otherwise it blocks, 55% against melee and 25% against the energy attack. The timer only
		// resets after a block roll, so a teleport or no threat is rechecked next frame.
		blockDecisionTimer -= Time.deltaTime;
		if (blockDecisionTimer <= 0f) {
			if (TargetDistance() <= attackDistance + 2f && target.GetComponent<CharacterActions>().attacking == true) {
				bool avoid = DataManager.RandomBool((int)(this.GetComponent<CharacterStats>().curEnergy / 2f));
				if (this.GetComponent<CharacterStats>().curEnergy <= 10f)
					avoid = false;
				if (avoid == true) {
					TriggerTeleport();
					avoid = false;
					blocking = false;
				}
				else {
					blocking = DataManager.RandomBool(55);
					blockDecisionTimer = defaultBlockDecisionTimer;
				}
			}
			else if (enemyEnergyAttack != null) {
				bool avoid = DataManager.RandomBool((int)(this.GetComponent<CharacterStats>().curEnergy / 2f));
				if (this.GetComponent<CharacterStats>().curEnergy <= 10f)
					avoid = false;
				if (avoid == true) {
					TriggerTeleport();
					avoid = false;
					blocking = false;
				}
				else {
					blocking = DataManager.RandomBool(25);
					blockDecisionTimer = defaultBlockDecisionTimer;
				}
			}
			else {
				blocking = false;
			}

			if (blocking == true) {
				poweringUp = false;
				blocking = true;
			}
			else
				blocking = false;
		}
	}

    /// <summary>
    /// Controls enemy's retreat(or movement away from personal space of opponent) logic
    /// </summary>
    private void RetreatStateLogic() { // enemy AI tries to avoid diving into enemy's personal space
		// Moves straight away from the target and cancels attacks; it ends beyond 10 units or
		// after 4 s. While active, distance never changes the state.
		if (retreatState == true) {
			poweringUp = false;
			attacking = false;
			blasting = false;
			inputX = -TargetDirection().x;
			inputY = -TargetDirection().y;
			moving = true; // move

			retreatTimer -= Time.deltaTime;
			if ( TargetDistance() > stopRetreatDistance || retreatTimer <= 0f ) { // retreat logic
				retreatState = false;
				moving = false;
				retreatTimer = defaultRetreatTimer;
			}

		}
	}

    /// <summary>
    /// Controls enemy's personal space
    /// </summary>
	private void AvoidOtherEnemiesLogic() {

		// Only near the target: if the forward ray from 1 unit up hits another enemy, each expired
		// timer gives a 15% chance to teleport aside. Hitting anything else resets the timer.
		if (TargetDistance() <= 3.25f) {

			RaycastHit hit;
            Vector3 forward = transform.TransformDirection(Vector3.forward);

            if ( Physics.Raycast( transform.position + Vector3.up, forward, out hit) )
            {
                if (hit.collider.tag == "Enemy")
                {

                    avoidTimer -= Time.deltaTime;
                    if ( avoidTimer <= 0f ) {
                        bool tpAvoid = DataManager.RandomBool(15);
                        if (tpAvoid == true)
                            AIAvoidTeleport();
                        avoidTimer = defaultAvoidtimer;
                    }
                    Debug.Log(hit.collider.tag);
                }
                else {
                    avoidTimer = defaultAvoidtimer;
                }
            }

            Debug.DrawLine(transform.position + Vector3.up, hit.point, Color.blue);

		}
	}

}
