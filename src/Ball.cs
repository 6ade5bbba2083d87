/*
 * Drives one ball on a tile grid. A caller sets a target with moveTo or teleportTo, startMoving
 * raises bMove, and FixedUpdate steps the transform toward vTargetPosition until the ball is close
 * enough to run doAction for the tile action code held in nextAction. doAction then either ends
 * the turn by clearing MainScript.bBallIsMoving or chains another moveTo, so one swipe can pass
 * over bumpers, vortices and switches before stopping. Jumps hand the ball to the Rigidbody
 * (non-kinematic, gravity on), and FixedUpdate takes back kinematic control once the ball falls
 * below a landing height. State is shared with MainScript through its flags, undo log and grid
 * queries, and cancelAction sets a flag that makes guarded steps skip until moveTo clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Boo.Lang;

[System.Serializable]
public class Ball : MonoBehaviour {

	// Mouvements	
	public	Vector3				vTargetPosition;
	public	float				smooth					= 10000;
	[HideInInspector] 
	public	bool				bMove					= false;
	/// <summary>
	/// Index of this ball, passed to MainScript for particles, undo steps and grid queries, and
	/// used by sayNo to pick a sound.
	/// </summary>
	public	int					nBallIndex;
	/// <summary>
	/// Action code of the tile being headed to, set from the z of a target point. Besides the list
	/// below, doAction also handles 10 undo, 11 plain move and 12 invisible switch, and any other
	/// value ends the move.
	/// </summary>
	[HideInInspector] 
	public	int					nextAction				= 0;
	/// <summary>
	/// Current travel direction, one of "right", "left", "up" or "down" as matched by jump, look
	/// and doActionAfterJumping; any other text makes jump add no force.
	/// </summary>
	[HideInInspector] 
	public string 				sDirection				= "";
	/// <summary>
	/// Chooses which half of the moving branch of FixedUpdate runs: false while travelling to a
	/// tile (jump and arrival checks), true once doAction has started the tile's action
	/// (end-of-jump and climb checks). moveTo, moveToHole and teleportTo clear it again.
	/// </summary>
	[HideInInspector] 
	public	bool				bIsDoingAnAction		= false;
	/// <summary>
	/// Set by cancelAction. moveTo, moveToHole, teleportTo and most doAction cases skip their work
	/// while it is set, and only moveTo clears it, so a cancel swallows the next moveTo call.
	/// </summary>
	[HideInInspector] 
	public	bool				bCancelAction			= false;

	/*
	0 - nothing
	1 - hole
	2 - platform
	3 - vortex
	4 - bumper right
	5 - bumper down
	6 - bumper left
	7 - bumper up
	8 - switch
	9 - exit
	*/

	[HideInInspector] 
	public	bool				needDrop				= false;
	/// <summary>
	/// Looked up from the main camera in Start, so Start must have run before any method here that
	/// touches it.
	/// </summary>
	[HideInInspector] 
	public  MainScript 			MainScript				;
	/// <summary>
	/// Set when the ball leaves play (fall, climb, zapFromGame) and cleared by comeBack.
	/// </summary>
	[HideInInspector] 
	public	bool				isOut					= false;
	
	/// <summary>
	/// Grid cell the ball is heading to. The world position of a cell is (gridx, 1, -gridy), so
	/// grid y grows along negative world z.
	/// </summary>
	[HideInInspector] 
	public	int					gridx;
	[HideInInspector] 
	public	int					gridy;
	/// <summary>
	/// Speed used for the current move; startMoving recomputes it from moveSpeedRef every time a
	/// move starts.
	/// </summary>
	[HideInInspector] 
	public	float				moveSpeed;
	public	float				moveSpeedRef;
	/// <summary>
	/// sphere is the normal look and jellySphere the soft one shown while crawled; crawl and
	/// uncrawl swap which one is visible and scaled up.
	/// </summary>
	public	GameObject			sphere;
	public	GameObject			jellySphere;
	public	GameObject			cage;
	public	GameObject			indiecube;
	public	Collider			collid;
	
	//Floating
	public	float 				maxUpAndDown			= 2000;
	public	float 				speed					= 2;
	protected float 			angle					= 0.0f;
	protected float 			toRadians				= 0.017453292f;

	//sound
	public AudioSource[] 		SoundsMove;
	public AudioSource[] 		SoundsTouch;
	public AudioSource[] 		SoundsFall;

	/// <summary>
	/// True after a switch tile lowers the target. While the ball is idle, FixedUpdate eases it
	/// toward that target and clears the flag within 0.1 units.
	/// </summary>
	[HideInInspector] 
	public	bool				switched				= false;
	
	// deplacements autorises
	[System.NonSerialized]
	[HideInInspector] 
	public	static	bool		grounded				= true;
	
	public	float 				gravity					= .0001f;
	public	float				jumpSpeed				= 0.01f;
	
	/// <summary>
	/// True while the Rigidbody drives a jump; FixedUpdate then stops moving the transform itself
	/// and only watches for the landing.
	/// </summary>
	[HideInInspector] 
	public	bool				isJumping				= false;	
	/// <summary>
	/// Marks a jump made when leaving a switch tile; its landing restores kinematic control without
	/// running doAction.
	/// </summary>
	[HideInInspector] 
	public	bool				isStartingWithAJump		= false;
	/// <summary>
	/// Picks MoveTowards at constant speed over MathS.Vector3LerpU in FixedUpdate. moveTo clears it
	/// for hole, vortex, switch and exit tiles, which are the tiles the ball jumps onto.
	/// </summary>
	[HideInInspector] 
	public	bool				isGoingStraight			= false;	
	/// <summary>
	/// Remembered from jump or doActionAfterSwaping, so doActionAfterJumping knows not to continue
	/// the move after a teleport.
	/// </summary>
	[HideInInspector] 
	public	bool				bJumpIsFromTeleport		= false;									
	/// <summary>
	/// Last direction passed to look, so a repeated direction starts no new rotation.
	/// </summary>
	[HideInInspector] 
	public  string 				isLooking				= "";

	/// <summary>
	/// Set by jump and cleared on landing; it keeps the approach check in FixedUpdate from
	/// triggering a second jump on the same approach.
	/// </summary>
	private	bool				jumped					= false;
	/// <summary>
	/// True while the jelly look is shown; guards crawl and uncrawl so each acts only on a change
	/// of state.
	/// </summary>
	private	bool				crawled					= false;
	
	[HideInInspector] 
	public	Rigidbody 			rigidb	;		
	[HideInInspector] 
	public	JellyMesh			jelly;	
	/// <summary>
	/// Set by select and unselect; uncrawlCheck leaves a selected ball in its jelly look.
	/// </summary>
	[HideInInspector] 
	public	bool				isSelected				= false;
	
	
	//*****************************************************************
	//***** START *****
	//*****************************************************************
	
	public new virtual void Awake() {
		
	}	
		
	//*****************************************************************
	//***** UPDATE *****
	//*****************************************************************
	
	
	public new virtual void Start() {
		// Finds MainScript on the main camera by component name; every later use of MainScript
		// depends on this lookup.
		MainScript = (MainScript)Camera.main.GetComponent ("MainScript");
		rigidb = GetComponent <Rigidbody>();
		// get jelly
		jelly = jellySphere.GetComponent <JellyMesh> ();

		// Every 3 seconds, starting 1 second in, restores the solid look of an idle ball that is
		// not selected.
		InvokeRepeating ("uncrawlCheck", 1,3);
	}

	/// <summary>
	/// Indie mode shows the cube and cage in place of the sphere; otherwise only the sphere is
	/// shown.
	/// </summary>
	public new virtual void SetLook()
	{
		if (MainScript.IsIndieMode==true)
		{
			sphere.SetActive(false);
			indiecube.SetActive(true);
			cage.SetActive(true);
		}
		else
		{
			sphere.SetActive(true);
			indiecube.SetActive(false);
			cage.SetActive(false);
		}
	}

	/// <summary>
	/// Runs the move once per physics step. While bMove is true, it moves toward the target and,
	/// depending on bIsDoingAnAction, checks for a jump on the approach, a landing or an arrival.
	/// While bMove is false, it handles a free fall into a hole, a landing left over from a jump,
	/// and the easing after a switch.
	/// </summary>
	public new virtual void FixedUpdate() {
		
		bool jumpTriggered = false;

		if (bMove == true)	// slow crawl up and down	
		{

			// Switches to the jelly look silently as soon as the ball starts moving.
			if (crawled == false) crawl (true);
			
			// During a jump the Rigidbody moves the ball, so the transform is left alone.
			if (isJumping == false) 
			{
				// movement to target
				if (isGoingStraight == true) 
				{
					transform.position = Vector3.MoveTowards (transform.position, vTargetPosition, moveSpeed * Time.deltaTime);
				}
				else 
				{
					// Straight moves use a constant step; other moves call MathS.Vector3LerpU with
					// half the speed factor.
					transform.position = MathS.Vector3LerpU (transform.position, vTargetPosition, (moveSpeed / 2) * Time.deltaTime);
				}
			}

			Debug.Log ("bIsDoingAnAction : " + bIsDoingAnAction );

			// Horizontal distance ignores height, so the jump window is not thrown off by the
			// bounce. For a ball at (3, 2.5, -4) aiming at (4, 1, -4), this distance is 1, while
			// the 3D distance below is about 1.80.
			float distanceWithTarget 		= Vector3.Distance (new Vector3 (transform.position.x, 0, transform.position.z), new Vector3 (vTargetPosition.x, 0.0f, vTargetPosition.z));
			float distanceWithTarget3D			= Vector3.Distance (transform.position, vTargetPosition);

			Debug.Log ("distanceWithTarget : " + distanceWithTarget);
			Debug.Log ("distanceWithTheGround : " + transform.position.y);	
			Debug.Log ("Velocity Y : " + rigidb.velocity.y);	



			if (bIsDoingAnAction == false)
			{	

				// Jump sometimes according to the type
				if (jumped == false) 
				{
					// Only switch, vortex, hole and exit tiles are jumped onto, and only once per
					// approach. The window (1, 1.3] catches the ball just before the last unit: at
					// a horizontal distance of 1.2 it jumps, and at 1.0 or 1.4 it does not.
					if (nextAction == 8 || nextAction == 3 || nextAction == 1 || nextAction == 9) 
					{
						if (distanceWithTarget > 1 && distanceWithTarget <= 1.3f)	// a bit before the ball arrived 
						{
							Debug.Log ("******************************************* Triggers JUMP!! *******************");
							jump(false);
							jumpTriggered = true;
						}
					}
				}

				// arriving
				float nHeightWhenLanding = 1.3f;
				// A jump triggered in this same step is skipped, so neither the landing check nor
				// the arrival check runs on the launch frame.
				if (jumpTriggered == false && isJumping == true) 
				{
					if (isStartingWithAJump == false) 
					{
						// Switch tiles land at 0.7 rather than 1.3, nearer the 0.6 height that
						// doAction case 8 then sets.
						if (nextAction == 8) nHeightWhenLanding = 0.7f;

						if (transform.position.y <= nHeightWhenLanding)							
						{
							// Requiring a downward velocity keeps the ball from landing while it
							// is still rising through the threshold right after take-off.
							if (rigidb.velocity.y < 0) 
							{
								Debug.Log ("******************************************* DO ACTION 1 !! *******************");	
								// Landing hands control back to the transform: kinematic body,
								// jelly on, target height back to 1, and jumped reset so the next
								// approach can jump again. Then the tile action runs.
								rigidb.isKinematic = true;
								isJumping = false;
								jelly.enabled = true;						
								vTargetPosition.y = 1;
								jumped = false;
								doAction (false);
							} 
						}
					}
					else
					{
						// Jump started from a switch tile: the same landing but no action. The
						// move then continues, and the arrival check runs doAction later.
						if (transform.position.y <= nHeightWhenLanding)							
						{
							if (rigidb.velocity.y < 0) 
							{
								rigidb.isKinematic = true;
								isJumping = false;
								jelly.enabled = true;	
								isStartingWithAJump=false;
								vTargetPosition.y = 1;
								jumped = false;
							} 
						}
					}
				}
				else if (jumpTriggered == false && distanceWithTarget3D <= 0.2f)
				{
					// Arrival for a non-jumping approach: within 0.2 units in 3D, the tile action
					// runs. doAction sets bIsDoingAnAction, so this fires once unless a following
					// moveTo clears it.
					Debug.Log ("******************************************* DO ACTION 2 !! *******************");	
					doAction (false);
				}

			}
			else
			{

				// A jump made while bIsDoingAnAction is still true ends here at height 1.2 and
				// hands over to doActionAfterJumping.
				if (isJumping == true) 
				{
					if (rigidb.velocity.y < 0) 
					{
						if (transform.position.y <= 1.2f)
						{
							Debug.Log ("******************************************* END OF JUMP!!!!!!!!!!!!!!!!!");	
							rigidb.isKinematic = true;
							jelly.enabled = true;
							jumped = false;
							isJumping = false;
							isGoingStraight = false;
							vTargetPosition.y = 1;	
							doActionAfterJumping ();
						}
					}
				}

				// The climb target is 35, so passing 34 ends the move before the exact target is
				// reached.
				if (transform.position.y > 34) 
				{
					isGoingStraight = false;
					bMove = false;
				}
			
			}
			
			// defini target pos on metagrid
			if (transform.position == vTargetPosition) bMove = false;
			
		} else 
		{	
			// not moving
			// fall in hole
			if (!rigidb.isKinematic)
			{
				// A jump that finishes after bMove was cleared still lands here at 1.2, without
				// running any action.
				if (isJumping == true && rigidb.velocity.y < 0) 
				{
					if (transform.position.y <= 1.2f)
					{
						rigidb.isKinematic = true;
						jelly.enabled = true;
						jumped = false;
						isJumping = false;
						isGoingStraight = false;
						vTargetPosition.y = 1;	
					}
				}
				else
				{
					// fall sets the target 15 below the ground, so a falling ball is removed once
					// gravity carries it that far.
					if (transform.position.y <= vTargetPosition.y) 
					{
						zapFromGame (true);
					}
				}
			}
			
			// switch position
			if (switched == true) 
			{
				// Only eases the ball once it is above -0.5; the step uses the full moveSpeed
				// factor.
				if (transform.position.y >= -0.5f)
				{
					transform.position = MathS.Vector3LerpU (transform.position, vTargetPosition, moveSpeed * Time.deltaTime);
					if (Vector3.Distance (transform.position, vTargetPosition) <= .1f) switched = false;
				}
			}				
		}
	}

	/// <summary>
	/// Sets moveSpeed and starts the move. Tiles the ball jumps onto get moveSpeedRef minus 20, and
	/// undo mode overrides that with fUndoMoveSpeed. A climb to height 35 adds 100 when the camera
	/// angle is 90 and 30 otherwise. With moveSpeedRef 60, a vortex approach gives 40, and a climb
	/// with nextAction 0 at another angle gives 90.
	/// </summary>
	public new virtual void startMoving (){
		if (nextAction == 9 || nextAction == 8 || nextAction == 3 || nextAction == 1)
		{
			moveSpeed = moveSpeedRef - 20;
		} 
		else 
		{
			moveSpeed = moveSpeedRef;
		}
		
		if (MainScript.bUndoMode == true) moveSpeed = MainScript.fUndoMoveSpeed;
		
		// if it is the last tile, the ball climbs very fast !
		if (vTargetPosition.y == 35)  
		{
			if (MainScript.nCameraModeAngle == 90) moveSpeed = moveSpeed + 100;
			else moveSpeed = moveSpeed + 30;
		}
		
		Debug.Log ("MOVE SPEED : " + moveSpeed + " " + vTargetPosition.y);
		bMove = true;
	}
	
	// **********************************************************************
	// ***** ACTION FUNCTIONS
	// **********************************************************************		
	
	
	//****** ZAPFROMGAME ******

	public new virtual void zapFromGame(bool bWithEffect)
	{
		// Takes the ball out of play: physics frozen, isOut set, an optional sound and particle
		// burst, then the GameObject is deactivated.
		Debug.Log ("ZAP " + nBallIndex);
		
		rigidb.isKinematic = true;
		isOut = true;
		if ( bWithEffect == true ) 
		{
			MainScript.SoundProp.Play();
			MainScript.ParticlePushEmit(nBallIndex);
		}
		transform.gameObject.SetActive (false);
	}	
	
	
	public new virtual void zapFromGameEnd()
	{
		
	}
	
	/// <summary>
	/// Drops the ball under gravity. bMove is cleared first because uncrawl does nothing while
	/// bMove is true. The target below ground is what FixedUpdate waits for before calling
	/// zapFromGame.
	/// </summary>
	public new virtual void fall()
	{	
		bMove = false;
		
		uncrawl (true);
		rigidb.isKinematic = false;
		rigidb.useGravity = true;
		vTargetPosition = new Vector3 (transform.position.x, -15, transform.position.z);
		isOut = true;
		
	}
	
	/// <summary>
	/// Sends the ball straight up to height 35 at the boosted climb speed. bIsDoingAnAction is set
	/// so FixedUpdate uses its action branch, where passing 34 stops the ball.
	/// </summary>
	public new virtual void climb()
	{	
		uncrawl (true);
		
		isOut = true;
		
		isGoingStraight = true;

		vTargetPosition = new Vector3 (transform.position.x, 35, transform.position.z);
		startMoving ();
		bIsDoingAnAction = true;

	}
	
	/// <summary>
	/// Returns a removed ball to play at height 1 over its current x and z, upright, kinematic and
	/// active. bMove is cleared before uncrawl so the solid look comes back.
	/// </summary>
	public new virtual void comeBack()
	{
		
		isOut=false;
		
		bMove = false;

		uncrawl (true);
		
		transform.position = new Vector3 (transform.position.x, 1, transform.position.z);
		transform.rotation = Quaternion.Euler (0, 0, 0);
		
		rigidb.isKinematic = true;
		rigidb.useGravity = false;
		transform.gameObject.SetActive (true);
		
	}
	
	/// <summary>
	/// Balls 0 and 1 share touch sound 2, and balls 2 and 3 use sounds 3 and 4; other indices play
	/// nothing.
	/// </summary>
	public new virtual void sayNo()
	{
		switch (nBallIndex) 
		{
		case 0 : SoundsTouch[2].volume = 0.4f;
				 SoundsTouch[2].Play();
			break;
		case 1 : SoundsTouch[2].volume = 0.4f;
				 SoundsTouch[2].Play();
			break;
		case 2 : SoundsTouch[3].volume = 0.4f;
				 SoundsTouch[3].Play();
			break;
		case 3 : SoundsTouch[4].volume = 0.4f;
				 SoundsTouch[4].Play();
			break;
		}
	}
	
	/// <summary>
	/// Takes an object so it can be called with a boxed bool: only an argument equal to false plays
	/// the sound and punch, so true or any non-bool value stays silent. The sphere is shrunk and
	/// hidden, and the jelly is moved to it and shown at full scale.
	/// </summary>
	public new virtual void crawl(object silently)
	{		
		if (crawled == false) 
		{
			crawled = true;
			sphere.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			
			jelly.SetPosition (sphere.transform.position, true);

			jellySphere.transform.localPosition = new Vector3(0,0,0);
			jellySphere.transform.localScale = new Vector3(1,1,1);
			

			sphere.SetActive(false);

			if (object.Equals(silently, false)) 
			{
				MainScript.SoundProp.Play();
				punch( 0.4f );
			}
		}
	}
	
	
	/// <summary>
	/// Reverse of crawl, skipped while the ball moves or is already solid: the sphere returns at
	/// scale 1.8, and the jelly shrinks to 0.2 and is synced to the sphere's position.
	/// </summary>
	public new virtual void uncrawl(object silently)	
	{
		if (bMove == false && crawled == true) 
		{
			crawled = false;
			sphere.SetActive(true);
			sphere.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);
			jellySphere.transform.localScale = new Vector3(.2f, .2f, .2f);

			jelly.SetPosition (sphere.transform.position, true);
			jellySphere.transform.localPosition = new Vector3(0,0,0);
		
			if (object.Equals(silently, false)) 
			{
				MainScript.SoundProp.Play();
				punch (0.4f);
			}
		}
	}
	
	/// <summary>
	/// Passes false, so an uncrawl from this check plays the sound and punch.
	/// </summary>
	public new virtual void uncrawlCheck()
	{
		// uncrawl it if not selected ...
		if (isSelected == false) 
		{
			
			uncrawl (false);
		}
	}
	
	/// <summary>
	/// "touch" and "move" play a random clip from their array one time in three, since
	/// Random.Range(0, 3) gives 0, 1 or 2 and only 1 plays. "fall" always plays one, and any other
	/// type plays nothing.
	/// </summary>
	public new virtual void soundPlay( string type )
	{
		int rand = 0;
		
		if (type == "touch") 	
		{
			rand = Random.Range (0, 3);
			if (rand == 1) 
			{
				rand = Random.Range (0, SoundsTouch.Length);
				SoundsTouch [rand].volume = 0.4f;
				SoundsTouch [rand].Play ();
			}
		}
		else if (type == "move") 	
		{
			rand = Random.Range (0, 3);
			if (rand == 1) 
			{
				rand = Random.Range (0, SoundsMove.Length);
				SoundsMove [rand].volume = 0.4f;
				SoundsMove [rand].Play ();
			}
		}
		else if (type == "fall") 
		{
			rand = Random.Range (0, SoundsFall.Length);			
			SoundsFall [rand].volume = 0.4f;
			SoundsFall [rand].Play ();
		}		
	}		
	

	///  *********** DO ACTION

	public new virtual void doAction(bool bIsFromTeleport)
	{
		// Runs the tile action for nextAction once the ball has reached the tile. It marks the
		// ball busy, sets MainScript.bBallIsMoving, and calls AutoZoom when isInsideViewport
		// reports the ball outside the view. Each case then continues the move with moveTo, hands
		// off to a MainScript coroutine, or ends the turn by clearing bBallIsMoving.
		// bIsFromTeleport stops some cases from continuing after a teleport.
		Debug.Log ("******************************************* doAction : " + nextAction);

		bIsDoingAnAction = true;
		MainScript.bBallIsMoving = true;
		MainScript.SoundMove.Play();

		if (MainScript.isInsideViewport(this.gameObject) == false) MainScript.AutoZoom();

		switch (nextAction) 
		{
			// **** HOLE ****
			case 1:
				// moveToHole lowers the target and sets nextAction to 2, so the arrival check
				// brings the ball back here to fall.
				moveToHole();
				break;
			
			// **** FALL ****
			case 2:
				fall ();
				
				MainScript.activateHole(nBallIndex);
				
				break;
			
		    // **** VORTEX ****
			case 3:
				if (bCancelAction == false)
				{
					shake(0.4f);
				
					// A vortex that does not teleport acts as a plain tile: the ball carries on in
					// its direction, or stops if it came here by teleport.
					if (!MainScript.activateTeleport (vTargetPosition.x, (-vTargetPosition.z), nBallIndex)) 
					{
						if (bIsFromTeleport == false) 
						{
							Vector3 targetPoint = MainScript.getTargetPoint (nBallIndex, sDirection);					
							moveTo (targetPoint, sDirection, false, true);
						}
						else
						{
							MainScript.bBallIsMoving = false;
						}
					}
				}
				
				break;
			
			// **** BUMPER RIGHT ****
			case 4:
				if (bCancelAction == false)
				{
					Vector3 targetPoint = MainScript.getTargetPoint (nBallIndex, "right");
					// getTargetPoint gives grid x, grid y and the action code in z. The world
					// position of that cell is (x, 1, -y), which is compared with the current
					// target to tell whether the bumper can push the ball at all.
					Vector3 targetPointAfterBumper = new Vector3 (targetPoint.x ,  1 , -targetPoint.y);
			
					// Ball
					MainScript.ParticlePushEmit(nBallIndex);
			
					// If the push leads nowhere, the ball tries to keep its own direction instead.
					// It stops if that leads nowhere too, or if it arrived by teleport.
					if (targetPointAfterBumper == vTargetPosition) 
					{
						if (bIsFromTeleport == false) 
						{
							targetPoint = MainScript.getTargetPoint (nBallIndex, sDirection);
							targetPointAfterBumper = new Vector3 (targetPoint.x, 1, -targetPoint.y);

							if (targetPointAfterBumper == vTargetPosition) 
							{
								MainScript.bBallIsMoving = false;
							} 
							else 
							{	
								moveTo (targetPoint, sDirection, false, true);
							}
						}
						else
						{
							MainScript.bBallIsMoving = false;
						}
					}
					else
					{
						// Otherwise the bumper sends the ball right, whatever its incoming
						// direction.
						MainScript.SoundBumper.Play();
						moveTo (targetPoint, "right", false, true);
					}
				}
				break;
			
			// **** BUMPER DOWN ****
			case 5:
			
				if (bCancelAction == false)
				{
					// Same logic as the right bumper, pushing down.
					Vector3 targetPoint = MainScript.getTargetPoint (nBallIndex, "down");
					Vector3 targetPointAfterBumper = new Vector3 (targetPoint.x ,  1 , -targetPoint.y);
			
					// Ball
					MainScript.ParticlePushEmit(nBallIndex);
			
					if (targetPointAfterBumper == vTargetPosition) 
					{
						if (bIsFromTeleport == false) 
						{
							targetPoint = MainScript.getTargetPoint (nBallIndex, sDirection);
							targetPointAfterBumper = new Vector3 (targetPoint.x, 1, -targetPoint.y);
							
							if (targetPointAfterBumper == vTargetPosition) 
							{
								MainScript.bBallIsMoving = false;
							} 
							else 
							{
								moveTo (targetPoint, sDirection, false, true);
							}
						}
						else
						{
							MainScript.bBallIsMoving = false;
						}
					}
					else
					{
						MainScript.SoundBumper.Play();
						moveTo (targetPoint, "down", false, true);
					}
				}
				break;
									
			// **** BUMPER LEFT ****
			case 6:
			
				if (bCancelAction == false)
				{
					// Same logic as the right bumper, pushing left.
					Vector3 targetPoint = MainScript.getTargetPoint (nBallIndex, "left");
					Vector3 targetPointAfterBumper = new Vector3 (targetPoint.x ,  1 , -targetPoint.y);
			
					// Ball
					MainScript.ParticlePushEmit(nBallIndex);
			
					if (targetPointAfterBumper == vTargetPosition) 
					{
						if (bIsFromTeleport == false) 
						{
							targetPoint = MainScript.getTargetPoint (nBallIndex, sDirection);
							targetPointAfterBumper = new Vector3 (targetPoint.x, 1, -targetPoint.y);
							
							if (targetPointAfterBumper == vTargetPosition) 
							{
								MainScript.bBallIsMoving = false;
							} 
							else 
							{
								moveTo (targetPoint, sDirection, false, true);
							}
						}
						else
						{
							MainScript.bBallIsMoving = false;
						}
					}
					else
					{
						MainScript.SoundBumper.Play();
						moveTo (targetPoint, "left", false, true);
					}
				}
				break;
			
			// **** BUMPER UP ****
			case 7:
			
				if (bCancelAction == false)
				{
					// Same logic as the right bumper, pushing up.
					Vector3 targetPoint = MainScript.getTargetPoint (nBallIndex, "up");
					Vector3 targetPointAfterBumper = new Vector3 (targetPoint.x ,  1 , -targetPoint.y);
			
					// Ball
					MainScript.ParticlePushEmit(nBallIndex);
			
					if (targetPointAfterBumper == vTargetPosition) 
					{
						if (bIsFromTeleport == false) 
						{
							targetPoint = MainScript.getTargetPoint (nBallIndex, sDirection);
							targetPointAfterBumper = new Vector3 (targetPoint.x, 1, -targetPoint.y);
							
							if (targetPointAfterBumper == vTargetPosition) 
							{
								MainScript.bBallIsMoving = false;
							} 
							else 
							{
								moveTo (targetPoint, sDirection, false, true);
							}
						}
						else
						{
							MainScript.bBallIsMoving=false;
						}
					}
					else
					{
						MainScript.SoundBumper.Play();
						moveTo (targetPoint, "up", false, true);
					}
				}
				break;
			
			// **** SWITCH ****
			case 8:
				if (bCancelAction == false)
				{
					// Grid y is the negated world z, so the tile cell is (x, -z). The ball is then
					// lowered to 0.6 and eased there by the switched branch of FixedUpdate.
					StartCoroutine (MainScript.activateSwitch ((int)vTargetPosition.x, (int)(-vTargetPosition.z), nBallIndex, bIsFromTeleport));
					vTargetPosition = new Vector3 (vTargetPosition.x, 0.6f, vTargetPosition.z);
					switched = true;
					
				}
				break;
			
			// **** EXIT ****
			case 9:
				StartCoroutine(MainScript.activateExit(nBallIndex));
				break;
			
			// **** UNDO ****
			case 10:
				MainScript.UndoGo();
				break;
			
			// **** MOVE ****
			case 11:
				// A plain move continues in the same direction without saving an undo step, since
				// bSaveUndo is false.
				Vector3 moveTargetPoint = MainScript.getTargetPoint(nBallIndex, sDirection);
				startMoving();
				moveTo(moveTargetPoint, sDirection, false , false);
				break;
		
			// **** INVISIBLE SWITCH ****
			case 12:
				if (bCancelAction == false)
				{
					StartCoroutine (MainScript.activateInvisibleSwitch ((int)vTargetPosition.x, (int)(-vTargetPosition.z)));
					if (MainScript.bUndoMode == true) MainScript.UndoGo();
					else
					{
						// look for a trigger 
						Wall wall = MainScript.getItem(vTargetPosition.x, -vTargetPosition.z);
						// The wall counts as blocking when the first character of triggerdatastr
						// is "1". The ball then stops, and the flag is rewritten as "0" followed
						// by the second character. Both Substring calls need the string to hold at
						// least two characters.
						string wallstatus 	= wall.triggerdatastr.Substring(0,1);
						bool wallnowalk 	= wallstatus == "1";
				
						if (wallnowalk == true)
						{
							// deactivate the triggering wall
							MainScript.Walls[wall.nIndex].triggerdatastr = "0" + wall.triggerdatastr.Substring(1,1); 	
							MainScript.bBallIsMoving = false;
							MainScript.UndoSaveStep(nBallIndex, sDirection, false, false);
						}
						else
						{	
							if (!bIsFromTeleport)
							{
								Vector3 targetPoint = MainScript.getTargetPoint (nBallIndex, sDirection);					
								MainScript.ParticlePushEmit(nBallIndex);
								moveTo (targetPoint, sDirection, false, true);
							}
							else
							{
								MainScript.bBallIsMoving = false;
							}
						}
					}
				}
				break;
			
			// Empty tiles (0) and any unlisted code end the turn and leave undo mode.
			default:
				MainScript.bBallIsMoving = false;
				MainScript.UndoModeStop();
				break;
		}
	}

	/// <summary>
	/// Continues a move after a switch. In undo mode the ball jumps instead. Otherwise it moves on
	/// in sDirection, and when the next target is its own cell (x and y equal gridx and gridy), the
	/// turn ends with an undo step saved. After a teleport it always stops and saves.
	/// </summary>
	public new virtual void doActionAfterSwaping(bool bIsFromTeleport)
	{	
		switched = false;
		bJumpIsFromTeleport=bIsFromTeleport;
		Debug.Log("DOActionAfterSwapping");
			
		// if we go back in UNDO mode 
		if ( MainScript.bUndoMode == true )
		{
			jump(bIsFromTeleport);
		}
		else
		{
			if (!bIsFromTeleport)
			{
				Vector3 targetPoint = MainScript.getTargetPoint (nBallIndex, sDirection);
				
				if( targetPoint.x == gridx && targetPoint.y == gridy )
				{
					MainScript.bBallIsMoving = false;
					MainScript.UndoSaveStep(nBallIndex, sDirection, false, false);
				}
				else
				{	
					moveTo (targetPoint, sDirection, false, true);
				}
			}
			else
			{
				MainScript.bBallIsMoving = false;
				MainScript.UndoSaveStep(nBallIndex, sDirection, false, false);
			}
		}
	}	

	///  *********** JUMP
	
	public new virtual void jump(bool bIsFromTeleport)
	{
		// Launches a physics jump in sDirection. The body turns non-kinematic with gravity, and
		// the vertical speed is reset to 0.1 so earlier motion does not add to the push. A force
		// of 48 forward and 60 up is applied, or 80 up when starting below height 1. startMoving
		// then raises bMove so FixedUpdate watches for the landing.
		Debug.Log ("******************************************* JUMP !! *******************");	

		jelly.enabled = false;
		
		//// FROM teleport before a hole
		
		isGoingStraight = true;
		
		bJumpIsFromTeleport = bIsFromTeleport;
		
		
		// The landing target stays at height 1 above the tile.
		vTargetPosition=new Vector3 (vTargetPosition.x, 1, vTargetPosition.z);
		
		rigidb.isKinematic = false;
		rigidb.useGravity = true;
		jumped = true;
		
		MainScript.SoundBumper.Play();
		Debug.Log ("JUMP FROM Y : " + transform.position.y);	
		float nJumpHeight = 60;
		if (transform.position.y < 1 )nJumpHeight = 80;
		float nJumpForceSpeed = 48;
		
		// reset velocity.y
		Vector3 velocity = rigidb.velocity; velocity.y = 0.1f; rigidb.velocity = velocity;
		
		switch (sDirection) 
		{
			case "right" 	: 
				rigidb.AddForce (new Vector3 (nJumpForceSpeed , nJumpHeight , 0));	
				break;
			case "left" 	: 
				rigidb.AddForce (new Vector3 (-nJumpForceSpeed , nJumpHeight , 0));	
				break;
			case "up" 		: 
				rigidb.AddForce (new Vector3 (0 , nJumpHeight ,  nJumpForceSpeed )); 
				break;
			case "down" 	: 
				rigidb.AddForce (new Vector3 (0 , nJumpHeight , -nJumpForceSpeed)); 
				break;			
		}
		
		isJumping = true;
		
		startMoving ();		
	}

	///  *********** JUMP
	
	public new virtual void jumpSteady()
	{
		// Jumps straight up with a force of 110, or 80 below height 1, without changing direction,
		// target or bMove. The landing is caught by whichever FixedUpdate branch is active.
		Debug.Log ("******************************************* JUMP STEADY !! *******************");	
		
		jelly.enabled = false;

		rigidb.useGravity = true;
		jumped = true;
		
		float nJumpHeight = 110;
		if (transform.position.y < 1 )nJumpHeight = 80;

		
		// reset velocity.y
		Vector3 velocity = rigidb.velocity; velocity.y = 0.1f; rigidb.velocity = velocity;
		
		rigidb.isKinematic = false;
		
		rigidb.AddForce (new Vector3 (0 , nJumpHeight , 0));		
		isJumping = true;
	}
	
	
	// Action after Jumping
	
	public new virtual void doActionAfterJumping()
	{
		// Continues a move after a jump that ended inside an action. In undo mode the next undo
		// step runs. Otherwise the ball moves one cell in sDirection to the neighbouring tile,
		// whose action comes from checkTargetPoint, and an empty tile (0) becomes 11 so arriving
		// there continues the move. From gridx 2, gridy 3 going down, the next point is (2, 4, z),
		// at world (2, 1, -4).
		Debug.Log ("******************************************* doActionAfterJumping !! *******************");	
		
		// if we go back in UNDO mode 
		if ( MainScript.bUndoMode == true )
		{
		
			MainScript.UndoGo();
		
		}
		else
		{
		
			if (!bJumpIsFromTeleport)
			{
				Vector3 	targetPoint 	= MainScript.getTargetPoint (nBallIndex, sDirection);
				
				// next tile coordinates
				int 	x = 0 , y = 0 , z;
				// Grid up is y - 1 and down is y + 1; an unknown direction leaves x and y at 0.
				switch( sDirection )
				{
						case "right" : x = gridx + 1; y = gridy; break;
						case "left"  : x = gridx - 1; y = gridy; break;
						case "up"  	 : x = gridx; y = gridy - 1; break;
						case "down"	 : x = gridx; y = gridy + 1; break;
				}
				
				// get the next tile
				z = MainScript.checkTargetPoint ( x , y );
				
				// if it is an empty tile
				if ( z == 0 ) z = 11;
				
				Debug.Log ("z = " + z);
				
				// set the next action
				targetPoint = new Vector3 (x ,y ,z);
				
				MainScript.ParticlePushEmit(nBallIndex);
				MainScript.SoundBumper.Play();
					
				startMoving ();
				moveTo(targetPoint, sDirection, false, true);
				
			}
			else
			{
				MainScript.bBallIsMoving = false;
			}
		}
	}
	
	///  *********** MOVE TO

	public new virtual void moveTo(Vector3 targetPoint, string sTouchDirection, bool bFromGamerAction, bool bSaveUndo)
	{
		// Points the ball at a new tile and starts moving. With bCancelAction set, it only clears
		// the flag. Otherwise it optionally saves undo, stores the grid cell, direction and action
		// code (targetPoint z), and chooses straight or eased travel. If the ball is leaving a
		// switch, it makes the ball jump off first.
		if ( bCancelAction == false )
		{
		
			// Clearing this lets FixedUpdate run its approach and arrival checks for the new tile.
			bIsDoingAnAction = false;
			
			if (bSaveUndo == true)	MainScript.UndoSaveStep (nBallIndex, sTouchDirection, false, bFromGamerAction);

			gridx = (int)targetPoint.x;

			gridy = (int)targetPoint.y;
			
			sDirection = sTouchDirection;
			
			int previousAction = nextAction;
			 
			// The world target for grid cell (x, y) is (x, 1, -y); for example, cell (4, 2)
			// becomes (4, 1, -2).
			vTargetPosition = new Vector3 (targetPoint.x ,  1 , -targetPoint.y);
			
			nextAction = (int)targetPoint.z;
			
			Debug.Log ("******************************* PREVIOUS ACTION IS " + previousAction);
			Debug.Log ("******************************* NEXT ACTION IS " + targetPoint.z);
			
			MainScript.ParticlePushEmit(nBallIndex);
			
			// determine if the ball is gonna jump or go straight to the next action
			switch ((int)targetPoint.z)
			{
				case 3:		// vortex
				case 8: 	// switch
				case 9: 	// exit
				case 1: 	// hole
					isGoingStraight = false;
					break;
					
				default :
					isGoingStraight = true;
					break;
			}
			
			// Leaving a switch starts with a jump whose landing skips doAction. jump calls
			// startMoving too, so the call below runs it a second time with the same inputs.
			if (previousAction == 8) // switch
			{
				// jump steady on the tile starting with the switch
				isStartingWithAJump = true;
				jump (false);
			}
			
			startMoving ();
			
			
			Debug.Log ("moveTo isGoingStraight : " + isGoingStraight + " z = " + targetPoint.z);
			
			// The indie look does not turn to face the direction.
			if (!MainScript.IsIndieMode) {
				Debug.Log ("isLooking : " + isLooking + " <> " + sTouchDirection);
				look (sTouchDirection);   
			  }
		}
		else
		{
			bCancelAction = false;
		}
		
	}

	/// <summary>
	/// Compares with object.Equals, so matching is by string value, and a non-string argument makes
	/// the cast throw. A direction other than the four updates isLooking but starts no rotation.
	/// Each turn is a 0.15 second DOTween rotation of the sphere to a yaw of 0 (up), 180 (down), 90
	/// (right) or -90 (left).
	/// </summary>
	public new virtual void look(object sDirection)
	{
		if( !object.Equals( isLooking, sDirection ) )
		{
			isLooking = (string)sDirection;
			if( object.Equals( sDirection, "up" ) )
			{
			sphere.transform.DORotate(new Vector3 (0, 0, 0), 0.15f, RotateMode.Fast);
			}
			else
			if( object.Equals( sDirection, "down" ) )
			{
			sphere.transform.DORotate(new Vector3 (0, 180, 0), 0.15f, RotateMode.Fast);
			}
			else
			if( object.Equals( sDirection, "right" ) )
			{
			sphere.transform.DORotate(new Vector3 (0, 90, 0), 0.15f, RotateMode.Fast);
			}
			else
			if( object.Equals( sDirection, "left" ) )
			{
			sphere.transform.DORotate(new Vector3 (0, -90, 0), 0.15f, RotateMode.Fast);
			}
		}
	}

	///  *********** MOVE TO HOLE
	
	public new virtual void moveToHole()
	{
		// Sinks the target to -1.5 under the hole and queues action 2, so reaching it makes
		// doAction fall. bIsDoingAnAction is cleared so the arrival check can fire.
		if (bCancelAction == false)
		{
		 bIsDoingAnAction = false;
		
		vTargetPosition = new Vector3 (vTargetPosition.x, -1.5f, vTargetPosition.z);
		
		startMoving ();
		
		nextAction = 2;
		}
	}
	
	///  *********** TELEPORT TO
	
	public new virtual IEnumerator teleportTo(Vector3 targetPoint)
	{
	// Coroutine run with StartCoroutine. After saving a teleport undo step and playing the start
	// effects, it waits 0.5 seconds with bMove cleared so FixedUpdate leaves the ball alone. It
	// then snaps the ball onto tile (x, 1, -y) and runs doAction(true) for the destination's
	// action, so cases that would otherwise continue in sDirection stop instead.
	if (bCancelAction == false)
	{
		// Save undo TELEPORT first
		MainScript.UndoSaveStep (nBallIndex, "", true, false);
		
		gridx = (int)targetPoint.x;
		gridy = (int)targetPoint.y;	
		
		bMove = false;
		
		nextAction = (int)targetPoint.z;

		bIsDoingAnAction = false;
		
		MainScript.SoundTeleportStart.Play();

		MainScript.ParticleTeleportColumnEmit(new Vector3 (transform.position.x , transform.position.y - 0.5f, transform.position.z ), true);
		MainScript.ParticleTeleportEmit(nBallIndex);
		
		yield return new WaitForSeconds(0.5f);
		
		// position on the top of a hole, should be the one where it should land
		// position on top of the tile
		transform.position = new Vector3 (targetPoint.x ,  1 , -targetPoint.y);
		vTargetPosition = new Vector3 (targetPoint.x ,  1 , -targetPoint.y);
		
		MainScript.ParticleTeleportEmit(nBallIndex);
		shake( 0.4f );
		MainScript.SoundTeleportEnd.Play();
		
		// do an action after the teleport
		doAction(true); // true = is from teleport		
	}
	}
	
	public new virtual void punch(float amount)
	{
		// Shakes the scale for 0.4 seconds; iTween calls stopShaking by name on completion to
		// restore scale 1.
		iTween.ShakeScale(transform.gameObject, new Hash { { "amount", new Vector3(amount , amount , amount) } , { "time", 0.4f }, { "oncomplete", "stopShaking" } } ); 
	}		

	public new virtual void shake(float amount)
	{
		// Same as punch, but with iTween's default duration.
		iTween.ShakeScale(transform.gameObject, new Hash { { "amount", new Vector3(amount , amount , amount) } , { "oncomplete", "stopShaking" } } ); 
	}

	/// <summary>
	/// Resets any scale left over from a shake.
	/// </summary>
	public new virtual void stopShaking() {transform.localScale = new Vector3( 1 , 1 , 1 );}
	
	/// Cancel the action
	/// 
	public new virtual void cancelAction()
	{
		// Stops movement and arms bCancelAction, so guarded steps are skipped until the next
		// moveTo clears it.
		bMove = false;
		bCancelAction = true;
		bIsDoingAnAction = false;
	}
	
	/// Called when the ball is selected
	/// 
	public new virtual void select(){isSelected = true;}
	
	/// Called when the ball is released
	/// 
	public new virtual void unselect(){isSelected = false;}

	public new virtual void Main()
	{
	}
}
