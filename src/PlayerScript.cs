/*
 * Controls the runner's physics, animation and death sequence. Input calls jump and dash.
 * FixedUpdate moves the body for dashes and faceplants and pulls it back toward x 0. The collision
 * and trigger handlers pick an outcome from the other object's tag. Each death path moves the game
 * to Dying and schedules die, which returns the game to Start; the Start handler then resets
 * position, jumps and helmets. Animation runs on one integer parameter, and the helmet count
 * decides which of two controllers drives it.
 */
using UnityEngine;
using System;

public class PlayerScript : MonoBehaviour {
  public RuntimeAnimatorController controller;
  public RuntimeAnimatorController controllerHelmet;
	private Animator animator;
	/// <summary>
	/// Hashing the parameter name once lets later SetInteger and GetInteger calls skip the string
	/// lookup.
	/// </summary>
	private int playerAnimState 								= Animator.StringToHash("PlayerAnimState");
	private int jumps;
	private float jumpVelocity 									= 4;
	private float doubleJumpVelocity 						= 6;
	/// <summary>
	/// jumps counts jumps since the last landing; with maxJumps at 2, the first press uses
	/// jumpVelocity and the second uses doubleJumpVelocity.
	/// </summary>
	private int maxJumps 												= 2;
  private bool isJumping;
  private bool isDashing;
	private bool isFaceplanting;
	private bool isFlat;
	/// <summary>
	/// A dash moves forward 3 units per second; otherwise the body drifts back 1 unit per second
	/// until x reaches 0.
	/// </summary>
	private Vector3 dashForward 								= new Vector3(3, 0, 0);
	private Vector3 dashBackward 								= new Vector3(-1, 0, 0);

  protected Transform _transform;
	protected Rigidbody2D _rigidbody;

	private Vector3 initPosition;
  private SoundFXScript soundFXScript;
  private int currentAnimationState;
  
  private void Awake() {
    EventDispatcher.GameStateChangedEvent 	+= gameStateChanged;
    EventDispatcher.HelmetsUpdatedEvent += helmetsUpdated;

		animator 				= gameObject.GetComponent<Animator>();

		_transform 			= transform;
		_rigidbody 			= rigidbody2D;
		
		initPosition		= transform.position;
		
		soundFXScript		 	= GameObject.Find("Sound/FX").GetComponent<SoundFXScript>();
  }
  
  private void OnDestroy() {
    EventDispatcher.GameStateChangedEvent 	-= gameStateChanged;
    EventDispatcher.HelmetsUpdatedEvent -= helmetsUpdated;
  }      

	private void FixedUpdate () {
		if (!isJumping) {
			// Falling faster than 0.1 while in running state 1 means the player left an edge; this
			// counts as a first jump, so only one air jump remains.
			if (_rigidbody.velocity.y < -0.1f && animator.GetInteger(playerAnimState) == 1) {
				isJumping 					= true;
	      jumps 							= 1;
				
				setAnimationState(2);
			}		
		}

	  // A faceplant moves at 85% of dash speed and spins about the z axis only while the animation
	  // state is 0.
	  if (isDashing || isFaceplanting) {
			if (isDashing) {
	      transform.Translate(dashForward * Time.deltaTime);
			}
			else {
	      transform.Translate(dashForward * Time.deltaTime * 0.85f);
				if (animator.GetInteger(playerAnimState) == 0) {
	      	transform.RotateAround(Vector3.forward, -1.5f * Time.deltaTime);
				}
			}
		}
    else if (transform.localPosition.x < -0.05f) {
			Vector3 newPosition						= transform.localPosition;
			newPosition.x 								= 0;
			
			transform.localPosition				= newPosition;
		}
		else if (transform.localPosition.x > 0 && !isFlat) {
      transform.Translate(dashBackward * Time.deltaTime);			
		}
		
		// This runs every physics step during Start, holding the idle state and upright rotation.
		if (GameManager.currentGameState == GameManager.GameState.Start) {
			setAnimationState(0);
			transform.localRotation			= Quaternion.identity;
		}
  }
    
  private void gameStateChanged(GameManager.GameState newGameState) {
    if (newGameState == GameManager.GameState.Play) {
      jumps 							= 0;
			setAnimationState(1);
		}

    if (newGameState == GameManager.GameState.Start) {
      jumps 							= 0;
      isDashing 					= false;
    	GameManager.resetHelmets();
	    transform.position 	= initPosition;
			setAnimationState(0);
		}
    
		if (newGameState == GameManager.GameState.Win) {
      jumps 							= 0;
			setAnimationState(9);
		}
  }
  
  /// <summary>
  /// The animator integer is read before the controller swap and written back after it, so the new
  /// controller continues in the same state; nothing changes if the matching controller is already
  /// set.
  /// </summary>
  private void helmetsUpdated() {
    if (GameManager.helmetCount < 1) {
      if (animator.runtimeAnimatorController == controllerHelmet) {
        int state									= animator.GetInteger(playerAnimState);
        animator.runtimeAnimatorController 	= controller;
        animator.SetInteger(playerAnimState, state);
      }
    }
    else {
      if (animator.runtimeAnimatorController == controller) {
        int state									= animator.GetInteger(playerAnimState);
        animator.runtimeAnimatorController 	= controllerHelmet;
        animator.SetInteger(playerAnimState, state);
      }
    }
  }
  
