/*
 * Drives one skater character: it reads button flags, moves a set of proxy transforms over raycast
 * terrain, picks animations, and eases a camera rig after the skater. Input handling writes a
 * command string into sCommand and calls push_command. push_command maps the command to
 * play_animation with a priority level. play_animation sets myStat, nextAnim and the interrupt
 * flags, and blend_animations cross-fades to nextAnim every frame. Timed clips schedule
 * releaseLock through Invoke, which drops the lock and returns to ground or air idle. A
 * once-per-second update_time counts the round down to zero, then switches gMode to "roundend",
 * whose sequence ends in restart_game.
 */
using UnityEngine;
using System;

/// <summary>
/// All runtime state is held in public fields, which Awake, restart and restart_game reset. Several
/// strings (myStat, sCommand, surfaceType, navMode, tiltDir, lastSurface) act as state machines
/// that switches compare by literal value, so a misspelled literal matches no case and nothing
/// happens.
/// </summary>
public class script_skater_handler : MonoBehaviour {

	public script_sound_handler sound_script;
	public script_GUI_handler ui_script;
	public script_rail_handler rail_script;
	public script_scores_handler score_script;

	public GUIText gtext;
	public GUITexture fader;
	public Texture2D texA;
	public Texture2D texB;
	/// <summary>
	/// Awake caches these three objects' transforms as g_trans, r_trans and m_trans. m_trans
	/// carries the skater's position and heading and is translated every frame. g_trans is snapped
	/// to the ground hit point. r_trans copies m_trans's position and slerps toward its rotation,
	/// so air spins rotate r_trans alone.
	/// </summary>
	public GameObject g_proxy;
	public GameObject r_proxy;
	public GameObject m_proxy;
	public Transform skater_mesh;
	public Transform shadow_mesh;
	public Camera cam;
	/// <summary>
	/// The camera rig has two stages. LateUpdate eases the root toward m_trans, eases the tail
	/// toward one of the campos targets, and copies the tail's pose onto the camera.
	/// </summary>
	public GameObject cambox_root;
	public Transform cambox_tail;
	/// <summary>
	/// toggle_shadow switches the renderers of these three objects on and off together.
	/// </summary>
	public Transform sm1;
	public Transform sm2;
	public Transform sm3;
	public Transform sk_obj;
	public Material sk_mat;
	/// <summary>
	/// Origin of the forward terrain ray in map_terrain. move_skater also measures distances from
	/// it to tell airborne from grounded.
	/// </summary>
	public Transform t_trans;
	public Transform g_trans;
	public Transform r_trans;
	public Transform m_trans;
	public Transform cam_trans;
	public Transform cb_root_trans;
	public Transform cb_tail_trans;
 	public Transform campos_1;
 	public Transform campos_2;
 	public Transform campos_3;
	public Transform campos_end;
 	/// <summary>
 	/// bf_trans and bb_trans are the two spin reference pegs. bf_trans's forward also measures the
 	/// slope in move_skater. bl_trans and br_trans supply the directions of the two side rays in
 	/// check_terrainHeight.
 	/// </summary>
 	public Transform bf_trans;
 	public Transform bb_trans;
 	public Transform bl_trans;
 	public Transform br_trans;
 	/// <summary>
 	/// Awake finds sr_trans by name, and check_terrainHeight writes forward and side ray hits into
 	/// it. sr2_trans receives the main ground hit from check_surface, and g_trans is copied from
 	/// it.
 	/// </summary>
 	public Transform sr_trans;
 	public Transform sr2_trans;
	/// <summary>
	/// vert_ptr is re-aimed at the point at height zero directly below or above m_trans.
	/// check_surface measures vertAngle against it, and the downward vert ride copies its rotation.
	/// </summary>
	public Transform vert_ptr;
	/// <summary>
	/// check_keys rotates this transform while grinding and R is held, at a rate scaled by
	/// pressureX.
	/// </summary>
	public Transform balance_ptr;
 	public Transform start_node;
 	public GameObject colObj;
 	public Transform col_trans;
 	/// <summary>
 	/// Awake finds this object by name. move_skater uses it as scratch space to build the steering
 	/// target rotation.
 	/// </summary>
 	public Transform rot_follow;
 	//---
	public bool button_U;
	public bool button_D;
	public bool button_L;
	public bool button_R;
	public bool button_1;
	public bool button_2;
	public bool button_3;
	public bool button_4;
	/// <summary>
	/// check_key_combo sets this to "U", "D", "L", "R" or empty, checking in that order, so U wins
	/// when several directions are held. It is appended to trick commands: for example "trick3"
	/// plus "L" gives "trick3L".
	/// </summary>
	public string dirPressed;
	public string sCommand;
	/// <summary>
	/// Each holds the Time.time of the direction's last press edge. Awake seeds 100 so the first
	/// press yields a large gap: a press at time 2 gives timeDiff 98, which is not a double tap.
	/// </summary>
	public float last_U;
	public float last_D;
	public float last_L;
	public float last_R;
	/// <summary>
	/// Seeded to 1000 in Awake and set to the current time by apply_button1 to apply_button4.
	/// </summary>
	public float last_1;
	public float last_2;
	public float last_3;
	public float last_4;
	//---
	public bool inAir;
	public bool isSwitched;
	public bool isSpin;
	/// <summary>
	/// True while a releaseLock call is scheduled through Invoke. play_animation and pause_game
	/// cancel the pending call when they take over.
	/// </summary>
	public bool isPlaying;
	public bool isTrick;
	public bool isGrind;
	public bool isVertJump;
	public bool isBalance;
	public bool isPlant;
	/// <summary>
	/// While false, play_animation rejects every request. Only direct assignments to true
	/// (releaseLock, push_land, release_balance_grind, end_game) reopen it.
	/// </summary>
	public bool isOkToInterrupt;
	public bool isMoving;
	public bool isOkToPass;
	/// <summary>
	/// determine_surface_rot sets this. While it is false, map_terrain stops copying the ground
	/// proxy's pose into g_trans, and move_skater stops snapping m_trans onto g_trans.
	/// </summary>
	public bool isOkToLand;
	public bool isOkToRotate;
	/// <summary>
	/// While false (during vert riding), map_terrain runs its vert-tracking branch, keyed on
	/// lastSurface.
	/// </summary>
	public bool isOkToCast;
	public bool isRevert;
	public bool isBoost;
	//---
	public float mySpeed;
	public bool grabHold;
	public bool jumpHold;
	public bool kickHold;
	/// <summary>
	/// These counters rise by 60 * deltaTime while a turn key is held in the air. At 15 (about a
	/// quarter second) r_trans starts spinning.
	/// </summary>
	public float spinHoldL;
	public float spinHoldR;
	/// <summary>
	/// Counts up the same way while D is held. A grounded brake needs 10 (about 0.17 s), so a quick
	/// tap does not brake.
	/// </summary>
	public float brakeHold;
	public bool hold_U;
	public bool hold_D;
	public bool hold_L;
	public bool hold_R;
	public bool hold_2;
	/// <summary>
	/// The gap between the last two press edges of each direction. Below 0.3 s counts as a double
	/// tap. Any trick button press sets all four to 1000, cancelling a pending double tap.
	/// </summary>
	public float timeDiff_U;
	public float timeDiff_D;
	public float timeDiff_L;
	public float timeDiff_R;
	//---
	public string myStat;
	public string currentAnim;
	public string nextAnim;
	/// <summary>
	/// Priority of the current animation. play_animation accepts a new request only when its level
	/// is strictly higher, so callers reset this to 0 to force a change.
	/// </summary>
	public int animOverride;
	public string animClass;
	/// <summary>
	/// Cross-fade time passed to CrossFade. play_animation resets it to 0.2 on every request it
	/// handles.
	/// </summary>
	public float blendFactor;
 	//---
	public int cfollowType;
	public float fTimer;
	/// <summary>
	/// Upward impulse. move_skater decays it by 5.4 per second in the air and turns it into
	/// vertical movement. Button 4 builds it to at most 3.4, and some tricks set it directly.
	/// </summary>
	public float pop;
	// trick data
	public int spinRate;
	/// <summary>
	/// Half-turns counted by count_spins, capped at 6. check_landing and restart reset it.
	/// </summary>
	public int spinCount;
	public string spinLock;
 	/// <summary>
 	/// The board box that count_spins measures against. It swaps between bf_trans and bb_trans
 	/// after each counted turn.
 	/// </summary>
 	public Transform spinPeg;
 	public float lastAngle;
 	public string trickType;
	public string tiltDir;
	public string manualTrick;
	public string plantTrick;
	/// <summary>
	/// resolve_pos decays fx by 6 per second and fy by 1.8 per second. px chooses the sign of the
	/// sideways push fx applies. check_terrainHeight and check_surface set them when the skater
	/// hits steep walls.
	/// </summary>
	public float fx;
	public float fy;
	public string px;
	/// <summary>
	/// Counts wall bumps in rotate_180. Three bumps, each within 1.25 s of the previous one, send
	/// the skater back to the start.
	/// </summary>
	public int bumpCount;
	public float lastBump;
	public float pressureX;
	public float pressureY;
	/// <summary>
	/// Length of the forward terrain ray: 50 at start, 40 over surfaces named with "vert", 100 over
	/// anything else.
	/// </summary>
	public float castLength;
	public string surfaceType;
	public string lastSurface;
	public bool isAlignedToVert;
	public bool isVertArea;
	public string vertJumpDir;
	public float vertAngle;
	public string colName;
	/// <summary>
	/// Taken from start_node in Awake. restart and restart_game move the skater here.
	/// </summary>
	public Vector3 restartPos;
	public float elapsedTime;
	/// <summary>
	/// Counts bails in push_land within a 6 s window. At 3, the bail animation becomes bailC.
	/// </summary>
	public int bailCount;
	public float lastBailTime;
	// game data
	public string gMode;
	/// <summary>
	/// Round length in seconds. update_time derives tmins by integer division and steps tsecs down
	/// on its own counter.
	/// </summary>
	public int gTime;
	public int tmins;
	public int tsecs;
	public bool gPause;
	/// <summary>
	/// Animation speed saved when pausing, so it can be restored on resume.
	/// </summary>
	public float gPauseFrame;
	public bool isReadyToEnd;
	// misc
	public Vector3 cVec;
	/// <summary>
	/// Position recorded at vert transitions. check_landing lifts rail_script.vObj back to height 0
	/// once the skater is more than 10 units from it.
	/// </summary>
	public Vector3 switchVec;
	/// <summary>
	/// Target yaw in degrees for ground steering. move_skater rotates around the ground normal
	/// toward it.
	/// </summary>
	public float vRot;
	public string navMode;
	/// <summary>
	/// stretch_shadow undoes last frame's offsets with these values and then computes new ones, so
	/// the offsets never build up.
	/// </summary>
	public float signX = 1;
	public float signZ = 1;
	public float pivotX;
	public float pivotZ;

	/// <summary>
	/// Caches transforms, seeds every state field, then sets up animation speeds and rail data
	/// before recording the start position. GameObject.Find returns null when no object has the
	/// name, so a missing "proxy_surface_rot", "collision" or "proxy_r360" makes the .transform
	/// access throw.
	/// </summary>
	public void Awake () {
		g_trans = g_proxy.transform;
		r_trans = r_proxy.transform;
		m_trans = m_proxy.transform;
		cam_trans = cam.transform;
		cb_root_trans = cambox_root.transform;
		cb_tail_trans = cambox_tail.transform;
		sr_trans = GameObject.Find("proxy_surface_rot").transform;
		colObj = GameObject.Find("collision");
		col_trans = colObj.transform;
		rot_follow = GameObject.Find("proxy_r360").transform;
		// state setup
		inAir 				= false;
		isSwitched 		= false;
		isSpin				= false;
		isPlaying 		= false;
		isTrick	 			= false;
		isGrind				= false;
		isVertJump		= false;
		isBalance 		= false;
		isOkToInterrupt = true;
		isMoving			= false;
		isOkToPass		= true;
		isOkToLand		= true;
		isOkToCast		= true;
		isRevert			= false;
		isBoost				= false;
		//---
		mySpeed = 0;
		myStat  = "idle";
		currentAnim	= "idle";
		nextAnim		= "idle";
		animOverride = 0;
		animClass		= "land";
		blendFactor = 0.2f;
		//---
		jumpHold 				= false;
		kickHold				= false;
		grabHold				= false;
		spinHoldL       = 0;
		spinHoldR				= 0;
		brakeHold       = 0;
		//---
		last_U				= 100;
		last_D				= 100;
		last_L				= 100;
		last_R				= 100;
		last_1				= 1000;
		last_2				= 1000;
		last_3				= 1000;
		last_4				= 1000;
		hold_2				= false;
		//---
		cfollowType = 0;
		pop = 0;
		spinRate = 0;
		spinPeg = bf_trans;
		spinLock = "none";
		spinCount = 0;
		lastAngle = 0;
		manualTrick 	= "none";
		plantTrick 		= "none";
		fx = 0;
		fy = 0;
		px = "left";
		bumpCount = 0;
		castLength = 50;
		surfaceType = "normal";
		lastSurface = "normal";
		isAlignedToVert = false;
		isVertArea = false;
		vertAngle = 180;
		// Baseline for the boredom timer in move_skater. play_animation resets it when the idle or
		// bored animations start.
		elapsedTime = Time.time;
		bailCount = 0;
		lastBailTime = 0;
		init_animations();
		rail_script.apply_colliders();
		rail_script.init_rails();
		rail_script.init_points();
		restartPos = start_node.position;
		// Reading renderer.material gives this renderer its own material instance, so
		// switch_stance's texture swaps change only this skater.
		sk_mat = sk_obj.renderer.material;
		//
		gMode = "game";
		gTime = 300;
		tmins = 0;
		// tsecs starts at 60 so the first update_time tick shows 59 seconds.
		tsecs = 60;
		gPause = false;
		isReadyToEnd = false;
		cVec = Vector3.up;
		navMode = "normal";
		vRot = 0;
		gtext.text = string.Empty;
	}
	///
	public void init_animations () {
		skater_mesh.animation["kick_kickflip"].speed = 1.1f;
		skater_mesh.animation["kick_nollie_kickflip"].speed = 1.15f;
		skater_mesh.animation["kick_heelflip"].speed = 1.15f;
		skater_mesh.animation["kick_nollie_heelflip"].speed = 1.15f;
		skater_mesh.animation["kick_impossible"].speed = 1.0f;
		skater_mesh.animation["shoveit_FS"].speed = 1.2f;
		skater_mesh.animation["judo_end"].speed = 1.1f;
	}
	///
	public void Start () {
		restart();
		fader.color = new Color(0,0,0,1);
		sound_script.as_bgm.Play();
		InvokeRepeating("update_time",1,1);
		sCommand = "idle";
		push_command();
	}
	///
	public void Update () {
		if(!gPause) {
			if(gMode == "game") {
				if(myStat != "bail") {
					check_keys();
					boost_skater();
				} else ui_script.reset_stick();
				if(fader.color.a > 0) {
					Color fadeColor = fader.color;
					fadeColor.a = Mathf.Max(fader.color.a - 0.025f,0);
					fader.color = fadeColor;
				}
			} else if(gMode == "roundend") {
				end_game();
				ui_script.reset_stick();
				if(fader.color.a > 0.01f) {
					Color fadeColor = fader.color;
					fadeColor.a = Mathf.Min(fader.color.a + 0.025f,1);
					fader.color = fadeColor;
				}
			}
			move_skater();
			blend_animations();
			stretch_shadow();
		}
	}
	///
	public void push_skater () {
		if(!inAir) {
			if(!isGrind && !isBalance && myStat == "idle") {
				sCommand = "up";
				push_command();
			}
		}
	}
	///
	public void boost_skater () {
		var anicl = skater_mesh.animation["push_cycle"].time;
		switch(surfaceType) {
			case "normal":
				if(skater_mesh.animation.IsPlaying("push_cycle")) {
					if(anicl > 0.5f) {
						var bval = Mathf.Lerp(0.01f,0.5f,pressureY);
						mySpeed = Mathf.Min(mySpeed + (bval * 60 * Time.deltaTime),2.1f);
						isBoost = true;
					}
				} else {
					isBoost = false;
				}
				break;
			default:
				isBoost = false;
				break;
		}
	}
	///
	public void pause_game () {
		switch(gMode) {
			case "game":
				if(myStat != "bail") {
					if(gPause) {
						// turn off
						gPause = false;
						skater_mesh.animation[nextAnim].speed = gPauseFrame;
						shadow_mesh.animation[nextAnim].speed = gPauseFrame;
						if(isPlaying) Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
					} else if(!gPause) {
						// turn on
						gPause = true;
						gPauseFrame = skater_mesh.animation[nextAnim].speed;
						skater_mesh.animation[nextAnim].speed = 0;
						shadow_mesh.animation[nextAnim].speed = 0;
						CancelInvoke("releaseLock");
					}
				}
				break;
		}
	}
	///
	public void LateUpdate () {
		if(!gPause) {
			float camLerpLag;
			camLerpLag = default(float);
			float camLerpRot;
			camLerpRot = default(float);
			switch(cfollowType) {
				case 0: // NORMAL PLAY
					camLerpLag = 0.1f;
					if(isVertJump) camLerpRot = 0.03f; else camLerpRot = 0.05f;
					break;
				case 1: // AIR TRICKS & REVERTS SPINS
					camLerpLag = 0.05f;
					camLerpRot = 0.02f;
					break;
			}
			// The root snaps to m_trans in x and z and only lerps in height. At 60 fps with lag
			// 0.1, it closes 10% of the height gap per frame.
			var posVec = Vector3.Lerp(
				cb_root_trans.position,
				m_trans.position,
				camLerpLag * 60 * Time.deltaTime
			);
			var dirQuat = Quaternion.Slerp(
				cb_root_trans.rotation,
				m_trans.rotation,
				camLerpRot * 60 * Time.deltaTime
			);
			cb_root_trans.position = new Vector3(
				m_trans.position.x,
				posVec.y,
				m_trans.position.z
			);
			cb_root_trans.eulerAngles = dirQuat.eulerAngles;
			// ----
			Transform campos = null;
			// While grinding, the grind camera point slides sideways at 12 units per second toward
			// x = 5, or x = -5 when switched, keeping the camera on one side of the rail.
			if(isGrind) {
				campos = campos_2;
				Vector3 camLocal = campos.localPosition;
				if(isSwitched) {
					camLocal.x = Mathf.Max(
						campos.localPosition.x - (12f * Time.deltaTime),
						-5
					);
				} else {
					camLocal.x = Mathf.Min(
						campos.localPosition.x + (12f * Time.deltaTime),
						5
					);
				}
				campos.localPosition = camLocal;
			} else if(isVertJump) {
				if(vertJumpDir == "up") {
					campos = campos_3;
				} else {
					campos = campos_1;
				}
			} else if(myStat == "roundend") {
				Vector3 endLocal = campos_end.localPosition;
				if(isSwitched) {
					endLocal.x = -20;
				} else {
					endLocal.x = 20;
				}
				campos_end.localPosition = endLocal;
				var mpos = new Vector3(
					m_trans.position.x,
					m_trans.position.y + 10,
					m_trans.position.z
				);
				campos_end.LookAt(mpos,Vector3.up);
				campos = campos_end;
			} else {
				campos = campos_1;
			}
			// ----
			var posPeg = Vector3.Lerp(
				cb_tail_trans.position,
				campos.position,
				1.5f * Time.deltaTime
			);
			var rotPeg = Quaternion.Slerp(
				cb_tail_trans.rotation,
				campos.rotation,
				1.5f * Time.deltaTime
			);
			cb_tail_trans.position = posPeg;
			cb_tail_trans.rotation = rotPeg;
			cam_trans.position = cb_tail_trans.position;
			Vector3 camEuler = cam_trans.eulerAngles;
			camEuler.x = cb_tail_trans.eulerAngles.x;
			cam_trans.eulerAngles = camEuler;
			camEuler = cam_trans.eulerAngles;
			camEuler.y = cb_tail_trans.eulerAngles.y;
			cam_trans.eulerAngles = camEuler;
			camEuler = cam_trans.eulerAngles;
			camEuler.z = cb_tail_trans.eulerAngles.z;
			cam_trans.eulerAngles = camEuler;
			// ----
			if(cfollowType > 0) {
				if(fTimer < 1f) fTimer = Mathf.Min(fTimer + 0.6f * Time.deltaTime,1f);
				else {
					cfollowType = 0;
					fTimer = 0;
				}
			}		
		}
	}
	///
	public void check_key_combo () {
		dirPressed = string.Empty;
		if(button_U) dirPressed = "U";
		else if(button_D) dirPressed = "D";
		else if(button_L) dirPressed = "L";
		else if(button_R) dirPressed = "R";
	}
	///
	public void check_keys () {
		// update ui buttons
		ui_script.update_UI();
		// TRICK U
		if(button_U) {
			// Time is stamped only on the press edge, so holding the key does not shrink
			// timeDiff_U.
			if(!hold_U) {
				timeDiff_U = Mathf.Abs(Time.time - last_U);
				last_U = Time.time;
			}
			if(inAir) {
				// A double tap in the air arms a nose manual, which check_landing turns into a
				// balance landing.
				if(timeDiff_U < 0.3f) {
					manualTrick = "trickBU";
				}
			}
			hold_U = true;
		} else if(!button_U) {
			hold_U = false;
		}
		// PUSH or BRAKE D
		if(button_D) {
			// brakeHold grows every frame D is held. A grounded brake fires only when rolling,
			// after about 10 frames, and when no turn key is also held.
			brakeHold += (60 * Time.deltaTime);
			if(!hold_D) {
				timeDiff_D = Mathf.Abs(Time.time - last_D);
				last_D = Time.time;
			}
			if(inAir) {
				if(timeDiff_D < 0.3f) {
					manualTrick = "trickBD";
				}
			} else if(!inAir) {
				if(mySpeed > 0 && brakeHold >= 10 && !button_L && !button_R) {
					sCommand = "down";
					push_command();
				}
			}
			hold_D = true;
		} else if(!button_D) {
			brakeHold = 0;
			hold_D = false;
		}
		// CALCULATE TURN SPEED
		var lSpeed = default(float);
		// Turn rate is fixed at 3.5 in vert jumps and otherwise 5 + speed, capped at 7, then
		// scaled by pressureX. Example: speed 1 and pressureX 0.5 give lSpeed 6 and tSpeed 3,
		// which is 3 * 60 = 180 degrees per second.
		if(isVertJump) lSpeed = 3.5f;
		else lSpeed = Mathf.Min(5f + mySpeed,7f);
		var tSpeed = Mathf.Lerp(0,lSpeed,pressureX);
		// TURN L
		if(button_L) {
			if(!hold_L) {
				timeDiff_L = Mathf.Abs(Time.time - last_L);
				last_L = Time.time;
			}
			// L is ignored while R is also held and during a bail. In the air it spins r_trans
			// after the hold threshold and counts spins on every spinning frame.
			if(!button_R && myStat != "bail") {
				if(inAir) {
					isSpin = true;
					spinHoldL += (60 * Time.deltaTime);
					if(spinHoldL >= 15) {
						r_trans.Rotate(0,-tSpeed * 60 * Time.deltaTime,0);
						count_spins();
					}
				} else if(!inAir) {
					// A grounded double tap arms a handplant in plantTrick, which check_surface
					// uses when a vert surface is reached. Otherwise, off rails, it sets the
					// target yaw vRot and leans.
					if(timeDiff_L < 0.3f) {
						if(!isBalance) plantTrick = "trickBL";
					} else if(!isGrind) {
						if(!isBalance) {
							vRot = m_trans.eulerAngles.y - tSpeed * 60 * Time.deltaTime;
							sCommand = "lean_left";
							push_command();
						}
					}
				}
			}
			hold_L = true;
		} else if(!button_L) {
			spinHoldL = 0;
			hold_L = false;
			// Releasing L ends the lean by dropping the priority to 0 and pushing idle.
			if(myStat == "lean_left") {
				animOverride = 0;
				sCommand = "idle";
				push_command();
			}
		}
		// TURN R
		if(button_R) {
			if(!hold_R) {
				timeDiff_R = Mathf.Abs(Time.time - last_R);
				last_R = Time.time;
			}
			if(!button_L && myStat != "bail") {
				if(inAir) {
					isSpin = true;
					spinHoldR += (60 * Time.deltaTime);
					if(spinHoldR >= 15) {
						r_trans.Rotate(0,tSpeed * 60 * Time.deltaTime,0);
						count_spins();
					}
				} else if(!inAir) {
					if(timeDiff_R < 0.3f) {
						if(!isBalance) plantTrick = "trickBR";
					} else {
						// While grinding, R rotates balance_ptr instead of steering, at up to 2
						// degrees per 60 fps frame.
						if(isGrind) {
							balance_ptr.Rotate(0,Mathf.Lerp(0,2,pressureX) * 60 * Time.deltaTime,0);
						} else if(!isGrind) {
							if(!isBalance) {
								vRot = m_trans.eulerAngles.y + tSpeed * 60 * Time.deltaTime;
								sCommand = "lean_right";
								push_command();
							}
						}
					}
				}
			}
			hold_R = true;
		} else if(!button_R) {
			spinHoldR = 0;
			hold_R = false;
			if(myStat == "lean_right") {
				animOverride = 0;
				sCommand = "idle";
				push_command();
			}
		}
		// TRICK 2
			if(button_2) {
				if(!hold_2) {
					timeDiff_U = 1000;
					timeDiff_D = 1000;
					timeDiff_L = 1000;
					timeDiff_R = 1000;
					manualTrick = "none";
					plantTrick = "none";
					if(!isBalance) {
						if(isGrind) {
							// nothing
						} else if(!isGrind) {
							check_key_combo();
							var dist = Vector3.Distance(m_trans.position,rail_script.lastPos);
							if(dist > 12 && myStat != "bail") {
								rail_script.grindTrick = "trick2" + dirPressed;
								rail_script.resetTrick = true;
								rail_script.find_node();
							}
						}
					}
					hold_2 = true;
				}
			} else if(!button_2) {
				hold_2 = false;
			}
		// TRICK 3
		if(button_3) {
			if(!kickHold) {
				timeDiff_U = 1000;
				timeDiff_D = 1000;
				timeDiff_L = 1000;
				timeDiff_R = 1000;
				manualTrick = "none";
				plantTrick = "none";
				if(inAir) {
					check_key_combo();
					sCommand = "trick3" + dirPressed;
					push_command();
				} else if(!inAir) {
					if(myStat != "bail" && isOkToInterrupt) {
						sCommand = "crouch";
						push_command();
					}
				}
				// Grind and balance exits call release_balance_grind first, because its grind path
				// zeroes pop. The pop is then set: 3 when faster than 0.5, 4.5 when slower. The
				// skater is lifted 90 * deltaTime (1.5 units at 60 fps) so the next ground check
				// sees it airborne.
				if(isGrind) {
					release_balance_grind("grind",0);
					if(mySpeed > 0.5f) pop = 3;
					else pop = 4.5f;
					m_trans.Translate(0,90 * Time.deltaTime,0,Space.Self);
					check_key_combo();
					sCommand = "trick3" + dirPressed;
					push_command();
				}
				if(isBalance) {
					// A handplant ends in place. A manual ends silently (code 2) and turns
					// straight into a kick.
					if(isPlant) {
						release_balance_grind("balance",0);
					} else {
						release_balance_grind("balance",2);
            if(mySpeed > 0.5f) pop = 3;
						else pop = 4.5f;
						m_trans.Translate(0,90 * Time.deltaTime,0,Space.Self);
						check_key_combo();
						sCommand = "trick3" + dirPressed;
						push_command();
					}
				} 
				kickHold = true;
			}
		} else if(!button_3) {
			// Release edge of button 3 while grounded: the kick fires from the crouch started on
			// the press.
			if(kickHold) {
				if(inAir != true) {
					if(mySpeed > 0.5f) pop = 3;
					else pop = 4.5f;
					m_trans.Translate(0,90 * Time.deltaTime,0,Space.Self);
					check_key_combo();
					sCommand = "trick3" + dirPressed;
					push_command();
				} 
			}
			kickHold = false;
		}
		// TRICK 1
		if(button_1) {
			if(!grabHold) {
				timeDiff_U = 1000;
				timeDiff_D = 1000;
				timeDiff_L = 1000;
				timeDiff_R = 1000;
				manualTrick = "none";
				plantTrick = "none";
				if(inAir) {
					check_key_combo();
					sCommand = "trick1" + dirPressed;
					push_command();
				} else if(!inAir) {
					check_key_combo();
					sCommand = "trick1G" + dirPressed;
					push_command();					
				}
				if(isGrind) {
					release_balance_grind("grind",0);
					animOverride = 0;
					check_key_combo();
					sCommand = "trick1G" + dirPressed;
					push_command();
				}
				if(isBalance) release_balance_grind("balance",0);
				grabHold = true;
			}
		} else if(!button_1) {
			if(grabHold) {
				if(inAir) {
					// Releasing button 1 in the air ends whichever grab loop is running. If myStat
					// is not one of these, sCommand still holds "none" from the last push, so
					// push_command does nothing.
					switch(myStat) {
						case "trick1":
							sCommand = "trick1_end";
							break;
						case "trick1U":
							sCommand = "trick1U_end";
							break;
						case "trick1D":
							sCommand = "trick1D_end";
							break;
						case "trick1L":
							sCommand = "trick1L_end";
							break;
						case "trick1R":
							sCommand = "trick1R_end";
							break;
					}
					push_command();
				}
				grabHold = false;
			}
		}
		// TRICK 4
		if(button_4) {
			if(!jumpHold) {
				timeDiff_U = 1000;
				timeDiff_D = 1000;
				timeDiff_L = 1000;
				timeDiff_R = 1000;
				manualTrick = "none";
				plantTrick = "none";
				if(inAir) {
					check_key_combo();
					if(dirPressed == "L" || dirPressed == "R") {
						sCommand = "trick4" + dirPressed;
						push_command();
					}
				} else if(!inAir) {
					sCommand = "crouch";
					push_command();
				}
				if(isBalance) {
					if(isPlant) {
						release_balance_grind("balance",0);
					}
				}
				jumpHold = true;
			}
			// Pop builds 0.5 per frame, not per second, while held on the ground, so it reaches
			// the 3.4 cap after 7 frames.
			if(!inAir) pop = Mathf.Min(pop + 0.5f,3.4f);
		} else if(!button_4) {
			if(jumpHold) {
				if(!inAir) {
					check_key_combo();
					sCommand = "trick4" + dirPressed;
					push_command();
				}
				// Releasing from a grind or a manual ends the hold and turns straight into the
				// jump trick.
				if(isGrind) {
					release_balance_grind("grind",0);
					check_key_combo();
					sCommand = "trick4" + dirPressed;
					push_command();
				}
				if(isBalance) {
					release_balance_grind("balance",2);
					check_key_combo();
					sCommand = "trick4" + dirPressed;
					push_command();				
				}
				jumpHold = false;
			}
		}
	}
	///
	public void count_spins () {
		float angleDif;
		angleDif = default(float);
		if(isVertJump) {
			angleDif = Vector3.Angle(r_trans.forward,cVec);
			if(angleDif > 120) {
				spinCount = Mathf.Min(spinCount + 1,6);
				score_script.format_string(spinCount.ToString(),"newtrick");
				// trick multipliers
				switch(spinCount) {
					case 1:
						score_script.increase_multiplier(1.5f);
						break;
					case 2:
						score_script.increase_multiplier(0.5f);
						break;
					case 3:
						score_script.increase_multiplier(1.5f);
						break;
					case 4:
						score_script.increase_multiplier(1.5f);
						break;
					case 5:
						score_script.increase_multiplier(2.5f);
						break;
					case 6:
						score_script.increase_multiplier(2.5f);
						break;
				}
				// update flag
				if(cVec == new Vector3(0,1,0)) {
					cVec = Vector3.down;
				} else if(cVec == new Vector3(0,-1,0)) {
					cVec = Vector3.up;
				}
			}
		} else if(!isVertJump) {
			angleDif = Vector3.Angle(r_trans.forward,spinPeg.forward);
			if(angleDif > 120) {
				spinCount = Mathf.Min(spinCount + 1,6);
				score_script.format_string(spinCount.ToString(),"newtrick");
				score_script.trick_landed = false;
				// trick multipliers
				switch(spinCount) {
					case 1:
						score_script.increase_multiplier(1.5f);
						break;
					case 2:
						score_script.increase_multiplier(0.5f);
						break;
					case 3:
						score_script.increase_multiplier(1.5f);
						break;
					case 4:
						score_script.increase_multiplier(1.5f);
						break;
					case 5:
						score_script.increase_multiplier(2.5f);
						break;
					case 6:
						score_script.increase_multiplier(2.5f);
						break;
				}
				// update peg
				switch(spinPeg.name) {
					case "proxy_colbox_f":
						spinPeg = bb_trans;
						break;
						case "proxy_colbox_b":
						spinPeg = bf_trans;
						break;
				}
			}
		}
	}
	///
	public void push_command () {
		switch(sCommand) {
			//--- LAND STUFF
			case "idle": // IDLE
				play_animation("idle",1);
				break;
			case "boredA": // BOREDOM
				play_animation("boredA",1);
				break;
			case "boredB": // BOREDOM
				play_animation("boredB",1);
				break;
			case "boredC": // BOREDOM
				play_animation("boredC",1);
				break;
			case "idle_air": // IDLE @ AIR
				play_animation("idle_air",1);
				break;
			case "up": // PUSH
				play_animation("push",3);
				break;
			case "down": // BRAKE
				play_animation("brake",2);
				break;
			case "lean_forward": // LEAN FORWARD
				play_animation("lean_forward",2);
				break;
			case "lean_back": // LEAN BACKWARD
				play_animation("lean_back",2);
				break;
			case "lean_left": // TURN LEFT
				play_animation("lean_left",2);
				break;
			case "lean_right": // TURN RIGHT
				play_animation("lean_right",2);
				break;
			case "crouch": // CROUCH
				play_animation("crouch",4);
				break;
			case "land": // LAND
				play_animation("land",8);
				break;
			case "offbalanceR": // LAND OFF-BALANCED RIGHT
				play_animation("offbalanceR",8);
				break;
			case "offbalanceL": // LAND OFF-BALANCED LEFT
				play_animation("offbalanceL",8);
				break;
			case "revert": // REVERT
				play_animation("revert",8);
				break;
			case "bail": // BAIL
				play_animation("bail",20);
				break;
			//--- ALL TERRAINS ON TRICKS
			case "trick4U": // NOLLIE
				play_animation("trick4U",6);
				break;
			case "trick4D": // OLLIE UP
				play_animation("ollie",5);
				break;
			case "trick4R": // FS 180 SHOVIT
				play_animation("trick4R",6);
				break;
			case "trick4L": // BS 180 SHOVIT
				play_animation("trick4L",6);
				break;
			case "trick4": // OLLIE
				play_animation("ollie",5);
				break;
			case "trickBU": // MANUAL ON NOSE
				play_animation("trickBU",9);
				break;
			case "trickBD": // MANUAL ON TAIL
				play_animation("trickBD",9);
				break;
			case "trickBL": // HANDPLANT
				play_animation("trickBL",9);
				break;
			case "trickBR": // EGGPLANT
				play_animation("trickBR",9);
				break;
			case "trickBU_end": // END MANUAL ON NOSE
				play_animation("trickBU_end",10);
				break;
			case "trickBD_end": // END MANUAL ON TAIL
				play_animation("trickBD_end",10);
				break;
			case "trickBL_end": // END HANDPLANT
				play_animation("trickBL_end",10);
				break;
			case "trickBR_end": // END EGGPLANT
				play_animation("trickBR_end",10);
				break;
			case "trick1U": // GRAB LOOP: ROCKET SOUL
				play_animation("trick1U",6);
				trickType = "grab";
				break;
			case "trick1D": // GRAB LOOP: JAPAN
				play_animation("trick1D",6);
				trickType = "grab";
				break;
			case "trick1L": // GRAB LOOP: JUDO
				play_animation("trick1L",6);
				trickType = "grab";
				break;
			case "trick1R": // GRAB LOOP: STALEFISH
				play_animation("trick1R",6);
				trickType = "grab";
				break;
			case "trick1": // GRAB LOOP: METHOD
				play_animation("trick1",6);
				trickType = "grab";
				break;
			case "trick1U_end": // END GRAB LOOP: ROCKET SOUL
				play_animation("trick1U_end",7);
				break;
			case "trick1D_end": // END GRAB LOOP: JAPAN
				play_animation("trick1D_end",7);
				break;
			case "trick1R_end": // END GRAB LOOP: STALEFISH
				play_animation("trick1R_end",7);
				break;
			case "trick1L_end": // END GRAB LOOP: JUDO
				play_animation("trick1L_end",7);
				break;
			case "trick1_end": // END GRAB LOOP: METHOD
				play_animation("trick1_end",7);
				break;
			case "trick1GU": // GRAB: AIRWALK
				play_animation("trick1GU",7);
				trickType = "grab";
				break;
			case "trick1GD": // GRAB: BENIHANA
				play_animation("trick1GD",7);
				trickType = "grab";
				break;
			case "trick1GL": // GRAB: NOCOMPLY
				play_animation("trick1GL",7);
				trickType = "grab";
				break;
			case "trick1GR": // GRAB: FINGERFLIP
				play_animation("trick1GR",7);
				trickType = "grab";
				break;
			case "trick1G": // GRAB: BONELESS
				play_animation("trick1G",7);
				trickType = "grab";
				break;
			case "trick1GU_end": // END GRAB: AIRWALK
				play_animation("trick1GU_end",7);
				break;
			case "trick2U": // NOSE GRIND
				play_animation("trick2U",9);
				break;
			case "trick2D": // TAIL GRIND
				play_animation("trick2D",9);
				break;
			case "trick2R": // TAIL SLIDE
				play_animation("trick2R",9);
				break;
			case "trick2L": // NOSE SLIDE
				play_animation("trick2L",9);
				break;
			case "trick2": // 50-50
				play_animation("trick2",9);
				break;
			case "trick3U": // NOLLIE KICKFLIP
				play_animation("trick3U",6);
				trickType = "kick";
				break;
			case "trick3D": // IMPOSSIBLE
				play_animation("trick3D",6);
				trickType = "kick";
				break;
			case "trick3L": // HEELFLIP
				play_animation("trick3L",6);
				trickType = "kick";
				break;
			case "trick3R": // NOLLIE HEELFLIP
				play_animation("trick3R",6);
				trickType = "kick";
				break;
			case "trick3": // KICKFLIP
				play_animation("trick3",6);
				trickType = "kick";
				break;
			//--- GAME STUFF
			case "roundend": // END ANIM
				play_animation("roundend",100);
				break;
		}
		sCommand = "none";
	}
	///
	public void resolve_pos () {
		if(fx > 0) {
			fx = Mathf.Max(fx - (6f * Time.deltaTime),0);
		} 
		if(fy > 0) {
			fy = Mathf.Max(fy - (1.8f * Time.deltaTime),0);
		} else {
			isOkToPass = true;
			switch(navMode) {
				case "cancelled_bump":
					navMode = "normal";
					break;
			}
		}
		switch(px) {
			case "left":
				m_trans.Translate(fx * 60 * Time.deltaTime,0,0,Space.Self);
				break;
			case "right":
				m_trans.Translate(-fx * 60 * Time.deltaTime,0,0,Space.Self);
				break;
		}
	}
	///
	public void rotate_180 (int rType) {
		if(myStat != "bail" && myStat != "lean_right" && myStat != "lean_left") {
			if(inAir) {
				push_land("bail");
			} else if(!inAir) {
				if(isBalance) release_balance_grind("balance",2);
				sCommand = "revert";
				push_command();
				score_script.check_tricklist("perfect");
			}
			// rotate object
			m_trans.Rotate(0,180,0);
			vRot = m_trans.eulerAngles.y;
			switch_stance();
			switch(rType) {
				case 0:
					isRevert = true;
					m_trans.Rotate(0,-8,0);
					break;
				case 1:
					// Bump counting: the first bump sets 1. Each later bump within 1.25 s adds
					// one; a slower one resets to 0. Example: bumps at 0 s, 1 s and 2 s reach 3
					// and send the skater back to the start with no turn. Bumps at 0 s and 3 s
					// leave the count at 0.
					switch(bumpCount) {
						case 0:
							bumpCount = 1;
							lastBump = Time.time;
							break;
						default:
							var curBump = Time.time;
							var dif = curBump - lastBump;
							if(dif < 1.25f) {
								bumpCount = Mathf.Min(bumpCount + 1,3);
								lastBump = Time.time;
							} else {
								bumpCount = 0;
								lastBump = Time.time;
							}
							if(bumpCount >= 3) {
								bumpCount = 0;
								lastBump = Time.time;
								mySpeed = 0;
								restart();
								return;
							}
							break;
					}
					m_trans.Rotate(0,-8,0);
					mySpeed = 0.6f;
					break;
			}
			cfollowType = 1;
			fTimer = 0;
		} else mySpeed = 0;
	}
	///
	public void switch_stance () {
		if(isSwitched) {
			// set mesh stance
			Vector3 rScale = r_trans.localScale;
			rScale.x = 1;
			r_trans.localScale = rScale;
			Vector3 gScale = g_trans.localScale;
			gScale.x = 1;
			g_trans.localScale = gScale;
			// flag off
			isSwitched = false;
			sk_mat.mainTexture = texA;
			score_script.toggle_button_state("stance","Regular");
		} else if(!isSwitched) {
			// set mesh stance
			Vector3 rScale = r_trans.localScale;
			rScale.x = -1;
			r_trans.localScale = rScale;
			Vector3 gScale = g_trans.localScale;
			gScale.x = -1;
			g_trans.localScale = gScale;
			// flag on
			isSwitched = true;
			sk_mat.mainTexture = texB;
			score_script.toggle_button_state("stance","Switch");
		}
	}
	///
	public void move_skater () {
		//
		float slide;
		slide = default(float);
		//
		var gRot = Quaternion.Slerp(
						r_trans.rotation,
						m_trans.rotation,
						18 * Time.deltaTime
					);
		var gRotB = Quaternion.Slerp(
						r_trans.rotation,
						m_trans.rotation,
						2.4f * Time.deltaTime
					);
		// look for terrain
		map_terrain();
		// update rail position
		if(isGrind) {
			// While grinding, rail_script.follow_nodes runs and the board rotation is locked to
			// m_trans.
			rail_script.follow_nodes();
			r_trans.rotation = m_trans.rotation;
		}
		switch(surfaceType) {
			case "normal":
				check_terrainHeight();
				if(!isGrind) {
					// add the player input vectors
					resolve_pos();
					// counter forcefall
					var t = Vector3.Distance(t_trans.position,m_trans.position);
					var g = Vector3.Distance(t_trans.position,g_trans.position);
					if(t + 0.3f < g) {
						if(!inAir) if(!isGrind) check_animation();
					} else {
						if(lastSurface == "normal") {
							if(!isGrind) check_landing();
						}
	        }
				}
				if(inAir) {
					// initiate slowdown
					if(mySpeed > 0) mySpeed = Mathf.Max(mySpeed - (0.36f * Time.deltaTime),0.01f);
          // pop flattening
					pop = Mathf.Max(pop - (5.4f * Time.deltaTime), 0);
					var popvalA = Mathf.Max(pop - (7.8f * Time.deltaTime), 1f);
					var popval  = pop + (mySpeed / 5);
					var popval2 = popval - popvalA;
					// flatten out upturned nose
					if(m_trans.localEulerAngles.x > 0) {
						if(m_trans.localEulerAngles.x > 180) {
							Vector3 noseAngles = m_trans.localEulerAngles;
							noseAngles.x = Mathf.Min(
								m_trans.localEulerAngles.x + (180 * Time.deltaTime),
								359);
							m_trans.localEulerAngles = noseAngles;
						}
					}
					// pop move
					m_trans.Translate(0,popval2 * 60 * Time.deltaTime ,0, Space.World);	
					// apply default rotation
					if(!isSpin) r_trans.rotation = gRot;
				} else if(!inAir) {
					if(!isGrind) {
	          slide = default(float);
						// check health 
						switch(myStat) {
							case "bail":
								slide = 0.025f;
								break;
							default:
								slide = 0.005f;
								break;
						}
						// init slowdown
						if(mySpeed > 0) {
							isMoving = true;
							if(myStat != "push") mySpeed = Mathf.Max(mySpeed - (slide * 60 * Time.deltaTime),0);
						} else isMoving = false;
						// determine slope
						var upslopevect = Vector3.Angle(bf_trans.forward,Vector3.up);
						var deblopvect = Vector3.Angle(m_trans.up,Vector3.up);
						var numslopevect = upslopevect - 90;
						var lean = default(float);
						if(upslopevect > 91) {
							tiltDir = "tiltDown";
							isReadyToEnd = false;
							isRevert = false;
							// bring player back, push
							if(!isGrind && !isBalance && myStat == "idle" && upslopevect >= 95) {
                sCommand = "lean_forward";
                push_command();
              }
						} else if(upslopevect < 89) {
							tiltDir = "tiltUp";
							isReadyToEnd = false;
							// slant player
							mySpeed = Mathf.Max(mySpeed - (0.3f * Time.deltaTime),0);
							if(!isGrind && !isBalance && myStat == "idle" && upslopevect <= 70) {
                sCommand = "lean_back";
                push_command();
              }
						} else {
							tiltDir = "levelled";
							isReadyToEnd = true;
							isRevert = false;
							switch(navMode) {
								case "cancelled_inclined":
									navMode = "normal";
									break;
								case "cancelled_revert":
									navMode = "normal";
									break;
							}
							// bring player back
							if(!isGrind && !isBalance && (myStat == "lean_forward" || myStat == "lean_back")) {
                animOverride = 0;
                sCommand = "idle";
                push_command();
              }
						}	
						// prevent incline rotation
						var cancelIncline = false;
						switch(tiltDir) {
							case "tiltUp":
								if(colName != null && colName.Contains("ramp")) {
			          	if(upslopevect > 50) cancelIncline = true;
								} else cancelIncline = true;
								break;
							default:
								cancelIncline = true;
								break;
						}
						if(cancelIncline) {
							// Against a collider named "wall", the skater turns at 300 degrees per
							// second, the direction chosen by which half of the ground proxy's
							// roll range it is in. Elsewhere it turns at 180 degrees per second,
							// and only when the roll is between 40 and 320 degrees.
							if(colName != null && colName.Contains("wall")) {
				        if(g_trans.eulerAngles.z >= 0 && g_trans.eulerAngles.z <= 359) {
	          			navMode = "cancelled_inclined";
				          if(g_trans.eulerAngles.z >= 180) {
				            m_trans.Rotate(0,300 * Time.deltaTime,0);
				          } else {
				            m_trans.Rotate(0,-300 * Time.deltaTime,0);
				          }
				        }
				      } else {
				        if(g_trans.eulerAngles.z >= 40 && g_trans.eulerAngles.z <= 320) {
				          if(g_trans.eulerAngles.z >= 180) {
				            m_trans.Rotate(0,180 * Time.deltaTime,0);
				          } else {
				            m_trans.Rotate(0,-180 * Time.deltaTime,0);
				          }
              }
				      }
						}
	          // craft lerpvalue 
	          switch(gMode) {
							case "game":
		          	lean = Mathf.Min(numslopevect * 0.0025f,0.04f);
								break;
							case "roundend":
								if(tiltDir != "levelled") {
		          		lean = Mathf.Min(numslopevect * 0.0025f,0.04f);
		          	} else lean = 0;
		          	break;
		      	}
						// fall if angle is too sharp in balance/grind
						if(upslopevect < 25 || upslopevect > 150) {
							if(isBalance) {
	              release_balance_grind("balance",1);
	              score_script.check_tricklist("bail");
	            }
						}
						// do slopecode checking
						switch(tiltDir) {
							case "tiltUp":
								// Stalling uphill with no speed turns the skater around once;
								// isRevert blocks repeats until the ground levels out or tilts
								// down.
								if(mySpeed <= 0 && !isRevert) {
									navMode = "cancelled_revert";
									rotate_180(0);
								}
								break;
							case "tiltDown":
		          	mySpeed = Mathf.Min(mySpeed + (lean * 60 * Time.deltaTime),2);
								break;
						}
						// Grounded, the skater snaps to the ground proxy unless the surface was
						// judged unlandable.
						if(isOkToLand) m_trans.position = g_trans.position;
            rot_follow.rotation = Quaternion.Slerp(
              rot_follow.rotation,
              g_trans.rotation,
              15 * Time.deltaTime	
            );
            // The steering target is a pure yaw of vRot degrees about the ground normal.
            rot_follow.rotation = Quaternion.AngleAxis(
							vRot,
							g_trans.up
						);
						// The target blend uses pressureX * 60 * deltaTime, so at 60 fps a full
						// pressureX jumps straight to the target. In normal navigation, m_trans
						// then eases 10% per frame toward it.
						var tRot = Quaternion.Slerp(
										m_trans.rotation,
										rot_follow.rotation,
										pressureX * 60 * Time.deltaTime
									);
            if(isRevert) {
            } else if(!isRevert) {
              if(!isPlant) {
                switch(navMode) {
                  case "normal":
                    m_trans.rotation = Quaternion.Slerp(
                      m_trans.rotation,
                      tRot,
                      6 * Time.deltaTime
                    );
                    break;
                }
                // Tilts m_trans so its up matches the ground normal while keeping its heading.
                // Plants and reverts skip steering and this tilt.
                var rotOffset = Quaternion.FromToRotation(m_trans.up,g_trans.up);
                m_trans.rotation = rotOffset * m_trans.rotation;
              }
            }
						r_trans.rotation = gRot;
						//
						var idleboredNo = default(float);
						// After 10 s idle and stopped, a random bored clip plays. Random.Range
						// with integer bounds excludes the upper bound, giving 1 to 3: 1 is A, 3
						// is C, and 2 is B. The bored state leaves idle, and the timer restarts
						// when idle returns.
						var botRandA = UnityEngine.Random.Range(1,4);
						if(myStat == "idle" && mySpeed <= 0) {
							idleboredNo = Time.time - elapsedTime;
							if(idleboredNo > 10) {
								animOverride = 0;
								switch(botRandA) {
									case 1:
	                	sCommand = "boredA";
										break;
									case 3:
	                	sCommand = "boredC";
										break;
									default:
	                	sCommand = "boredB";
										break;
								}
	              push_command();
							}
						}
					}
				}
				// actual movement code
				if(!isGrind) m_trans.Translate(0,0,mySpeed * 60 * Time.deltaTime, Space.Self);
				r_trans.position = m_trans.position;
				break;
			// On a vert, the skater moves up losing 1.8 speed per second, floored at 0.1, and
			// turns to coming down at 0.2 or below. Example: 1.35 reaches 0.2 in about 0.64 s.
			// Coming down, it takes vert_ptr's rotation and gains 0.9 per second up to 2.
			case "vert":
				if(!isGrind) {
					if(isAlignedToVert) {
						inAir = true;
						switch(vertJumpDir) {
							case "up":
								mySpeed = Mathf.Max(mySpeed - (1.8f * Time.deltaTime),0.1f);
								if(mySpeed <= 0.2f && vertJumpDir == "up") vertJumpDir = "down";
								break;
							case "down":
								m_trans.rotation = vert_ptr.rotation;
								mySpeed = Mathf.Min(mySpeed + (0.9f * Time.deltaTime),2f);
								break;
						}
						m_trans.position = g_trans.position;
						m_trans.Translate(0,0,mySpeed * 60 * Time.deltaTime, Space.Self);
						if(!isSpin) r_trans.rotation = gRotB;
					}
					r_trans.position = m_trans.position;
				}
				break;
			// After falling below the level, the skater is pulled 5 units toward x = 0 and set to
			// height 2 with speed 0.5. All proxies are then levelled to its yaw and the surface
			// returns to normal.
			case "reset":
				mySpeed = 0.5f;
				// move forward
        var posX = m_trans.position.x;
        Vector3 resetPos = m_trans.position;
        if(posX < 0) resetPos.x = posX + 5;
        else resetPos.x = posX - 5;
        resetPos.y = 2;
        m_trans.position = resetPos;
        sr2_trans.position = m_trans.position;
        g_trans.position = m_trans.position;
        r_trans.position = m_trans.position;
        // rotation calib
        var angleY = m_trans.eulerAngles.y;
        sr2_trans.eulerAngles = new Vector3(0,angleY,0);
        g_trans.eulerAngles = new Vector3(0,angleY,0);
        m_trans.eulerAngles = new Vector3(0,angleY,0);
        r_trans.eulerAngles = new Vector3(0,angleY,0);
				// reset all conditions
				surfaceType = "normal";
				break;
		}
	}
	///
	public void vert_transition (int whatMode) {
		print("vert_transition -> " + whatMode);
		RaycastHit hit;
		hit = default(RaycastHit);
		Vector3 vect;
		vect = default(Vector3);
		Vector3 pos;
		switch(whatMode) {
			// terrain from vert -> normal (FROM VERTLIP)
			case 0:
				vertJumpDir = "none";
				isAlignedToVert = false;
				isVertJump = false;
				isOkToCast = true;
				surfaceType = "normal";
				break;
			// terrain from normal -> vert (FALLBACK FROM VERTLIP)
			case 1:
				check_animation();
				m_trans.rotation = g_trans.rotation;
				if(mySpeed >= 1.25f) mySpeed = 1.35f;
				vertJumpDir = "up";
				isVertJump = true;
				isOkToCast = false;
				cVec = Vector3.up;
				surfaceType = "vert";
				break;
			// terrain from vert -> normal (HIT VERTLIP)
			case 2:
				pos = rail_script.vObj.position;
				pos.y = -1000;
				rail_script.vObj.position = pos;
				switchVec = m_trans.position;
				sr2_trans.position = new Vector3(0,0,0);
				vertJumpDir = "none";
				pop = 2;
				if(mySpeed >= 1) mySpeed = 1;
				isAlignedToVert = false;
				isVertJump = false;
				isOkToCast = true;
				break;
			// terrain on balance grind
			case 3:
				pos = rail_script.vObj.position;
				pos.y = -1000;
				rail_script.vObj.position = pos;
				switchVec = m_trans.position;
				// When the downward ray misses, vect stays at the origin, so the skater's height
				// is set to 0.
				if (Physics.Raycast(m_trans.position,Vector3.down,out hit,100))
					 vect = hit.point;
				pos = sr2_trans.position;
				pos.y = vect.y;
				sr2_trans.position = pos;
				pos = g_trans.position;
				pos.y = vect.y;
				g_trans.position = pos;
				pos = m_trans.position;
				pos.y = vect.y;
				m_trans.position = pos;
				pos = r_trans.position;
				pos.y = vect.y - 1;
				r_trans.position = pos;
				isPlant = true;
				// Plays the trick armed by a double-tap turn key, then levels the skater, faces it
				// back the way it came and stops it.
				sCommand = plantTrick;
				push_command();
				m_trans.rotation = Quaternion.Euler(0,m_trans.eulerAngles.y,0);
				m_trans.Rotate(0,180,0);
				mySpeed = 0;
				break;
			// terrain from vert -> normal (FALLBACK TO VERT GROUND)
			case 4:
				pos = rail_script.vObj.position;
				pos.y = -1000;
				rail_script.vObj.position = pos;
				switchVec = m_trans.position;
				sr2_trans.position = m_trans.position;
				if (Physics.Raycast(t_trans.position,Vector3.down,out hit,100))
					 vect = hit.point;
				sr2_trans.position = vect;	
				isVertJump = false;
				isOkToCast = true;
				break;
		}
	}
	///
	public void play_animation (string anim, int animLevel) {
		if(isOkToInterrupt) {
			blendFactor = 0.2f;
			if(animLevel > animOverride) {
				if(isPlaying) {
					CancelInvoke("releaseLock");
					isPlaying = false;
				}
				animOverride = animLevel;
				switch(anim) {
					//--- LAND ANIMATIONS
					case "idle":
						myStat = "idle";
						nextAnim = "idle";
						isOkToInterrupt = true;
						animOverride = 1;
						elapsedTime = Time.time;
						animClass = "land";
						break;
					case "idle_air":
						myStat = "idle";
						nextAnim = "air_idle2";
						isOkToInterrupt = true;
						animOverride = 1;
						animClass = "air";
						break;
					case "boredA":
						myStat = "boredA";
						nextAnim = "boredA";
						isOkToInterrupt = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animOverride = 0;
						elapsedTime = Time.time;
						animClass = "land";
						break;
					case "boredB":
						myStat = "boredB";
						nextAnim = "boredB";
						isOkToInterrupt = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animOverride = 0;
						elapsedTime = Time.time;
						animClass = "land";
						break;
					case "boredC":
						myStat = "boredC";
						nextAnim = "boredC";
						isOkToInterrupt = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);	
						animOverride = 0;
						elapsedTime = Time.time;
						animClass = "land";
						break;
					case "roundend":
						// Starting the end animation slows a moving skater to 0.2.
						if(mySpeed > 0) mySpeed = 0.2f;
						myStat = "roundend";
						nextAnim = "game_end";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "land";
						break;
					case "push":
						nextAnim = "push_cycle";
						myStat = "push";
						isOkToInterrupt = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						sound_script.play_audio("push");
						animClass = "land";
						break;
					case "lean_forward":
						// Repeating lean_forward does not reassign nextAnim while already leaning
						// forward.
						if(myStat != "lean_forward") {
							myStat = "lean_forward";
							nextAnim = "lean_forward";
							isOkToInterrupt = true;
						}
						animClass = "land";
						break;
					case "lean_back":
						myStat = "lean_back";
						nextAnim = "crouch";
						isOkToInterrupt = true;
						animClass = "land";
						break;
					case "lean_left":
						myStat = "lean_left";
						// In switch stance, left and right clips are swapped so the lean matches
						// the mirrored mesh. A stopped skater plays a kickturn start instead of a
						// lean.
						if(isSwitched) {
							if(mySpeed > 0) nextAnim = "lean_right";
							else nextAnim = "kickturn_right_start";
						} else if(!isSwitched) {
							if(mySpeed > 0) nextAnim = "lean_left";
							else nextAnim = "kickturn_left_start";
						}
						isOkToInterrupt = true;
						animClass = "land";
						break;
					case "lean_right":
						myStat = "lean_right";
						if(isSwitched) {
							if(mySpeed > 0) nextAnim = "lean_left";
							else nextAnim = "kickturn_left_start";
						} else if(!isSwitched) {
							if(mySpeed > 0) nextAnim = "lean_right";
							else nextAnim = "kickturn_right_start";
						}
						isOkToInterrupt = true;
						animClass = "land";
						break;
					case "brake":
						// Braking only acts when moving, removing 24 * deltaTime at once (0.4 at
						// 60 fps). At a standstill the request still raises animOverride to 2
						// without changing the clip.
						if(mySpeed > 0) {
							myStat = "brake";
							mySpeed = Mathf.Max(mySpeed - (24 * Time.deltaTime),0);
							nextAnim = "brake";
							isOkToInterrupt = false;
							isPlaying = true;
							Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
							sound_script.play_audio("brake");
						}
						animClass = "land";
						break;
					case "crouch":
						myStat = "crouch";
						nextAnim = "crouch";
						isOkToInterrupt = true;
						animClass = "land";
						break;
					//--- OLLIE TRICKS
					case "trick4U": // NOLLIE
						myStat = "trick4U";
						// Lifts the skater 72 * deltaTime (1.2 units at 60 fps) on the jump frame
						// so the next ground check sees it airborne.
						m_trans.Translate(0,72 * Time.deltaTime,0, Space.Self);
						nextAnim = "nollie";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						sound_script.play_audio("ollie");
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick4D": //OLLIE UP
						myStat = "trick4D";
						pop = 5;
						m_trans.Translate(0,120 * Time.deltaTime,0, Space.Self);
						nextAnim = "ollie_up";
						isOkToInterrupt = true;
						sound_script.play_audio("ollie");
						animClass = "both";
						break;
					case "trick4R": // 180 FS SHOVIT
						myStat = "trick4R";
						nextAnim = "shoveit_FS";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						if(!inAir) {
							isTrick = true;
							sound_script.play_audio("ollie");
						}
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick4L": // 180 BS SHOVIT
						myStat = "trick4L";
						nextAnim = "shoveit_BS";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						if(!inAir) {
							isTrick = true;
							// From the ground, the backside shove-it sets pop 2.5 and adds a
							// second lift 0.3 s later through latePop.
							pop = 2.5f;
							Invoke("latePop",0.3f);
							sound_script.play_audio("ollie");
						}
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "ollie": // OLLIE
						m_trans.Translate(0,72 * Time.deltaTime,0, Space.Self);
						myStat = "ollie";
						nextAnim = "ollie_up";
						isOkToInterrupt = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						sound_script.play_audio("ollie");
						animClass = "both";
						break;
					//--- LAND, BAIL, REVERT, ROLLING
					case "land":
						myStat = "land";
						nextAnim = "land";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "land";
						break;
					case "revert":
						myStat = "revert";
						nextAnim = "push_reverse_end";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "land";
						break;
					case "bail":
						// Random.Range(1,3) gives 1 or 2, choosing between bailA and bailB. Once
						// three quick bails have been counted, bailC plays with speed 1 and the
						// count resets.
						var randBail = UnityEngine.Random.Range(1,3);
						myStat = "bail";
						if(bailCount >= 3) {
							nextAnim = "bailC";
							mySpeed = 1.0f;
							bailCount = 0;
						} else {
							switch(randBail) {
								case 1:
									nextAnim = "bailA";
									break;
								default:
									nextAnim = "bailB";
									break;
							}
						}
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						sound_script.play_audio("bail");
						animClass = "land";
						break;
					case "offbalanceR":
						myStat = "offbalanceR";
						nextAnim = "offbalance_right";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);		
						animClass = "land";
						break;
					case "offbalanceL":
						myStat = "offbalanceL";
						nextAnim = "offbalance_left";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "land";
						break;
					//--- TERRAIN-BASED TRICKS
					case "trickBU": // MANUAL ON N00S
						myStat = "trickBU";
						nextAnim = "balance_nose_manual";	
						isBalance = true;					
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					case "trickBD": // MANUAL ON TAIL
						myStat = "trickBD";
						nextAnim = "balance_manual";	
						isBalance = true;
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					// Plants stop the skater and lock out interruption until release_balance_grind
					// plays the end clip.
					case "trickBL": // HANDPLANT
						myStat = "trickBL";
						nextAnim = "handplant_start";
						mySpeed = 0;
						isOkToInterrupt = false;
						isBalance = true;
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					case "trickBR": // EGGPLANT
						myStat = "trickBR";
						nextAnim = "eggplant_start";
						mySpeed = 0;
						isOkToInterrupt = false;
						isBalance = true;
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					case "trickBU_end": // END MANUAL ON N00S
						myStat = "trickBU_end";
						nextAnim = "nose_manual_end";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						isBalance = false;
						sound_script.play_audio("land");
						animClass = "land";
						break;
					case "trickBD_end": // END MANUAL ON TAIL
						myStat = "trickBD_end";
						nextAnim = "manual_end";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						isBalance = false;
						sound_script.play_audio("land");
						animClass = "land";
						break;
					case "trickBL_end": // END HANDPLANT
						myStat = "trickBL_end";
						nextAnim = "handplant_end";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						isPlant = false;
						isBalance = false;
						sound_script.play_audio("land");
						toggle_shadow(true);
						animClass = "land";
						break;
					case "trickBR_end": // END EGGPLANT
						myStat = "trickBR_end";
						nextAnim = "eggplant_end";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						isPlant = false;
						isBalance = false;
						sound_script.play_audio("land");
						toggle_shadow(true);
						animClass = "land";
						break;
					//--- NEW TRICKS
					case "trick1U": // GRAB LOOP: ROCKET SOUL
						myStat = "trick1U";
						nextAnim = "grab_rocket_start";
						isTrick = true;
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1D": // GRAB LOOP: JAPAN
						myStat = "trick1D";
						nextAnim = "grab_japan_start";
						isTrick = true;
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1L": // GRAB LOOP: JUDO
						myStat = "trick1L";
						nextAnim = "grab_judo_start";
						isTrick = true;
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1R": // GRAB LOOP: STALEFISH
						myStat = "trick1R";
						nextAnim = "grab_stalefish_start";
						isTrick = true;
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1": // GRAB LOOP: METHOD
						myStat = "trick1";
						nextAnim = "grab_method_start";
						isTrick = true;
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1U_end": // END GRAB LOOP: ROCKET SOUL
						myStat = "trick1U_end";
						nextAnim = "rocket_air_end";
						isOkToInterrupt = true;
						isTrick = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "both";
						break;
					case "trick1D_end": // END GRAB LOOP: JAPAN
						myStat = "trick1D_end";
						nextAnim = "air_idle2";
						isOkToInterrupt = true;
						isTrick = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "both";
						break;
					case "trick1L_end": // END GRAB LOOP: JUDO
						myStat = "trick1L_end";
						nextAnim = "judo_end";
						isOkToInterrupt = true;
						isTrick = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "both";
						break;
					case "trick1R_end": // END GRAB LOOP: STALEFISH
						myStat = "trick1R_end";
						nextAnim = "stalefish_end";
						isOkToInterrupt = true;
						isTrick = false;
						isPlaying = true;
		        Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "both";
						break;
					case "trick1_end": // END GRAB LOOP: METHOD
						myStat = "trick1_end";
						nextAnim = "method_air_end";
						isOkToInterrupt = true;
						isTrick = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "both";
						break;
					//---
					case "trick1GU": // GRAB: AIRWALK (onground)
						myStat = "trick1GU";
						nextAnim = "airwalk_start";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						pop = 4;
						m_trans.Translate(0,72 * Time.deltaTime,0, Space.Self);
						sound_script.play_audio("ollie");
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1GU_end": // END GRAB: AIRWALK (onground)
						myStat = "trick1GU_end";
						nextAnim = "airwalk_end";
						isOkToInterrupt = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "both";
						break;
					//---
					case "trick1GD": // GRAB: BENIHANA (onground)
						myStat = "trick1GD";
						nextAnim = "benihana";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						pop = 4;
						m_trans.Translate(0,72 * Time.deltaTime,0, Space.Self);
						sound_script.play_audio("ollie");
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1GL": // GRAB: NOCOMPLY (onground)
						myStat = "trick1GL";
						nextAnim = "NoComply";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						// These ground grabs use a small pop with a later second lift, and give a
						// stopped skater speed 0.5 so it leaves the spot.
						pop = 1.5f;
						Invoke("latePop",0.4f);	
						if(mySpeed <= 0) mySpeed = 0.5f;
						sound_script.play_audio("land");
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1GR": // GRAB: FINGERFLIP (onground)
						myStat = "trick1GR";
						nextAnim = "jump_fingerflip";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						pop = 1.5f;
						Invoke("latePop",0.5f);		
						if(mySpeed <= 0) mySpeed = 0.5f;
						sound_script.play_audio("land");
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick1G": // GRAB: BONELESS (onground)
						myStat = "trick1G";
						nextAnim = "boneless";
						isOkToInterrupt = false;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);		
						pop = 2;
						Invoke("latePop",0.5f);
						if(mySpeed <= 0) mySpeed = 0.5f;
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					//---
					case "trick2U": // NOSE GRIND
						myStat = "trick2U";
						nextAnim = "nose_grind_loop";
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					case "trick2D": // TAIL GRIND
						myStat = "trick2D";
						nextAnim = "tail_grind_loop";
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					case "trick2L": // NOSE SLIDE 
						myStat = "trick2L";
						nextAnim = "nose_slide_loop";
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					case "trick2R": // TAIL SLIDE
						myStat = "trick2R";
						nextAnim = "tailslide_loop";
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					case "trick2": // 50-50
						myStat = "trick2";
						nextAnim = "50-50_loop";
						animClass = "land";
						score_script.compute_base_score(myStat);
						break;
					//---
					case "trick3U": // NOLLIE KICKFLIP
						myStat = "trick3U";
						nextAnim = "kick_nollie_kickflip";
						isOkToInterrupt = false;
						isTrick = true;
						isPlaying = true;
						// Some kick tricks release the lock 0.25 s (kickflip 0.5 s) before the
						// clip ends; until then isTrick is set, and check_landing turns a landing
						// into a bail.
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length - 0.25f);
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick3D": // IMPOSSIBLE
						myStat = "trick3D";
						nextAnim = "kick_impossible";
						isOkToInterrupt = false;
						isTrick = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length);
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick3L": // HEELFLIP
						myStat = "trick3L";
						nextAnim = "kick_heelflip";
						isOkToInterrupt = false;
						isTrick = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length - 0.25f);
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick3R": // NOLLIE HEELFLIP
						myStat = "trick3R";
						nextAnim = "kick_nollie_heelflip";
						isOkToInterrupt = false;
						isTrick = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length - 0.25f);
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
					case "trick3": // KICKFLIP
						myStat = "trick3";		
						nextAnim = "kick_kickflip";
						isOkToInterrupt = false;
						isTrick = true;
						isPlaying = true;
						Invoke("releaseLock",skater_mesh.animation[nextAnim].length - 0.5f);	
						animClass = "both";
						score_script.compute_base_score(myStat);
						break;
				}
			}
		}
	}
	///
	public void check_animation () {
		switch(animClass) {
			case "land":
				if(myStat != "bail") {
					if(isBalance) {
						release_balance_grind("balance",2);
						score_script.check_tricklist("perfect");
					}
					isOkToInterrupt = true;
					animOverride = 0;
					blendFactor = 0;
					sCommand = "idle_air";
					push_command();
				}
				break;
		}
		inAir = true;
	}
	///
	public void latePop () {
		m_trans.Translate(0,72 * Time.deltaTime,0,Space.Self);
		CancelInvoke("latePop");
	}
	///
	public void releaseLock () {
		if(isBalance) release_balance_grind("balance",2);
		switch(myStat) {
			//--- REMOVE LANDING LOCK IF NO SPEED FOR BAIL
			case "bail":
				mySpeed = 0;
				rail_script.find_point();
				restart();
				break;
			case "roundend":
				if(fader.color.a <= 0) {
					Color fadeColor = fader.color;
					fadeColor.a = 0.015f;
					fader.color = fadeColor;
				}
				break;
			case "trick1GU":
				animOverride = 0;
				isOkToInterrupt = true;
				sCommand = "trick1GU_end";
				push_command();
				break;
			default:
				if(myStat == "trick4R" && !inAir) score_script.check_tricklist("perfect");
				isPlaying = false;
				isOkToInterrupt = true;
				isTrick = false;
				isPlant = false;
				plantTrick = "none";
				animOverride = 0;
				if(inAir) {
					sCommand = "idle_air";
					push_command();
				} else if(!inAir) {
					sCommand = "idle";
					push_command();
				}
				break;
		}
		CancelInvoke("releaseLock");
	}
	///
	public void blend_animations () {
		skater_mesh.animation.CrossFade(nextAnim,blendFactor);
		shadow_mesh.animation.CrossFade(nextAnim,blendFactor);
	}
	///
	public void check_landing () {
		if(inAir) {
			var ang = Vector3.Angle(m_trans.up,Vector3.up);
			var angB = Vector3.Angle(m_trans.forward,Vector3.up);
			var angC = Vector3.Angle(m_trans.forward,r_trans.forward);
			var spinbool = false;
			if(isSpin) {
				// Spin thresholds: at 1.5 speed or more, up to 75 degrees is sketchy and from 111
				// it is a clean switch. From 1 to 1.5, up to 90 is sketchy and from 91 it is a
				// switch. Slower, up to 25 is clean and from 120 it is a switch. Example: slow,
				// with 30 degrees left over, isSpin stays true and the landing bails.
				if(ang > 80) {
					if(angC > 80) {
						isSpin = false;
						spinbool = true;
					} else isSpin = false;
				} else if(mySpeed >= 1.5f) {
					if(angC <= 75) {
						isSpin = false;
						spinbool = true;
					} else if(angC >= 111) {
						isSpin = false;
						switch_stance();
					} else if(angC >= 110) {
						isSpin = false;
						spinbool = true;
						switch_stance();
					} else isSpin = true;
				} else if(mySpeed < 1.5f && mySpeed >= 1) {
        	if(angC <= 90) {
      			isSpin = false;
						spinbool = true;
    			} else if(angC >= 91) {
    				isSpin = false;
          	switch_stance();
    			} else if(angC >= 90) {
        		isSpin = false;
						spinbool = true;
        		switch_stance();
      		} else isSpin = true;
				} else if(angC <= 25) {
					isSpin = false;
				} else if(angC >= 120) {
					isSpin = false;
					switch_stance();
				} else isSpin = true;
			}
			var trick_mod = false;
			switch(trickType) {
				case "grab":
					trick_mod = false;
					break;
				default:
					trick_mod = true;
					break;
			}
			var slidebool = false;
			// A nose pitched up by 15 degrees or more after a non-grab trick pushes no landing
			// animation at all.
			if(angB <= 75 && trick_mod) slidebool = true;
			if(myStat != "bail") {
				if(slidebool) {
					// don't fall if 50/50 grind is valid
				} else if(!slidebool) {
					if(!isSpin && !isTrick) {
						if(spinbool) push_land("sketchy");
						else if(!spinbool) {
							if(!isGrind) {
								if(manualTrick != "none") {
									switch(manualTrick) {
										case "trickBU":
											push_land("balance");
											break;
										case "trickBD":
											push_land("balance");
											break;
									}
								} else push_land("land");
							}
						}
					} else push_land("bail");
				}
			}
			// reposition object if too far away
			float dist = 0;
			dist = Vector3.Distance(m_trans.position,switchVec);
			if(dist > 10) {
				Vector3 vPos = rail_script.vObj.position;
				vPos.y = 0;
				rail_script.vObj.position = vPos;
			}
			// revert back to normal state
			toggle_shadow(true);
			inAir = false;
			isTrick = false;
			isSpin = false;
			spinLock = "none";
			spinPeg = bf_trans;
			spinCount = 0;
			manualTrick = "none";
			pop = 0;
		}
	}
	///
	public void push_land (string whichMode) {
		isOkToInterrupt = true;
		switch(whichMode) {
			case "land":
				sCommand = "land";
				push_command();
				score_script.check_tricklist("perfect");
				sound_script.play_audio("land");
				break;
			case "balance":
				sCommand = manualTrick;
				push_command();
				sound_script.play_audio("land");
				break;
			case "sketchy":
				var rRand = UnityEngine.Random.Range(1,3);
				switch(rRand) {
					case 1:
						sCommand = "offbalanceR";
						push_command();
						score_script.check_tricklist("perfect");
						break;
					default:
						sCommand = "offbalanceL";
						push_command();
						score_script.check_tricklist("perfect");
						break;
				}
				sound_script.play_audio("land");
				break;
			case "bail":
				var timeNo = default(float);
				if(bailCount < 1) {
					lastBailTime = Time.time;
					bailCount = 1;
				} else {
					timeNo = Time.time - lastBailTime;
					if(timeNo < 6) bailCount = Mathf.Min(bailCount + 1,3);
					else bailCount = 0;
				}
				sCommand = "bail";
				push_command();
				score_script.check_tricklist("fail");
				break;
		}
	}
	///
	public void check_terrainHeight () {
		RaycastHit hit;
		hit = default(RaycastHit);
		Vector3 fromPos;
		fromPos = default(Vector3);
		Vector3 otherPos;
		otherPos = default(Vector3);
		Vector3 vectorRotation;
		vectorRotation = default(Vector3);
		Quaternion dirOrientation;
		dirOrientation = default(Quaternion);
		Quaternion q;
		q = default(Quaternion);
		var colAngle = default(float);
		// ROTATE FROM TERRAIN NORMAL
		// FROM ROTATION
		if(isGrind) {
			string cName = null;
			fromPos = new Vector3(
				m_trans.position.x,
				m_trans.position.y+0.1f,
				m_trans.position.z
			);
			if (Physics.Raycast(fromPos,m_trans.forward,out hit,5)){
				otherPos = hit.point;
				vectorRotation = hit.normal;
				dirOrientation = Quaternion.FromToRotation(
					Vector3.up,
					vectorRotation
				);
				q = dirOrientation * Quaternion.AngleAxis(
					sr_trans.eulerAngles.y,
					Vector3.up
				);
				cName = hit.collider.gameObject.name;
				sr_trans.position = otherPos;
				sr_trans.rotation = q;
				colAngle = Vector3.Angle(m_trans.up,sr_trans.up);
				if(cName != null && cName.Contains("vert")) {
					// nothing
				} else if(colAngle > 50) release_balance_grind("grind",0);
			}
		} else {
			if(isMoving) {
				fromPos = new Vector3(
					m_trans.position.x,
					m_trans.position.y+0.1f,
					m_trans.position.z
				);
				if (Physics.Raycast(fromPos,m_trans.forward,out hit,5)){
					otherPos = hit.point;
					vectorRotation = hit.normal;
					dirOrientation = Quaternion.FromToRotation(
						Vector3.up,
						vectorRotation
					);
					q = dirOrientation * Quaternion.AngleAxis(
						sr_trans.eulerAngles.y,
						Vector3.up
					);
					sr_trans.position = otherPos;
					sr_trans.rotation = q;
					var upAngle = Vector3.Angle(Vector3.up,sr_trans.up);
					colAngle = Vector3.Angle(m_trans.up,sr_trans.up);
					// bump fallback
					if(upAngle >= 80 && colAngle > 50) {
						isOkToPass = false;
						navMode = "cancelled_bump";
						fy = 0.8f;
						rotate_180(1);
					}
	    	}
				if (Physics.Raycast(fromPos,br_trans.forward,out hit,6)){
					otherPos = hit.point;
					otherPos = hit.point;
					vectorRotation = hit.normal;
					dirOrientation = Quaternion.FromToRotation(
						Vector3.up,
						vectorRotation
					);
					q = dirOrientation * Quaternion.AngleAxis(
						sr_trans.eulerAngles.y,
						Vector3.up
					);
					sr_trans.position = otherPos;
					sr_trans.rotation = q;
					var upAngle = Vector3.Angle(Vector3.up,sr_trans.up);
					if(upAngle > 80) {
						// A steep hit on the br side sets px "left", which resolve_pos turns into
						// movement along local +x; a bl hit pushes the other way.
						px = "left";
		    		fx = 0.4f;
		    	}
	    	}
	    	if (Physics.Raycast(fromPos,bl_trans.forward,out hit,6)){
					otherPos = hit.point;
					otherPos = hit.point;
					vectorRotation = hit.normal;
					dirOrientation = Quaternion.FromToRotation(
						Vector3.up,
						vectorRotation
					);
					q = dirOrientation * Quaternion.AngleAxis(
						sr_trans.eulerAngles.y,
						Vector3.up
					);
					sr_trans.position = otherPos;
					sr_trans.rotation = q;
					var upAngle = Vector3.Angle(Vector3.up,sr_trans.up);
					if(upAngle > 80) {
						px = "right";
		    		fx = 0.4f;
		    	}
	    	}
			}
		}
	}
	///
	public void map_terrain () {
		RaycastHit hit;
		hit = default(RaycastHit);
		var foundTerrain = false;
		Vector3 fwd;
		fwd = t_trans.forward;
		if(bf_trans.position.y < -2) surfaceType = "reset";
		if(Physics.Raycast (t_trans.position,fwd, out hit, castLength)) {
			colName = hit.collider.gameObject.name;
			check_surface(colName,hit);
			foundTerrain = true;
		}
		if(isOkToCast != true) {
			switch(lastSurface) {
				case "vert":
					if(foundTerrain && colName != null && colName.Contains("vert")) sr2_trans.position = hit.point;
					else sr2_trans.position = m_trans.position;
					break;
				case "normal":
					if(isVertJump) {
						vert_ptr.position = m_trans.position;
						vert_ptr.rotation = m_trans.rotation;
						vert_ptr.LookAt(new Vector3(m_trans.position.x,0,m_trans.position.z),vert_ptr.up);
						var dist = Vector3.Distance(hit.point,m_trans.position);
						if(dist <= 10) vert_transition(0);
					}
					break;
			}
		}
		switch(surfaceType) {
			case "normal":
				if(isOkToLand) {
					g_trans.position = sr2_trans.position;
					g_trans.rotation = sr2_trans.rotation;	
				}
				break;
			case "vert":
				g_trans.position = sr2_trans.position;
				break;
		}
	}
	///
	public void check_surface (string colName, RaycastHit hitSurface) {
		Quaternion orient;
		orient = Quaternion.FromToRotation(Vector3.up,hitSurface.normal);
		Quaternion q = orient * Quaternion.AngleAxis(m_trans.eulerAngles.y, Vector3.up);
		sr2_trans.position = hitSurface.point;
		sr2_trans.rotation = q;
		if(colName != null && colName.Contains("vert")) {
			vertAngle = Vector3.Angle(m_trans.forward,vert_ptr.forward);
			castLength = 40;
			vert_ptr.position = m_trans.position;
			vert_ptr.rotation = m_trans.rotation;
			vert_ptr.LookAt(new Vector3(m_trans.position.x,0,m_trans.position.z),vert_ptr.up);
			if(!isVertJump) {
				if(vertAngle > 100) {
					if(button_U) {
						vert_transition(2);
						isAlignedToVert = false;
					} else {
						if(myStat != "bail") {
							if(!isGrind) {
								if(plantTrick != "none") {
									vert_transition(3);
									toggle_shadow(false);
								} else {
									vert_transition(1);
									toggle_shadow(false);
									isAlignedToVert = true;
								}
							}
						} else {
							fy = 0.8f;
							rotate_180(1);
						}
					}
				} else {
					if(!isGrind) {
						if(plantTrick == "none") vert_transition(4);
					}
					isAlignedToVert = false;
				}
			}
			lastSurface = "vert";
		} else {
			castLength = 100;
			determine_surface_rot();
			if(colName != null && colName.Contains("rails")) toggle_shadow(false);
			lastSurface = "normal";
		}
	}
	///
	public void determine_surface_rot () {
		var upnorm = Vector3.Angle(Vector3.up,sr2_trans.up);
		if(upnorm >= 80) {
			var deblop = Vector3.Angle(m_trans.up,sr2_trans.up);
			if(deblop > 50) isOkToLand = false;
		} else isOkToLand = true;
	}
	///
	public void toggle_shadow (bool mode) {
		switch(mode) {
			case true:
				sm1.renderer.enabled = true;
				sm2.renderer.enabled = true;
				sm3.renderer.enabled = true;
				break;
			case false:
				sm1.renderer.enabled = false;
				sm2.renderer.enabled = false;
				sm3.renderer.enabled = false;
				break;
		}
	}
	///
	public void stretch_shadow() {
		g_trans.localPosition 		= g_trans.localPosition 	+ new Vector3((signX) * -pivotX,0,(signZ) * -pivotZ);
		shadow_mesh.localPosition = shadow_mesh.localPosition + new Vector3((signX) * pivotX,0,(signZ) * pivotZ);

		var ang 		= Vector3.Angle(m_trans.up,Vector3.up);
		var angSlid = Vector3.Angle(m_trans.forward,Vector3.up);
		var angSpin = Vector3.Angle(m_trans.forward,r_trans.forward);
		var angSlid2= Vector3.Angle(m_trans.right,Vector3.up);
		
		if(angSlid < 90) signZ = 1;
		else signZ = -1;

		if((isSwitched && angSlid2 < 90) || (!isSwitched && angSlid2 > 90)) signX = -1;
		else signX = 1;

		angSlid2 -= 90; angSlid2 = Mathf.Abs(angSlid2);
		angSlid -= 90; angSlid = Mathf.Abs(angSlid);

		var newScale 	= Mathf.Lerp(0.8f,3f,angSlid / 90);
		var otherScale= Mathf.Lerp(1f,2f,angSlid2 / 90);

		pivotX		= Mathf.Lerp(0,10f,angSlid2 / 90);
		pivotZ		= Mathf.Lerp(0,10f,angSlid / 90);

		g_trans.localPosition += new Vector3((signX) * pivotX,0,(signZ) * pivotZ);
		shadow_mesh.localPosition += new Vector3((signX) * -pivotX,0,(signZ) * -pivotZ);

		shadow_mesh.localScale = new Vector3(newScale,0,otherScale);
	}
	///
	public void restart () {
		kickHold				= false;
		jumpHold				= false;
		grabHold				= false;
		animOverride 		= 0;
		toggle_shadow(true);
		inAir						= false;
		isTrick					= false;
		isSpin					= false;
		isOkToInterrupt = true;
		spinLock = "none";
		spinPeg = bf_trans;
		spinCount = 0;
		manualTrick = "none";
		pop = 0;

		m_trans.position = restartPos;
		m_trans.eulerAngles = new Vector3(0,0,0);
		if(m_trans.position.z > 0) {
			Vector3 startAngles = m_trans.eulerAngles;
			startAngles.y = 180;
			m_trans.eulerAngles = startAngles;
		} else {
			Vector3 startAngles = m_trans.eulerAngles;
			startAngles.y = 0;
			m_trans.eulerAngles = startAngles;
		}
		r_trans.position = m_trans.position;
		r_trans.rotation = m_trans.rotation;
		g_trans.position = m_trans.position;
		g_trans.rotation = m_trans.rotation;
		sr2_trans.position = m_trans.position;
		sr2_trans.rotation = m_trans.rotation;
		cb_root_trans.position = m_trans.position;
		cb_root_trans.rotation = m_trans.rotation;
		cam_trans.position = cb_tail_trans.position;
		cam_trans.rotation = cb_tail_trans.rotation;
		sCommand = "idle";
		push_command();
		vRot = 0;
	}
	///
	public void update_time () {
		if(!gPause) {
			if(gTime > 0) {
				string lStr = null;
				gTime = Mathf.Max(gTime - 1,0);
				if(tsecs <= 0) tsecs = 60;
				tmins = gTime / 60;
				tsecs = Mathf.Max(tsecs - 1,0);
				string tminsStr 	= null;
				string tsecsStr 	= null;
				if(tmins >= 10) tminsStr = tmins.ToString();
				else tminsStr = "0" + tmins.ToString();
				if(tsecs >= 10) tsecsStr = tsecs.ToString();
				else tsecsStr = "0" + tsecs.ToString();
				if(gTime <= 10) {
					sound_script.play_audio("beep");
					score_script.color_timer = new Color(1,0,0,1);
					lStr = (tminsStr + ":" + tsecsStr);
				}	else {
					score_script.color_timer = new Color(1,1,1,1);
					lStr = (tminsStr + ":" + tsecsStr);
				}
				score_script.display_text(lStr,"time");
				if(isBalance) {
					score_script.knobSpeed = Mathf.Min(score_script.knobSpeed + 0.1f,1f);
				}
				// Holding a grab loop, grind, manual or plant adds multiplier every second it
				// lasts.
				switch(myStat) {
					case "trick1U":
						score_script.increase_multiplier(2.5f);
						break;
					case "trick1D":
						score_script.increase_multiplier(2.5f);
						break;
					case "trick1L":
						score_script.increase_multiplier(2.5f);
						break;
					case "trick1R":
						score_script.increase_multiplier(2.5f);
						break;
					case "trick1":
						score_script.increase_multiplier(2.5f);
						break;
					case "trick2U":
						score_script.increase_multiplier(2);
						break;
					case "trick2D":
						score_script.increase_multiplier(2);
						break;
					case "trick2L":
						score_script.increase_multiplier(2);
						break;
					case "trick2R":
						score_script.increase_multiplier(2);
						break;
					case "trick2":
						score_script.increase_multiplier(2);
						break;
					case "trickBU":
						score_script.increase_multiplier(2);
						break;
					case "trickBD":
						score_script.increase_multiplier(2);
						break;
					case "trickBL":
						score_script.increase_multiplier(1.5f);
						break;
					case "trickBR":
						score_script.increase_multiplier(1.5f);
						break;
				}
			} else {
				CancelInvoke("update_time");
				gMode = "roundend";
			}
		}
	}
	///
	public void end_game () {
		score_script.toggle_button_state("message_show","TimeUp");
		if(myStat == "idle" && !inAir && !isGrind) {
			if(isReadyToEnd) {
				sound_script.play_audio("end");
				sCommand = "roundend";
				push_command();
				Invoke("restart_game",4);
			}
		} else {
			// lock off trick immediately
			if(isBalance) {
				if(myStat == "trickBU") {
					isOkToInterrupt = true;
					sCommand = "trickBU_end";
					push_command();
				} else if(myStat == "trickBD") {
					isOkToInterrupt = true;
					sCommand = "trickBD_end";
					push_command();
				} else if(myStat == "trickBL") {
					isOkToInterrupt = true;
					sCommand = "trickBL_end";
					push_command();
				} else if(myStat == "trickBR") {
					isOkToInterrupt = true;
					sCommand = "trickBR_end";
					push_command();
				}
				plantTrick = "none";
				manualTrick = "none";
				isBalance = false;
				isPlant = false;
			}
			// turn off animations
			if(myStat == "lean_left" || myStat == "lean_right") {
				animOverride = 0;
				sCommand = "idle";
				push_command();
			}
		}
	}
	///
	public void apply_button1 () {
		last_1 = Time.time;
		ui_script.p1 = true;
	}
	///
	public void apply_button2 () {
		last_2 = Time.time;
		ui_script.p2 = true;
	}
	///
	public void apply_button3 () {
		last_3 = Time.time;
		ui_script.p3 = true;
	}
	///
	public void apply_button4 () {
		last_4 = Time.time;
		ui_script.p4 = true;
	}
	///
	public void restart_game () {
		score_script.restart_game();
		gMode = "game";
		gTime = 300;
		tmins = 0;
		tsecs = 60;
		gPause = false;
    animOverride 	= 0;
		toggle_shadow(true);
		inAir					= false;
		isTrick				= false;
		isSpin				= false;
		isOkToInterrupt = true;
		spinLock = "none";
		spinPeg = bf_trans;
		spinCount = 0;
		manualTrick = "none";
		pop = 0;
		isReadyToEnd = false;

		m_trans.position = restartPos;
		m_trans.eulerAngles = new Vector3(0,0,0);
		if(m_trans.position.z > 0) {
			Vector3 startAngles = m_trans.eulerAngles;
			startAngles.y = 180;
			m_trans.eulerAngles = startAngles;
		} else {
			Vector3 startAngles = m_trans.eulerAngles;
			startAngles.y = 0;
			m_trans.eulerAngles = startAngles;
		}
		r_trans.position = m_trans.position;
		r_trans.rotation = m_trans.rotation;
		g_trans.position = m_trans.position;
		g_trans.rotation = m_trans.rotation;
		sr2_trans.position = m_trans.position;
		sr2_trans.rotation = m_trans.rotation;
		cb_root_trans.position = m_trans.position;
		cb_root_trans.rotation = m_trans.rotation;
		cam_trans.position = cb_tail_trans.position;
		cam_trans.rotation = cb_tail_trans.rotation;
		sCommand = "idle";
		push_command();
		vRot = 0;
		InvokeRepeating("update_time",1,1);
	}
	///
	public void release_balance_grind (string whatState, int releaseCode) {
		switch(whatState) {
			case "grind":
				switch(releaseCode) {
					case 0:
						isGrind = false;
						isOkToInterrupt = true;
						rail_script.isNode = false;
						rail_script.isOnSlider = false;
						rail_script.resetTrick = true;
						animOverride = 0;
						sCommand = "idle";
						push_command();
						pop = 0;
						score_script.toggle_button_state("balance_hide","Balance");
						break;
					case 1:
						isGrind = false;
						isOkToInterrupt = true;
						rail_script.isOnSlider = false;
						rail_script.resetTrick = true;
						animOverride = 0;
						sCommand = "bail";
						push_command();
						pop = 0;
						score_script.toggle_button_state("balance_hide","Balance");
						break;
				}
				break;
			case "balance":
				switch(releaseCode) {
					case 0: // end trick
						switch(myStat) {
							case "trickBU":
								isOkToInterrupt = true;
								sCommand = "trickBU_end";
								push_command();
								score_script.check_tricklist("perfect");
								break;
							case "trickBD":
								isOkToInterrupt = true;
								sCommand = "trickBD_end";
								push_command();
								score_script.check_tricklist("perfect");
								break;
							case "trickBL":
								isOkToInterrupt = true;
								sCommand = "trickBL_end";
								push_command();
								mySpeed = 0.1f;
								score_script.check_tricklist("perfect");
								break;
							case "trickBR":
								isOkToInterrupt = true;
								sCommand = "trickBR_end";
								push_command();
								mySpeed = 0.1f;
								score_script.check_tricklist("perfect");
								break;
						}
						break;
					case 1: // fall
						isBalance = false;
						isOkToInterrupt = true;
						sCommand = "bail";
						push_command();
						score_script.toggle_button_state("balance_hide","Balance");
						break;
					case 2: // no error
						isBalance = false;
						animOverride = 0;
						isOkToInterrupt = true;
						score_script.toggle_button_state("balance_hide","Balance");
						break;
				}
				break;
		}	
	}
} 