  public void jump() {
		if (GameManager.currentGameState != GameManager.GameState.Play) {
			return;
		}
		
    // For example, from the floor the first press gives upward velocity 4 and state 2, and the
    // second gives 6 and state 3; a third press is ignored until a Floor contact resets jumps.
    if( jumps < maxJumps )
    {
      isJumping 					= true;
      jumps 						+= 1;
      
      if (jumps == 1) {
        soundFXScript.playSound("jump");
  			setAnimationState(2);
        _rigidbody.velocity = new Vector2(0, jumpVelocity);        
      } else if (jumps == 2) {
        soundFXScript.playSound("fly");
  			setAnimationState(3);
        _rigidbody.velocity = new Vector2(0, doubleJumpVelocity);        
      }
    }
  }

  public void dash() {
		if (GameManager.currentGameState != GameManager.GameState.Play) {
			return;
		}
		
    // A dash lasts until the player hits a Wall or the game returns to Start.
    if (!isDashing) {
			setAnimationState(4);
      isDashing 						= true;
    }
  }
	
	private void OnCollisionEnter2D(Collision2D collision) {
		// This check comes before the Play-only switch below, which would otherwise ignore the
		// floor landing that ends a faceplant.
		if (GameManager.currentGameState == GameManager.GameState.Dying &&
        isFaceplanting && collision.collider.gameObject.tag == "Floor") {
      soundFXScript.playSound("faceplant");
			transform.localRotation					= Quaternion.identity;
			setAnimationState(10);
			Invoke("die", 0.5f);
			return;
		}

		if (GameManager.currentGameState != GameManager.GameState.Play) {
			return;
		}

		switch(collision.collider.gameObject.tag) {
			case "Object":
        soundFXScript.playSound("stumble");
				// The faceplant starts 0.1 s after the stumble, while the upward bounce set here
				// lifts the player; landing on Floor during Dying then triggers the faceplant
				// branch above.
				Invoke("faceplant", 0.1f);
				setAnimationState(0);
				_rigidbody.velocity						= new Vector2(0, jumpVelocity);
				EventDispatcher.GameStateChange(GameManager.GameState.Dying);
				break;
				
			case "Floor":
				// The jump count resets only when the body isn't rising faster than 0.1, so
				// touching the floor while going up keeps the count.
				if (_rigidbody.velocity.y < 0.1f) {
			    isJumping 					= false;
			    jumps 							= 0;        
				}
				
				// Landing switches back to running unless the player is already running or
				// dashing.
				if (GameManager.currentGameState == GameManager.GameState.Play &&
					 currentAnimationState != 1 && currentAnimationState != 4) {
          setAnimationState(1);
				}
				break;

			case "Wall":
        isDashing = false;

				// A helmet breaks the wall and is spent, and HelmetsUpdated lets helmetsUpdated
				// swap controllers once none remain. Without a helmet the body stops, isFlat halts
				// FixedUpdate's drift back, and die runs after 1 s.
				if (GameManager.helmetCount > 0) {
	        soundFXScript.playSound("breakwall");
          setAnimationState(1);
	        collision.collider.gameObject.GetComponent<WallScript>().breakWall(false);
	        
	        GameManager.helmetCount--;
	        
          EventDispatcher.HelmetsUpdated();
				}
				else {
	        soundFXScript.playSound("flat");

	        isFlat 											= true;
        	rigidbody2D.angularVelocity = 0;
        	rigidbody2D.velocity 				= Vector2.zero;
          setAnimationState(11);

	    		EventDispatcher.GameStateChange(GameManager.GameState.Dying);
					 
					Invoke("die", 1);
				}
				break;
		}
	}
	
	private void OnTriggerEnter2D(Collider2D collider) {
		switch(collider.gameObject.tag) {
			case "Burn":
        soundFXScript.playSound("burn");
				setAnimationState(13);
				EventDispatcher.GameStateChange(GameManager.GameState.Dying);
				Invoke("die", 1);
				break;

			case "Electrocute":
        soundFXScript.playSound("electrocute");
				setAnimationState(12);
				EventDispatcher.GameStateChange(GameManager.GameState.Dying);
				EventDispatcher.Electrocute();
				Invoke("die", 1);
				break;
		}
	}

	private void die() {
		// A scheduled die can arrive after the state has moved on, so it acts only while the game
		// is still Dying.
		if (GameManager.currentGameState != GameManager.GameState.Dying) {
	  return;
		}

		GameObject.Find("GUI").GetComponent<GUIElementsScript>().changeState(true);

    isFlat 							= false;
    isFaceplanting 			= false;
    setAnimationState(0);
    jumps 							= 0;
		EventDispatcher.GameStateChange(GameManager.GameState.Start);
	}
	
	private void faceplant() {
    isFaceplanting 			= true;			
	}

	/// <summary>
	/// Skipping repeated values avoids rewriting the animator on every physics step, as FixedUpdate
	/// would otherwise do during Start.
	/// </summary>
	private void setAnimationState(int newAnimationState) {
		if (newAnimationState == currentAnimationState) {
			return;
		}
		
		animator.SetInteger (playerAnimState, newAnimationState);
		currentAnimationState = newAnimationState;
	}

} // end: class PlayerScript
