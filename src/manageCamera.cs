/*
 * Drives the Animator on this object from race state so its camera animation follows the race.
 * Start finds the Player, Enemy, Timer and close-up trigger objects by tag and subscribes to the
 * player's gear-change event and the trigger's camera-enter event. Every frame, Update writes
 * three floats: the player's speed as a fraction of a max velocity, the z-gap to the enemy mapped
 * through a curve (or a forced value), and the timer's distance. StartThisCamera and EndThisCamera
 * switch the rendering camera on and off.
 */
using UnityEngine;

public class manageCamera : MonoBehaviour
{
		private CarControl playerScript;
		private GameObject enemy;
		private timerScript timer;
		private float cameraSpeed;
		private Animator _animator;
		
	[Range(0, 200)]
		public int maxCarVel;
		public Camera realCamera;
		private GameObject player;
		public AnimationCurve curveForRaceBehaviour;
		
		[Range(0, 2)]
		private float distanceRatio = 1f;
		[Range(0, 10)]
		public float minCameraSpeed = 1f;
		[Range(0.5f, 20f)]
		public float maxCameraSpeed = 5f;
		[Range(0f, 200f)]
		public int MaxCarVelocityDefault = 120;
	
		/// <summary>
		/// The value 3 means "nothing forced": RaceBehavoiur uses this field only when it differs
		/// from 3, and unsetForcedRatio puts 3 back.
		/// </summary>
		private float forcedCarsDistanceRatio = 3f;
		public float minCarsDistance = 5f;
		
		/// <summary>
		/// Runs on each OnGearChange from the player; the state argument is ignored. Any non-zero
		/// gear fires "shift", and gear 0 sets "begining" to 1.
		/// </summary>
		void Shift (int state, int gear)
		{
				if (gear != 0) {
						_animator.SetTrigger ("shift");
				} else {
						_animator.SetInteger ("begining", 1);
				}
		}

		private void closeUpMode ()
		{
		if(enemy == null){
			return;
		}
		
				// Uses the absolute z-gap, so it does not matter which car leads; e.g. z 100 and
				// 97 gives 3, below the default 5, so CloseUp fires.
				float distance = Mathf.Abs (playerScript.gameObject.transform.position.z - enemy.transform.position.z);
				if (distance < minCarsDistance) {
						_animator.SetTrigger ("CloseUp");
				}
		}

		public void setForcedRatio (float ratio)
		{
				forcedCarsDistanceRatio = ratio;
		}

		public void unsetForcedRatio ()
		{
				
				// Keeps the forced value in distanceRatio before resetting to the marker 3, which
				// sends RaceBehavoiur back to the curve.
				distanceRatio = forcedCarsDistanceRatio;
				forcedCarsDistanceRatio = 3f;
		}
		
		void RaceBehavoiur ()
		{
				if (forcedCarsDistanceRatio != 3f) {
						_animator.SetFloat ("carsposition", forcedCarsDistanceRatio);
				} else if (enemy != null) {
						// The gap is signed and positive when the player is ahead; e.g. player z
						// 120 and enemy z 110 evaluates the curve at 10.
						float distance = (playerScript.gameObject.transform.position.z - enemy.transform.position.z);
						_animator.SetFloat ("carsposition", curveForRaceBehaviour.Evaluate (distance));
				}
		}

		void VelocityBehaviour ()
		{
				// Both checks keep the last value while stopped and avoid dividing by zero; e.g.
				// speed 60 with maxCarVel 120 gives 0.5.
				if (playerScript.Speed != 0 && maxCarVel !=0){
	    			_animator.SetFloat ("velocidad", playerScript.Speed / maxCarVel);
				}
		}
		
		void DistanceBehaviour ()
		{
				_animator.SetFloat ("distance", timer.distancePlayer);
		}
		
		private void InitAnimator ()
		{
				_animator = GetComponent<Animator> ();
				_animator.SetFloat ("velocidad", 0);
				_animator.SetFloat ("carsposition", 2f);
				_animator.SetFloat ("distance", 0f);
		}
		
		//inicializacion de las cosas
		void Start ()
		{
				
				player = GameObject.FindGameObjectWithTag ("Player");
				playerScript = player.GetComponent<CarControl> ();
				playerScript.OnGearChange += Shift;

			CarStats sts = player.GetComponent<CarStats> ();
			maxCarVel = sts.MaxVelocityInRace;

			// A car whose stats give 0 falls back to MaxCarVelocityDefault, so the speed ratio
			// still has a usable maximum.
			if(maxCarVel == 0){
				maxCarVel = MaxCarVelocityDefault;
			}

				InitAnimator ();
				// May find nothing here; RaceBehavoiur and closeUpMode check for null, and
				// StartThisCamera searches again.
				enemy = GameObject.FindGameObjectWithTag ("Enemy");
				cameraSpeed = minCameraSpeed;
				
			GameObject timerOBJ = GameObject.FindGameObjectWithTag("Timer");
			timer = timerOBJ.GetComponent<timerScript>();
			
			GameObject closeUpGameplayOBJ = GameObject.FindGameObjectWithTag("CloseUpLineGameplay");
			
			closeUpGameplayCamBehaviour cameraScript = closeUpGameplayOBJ.GetComponent<closeUpGameplayCamBehaviour>();
			// Subscribes only when the tagged object has the close-up component.
			if(cameraScript){
				cameraScript.OnGameplayCameraEnter += closeUpMode;
			}
		}
		
		public void StartThisCamera ()
		{
				// Searches again because the enemy may exist only after Start. It then sets light
				// opacity on the materials of a fixed child path under the enemy's root.
				enemy = GameObject.FindGameObjectWithTag ("Enemy");
				if (enemy) {
						ShaderUtilities.setCarLightsOpacity (enemy.transform.root.Find ("modelspecifics").Find ("model").Find ("Mesh").GetChild (0).renderer.materials, ConstantValues.SHADER_TEXTURE_REFLEX_OPACITYINGAMEPLAY);
				}
				realCamera.camera.enabled = true;
		}
		
		public void EndThisCamera ()
		{
				realCamera.camera.enabled = false;
		}


		void Update ()
		{
				VelocityBehaviour ();
				RaceBehavoiur ();
				DistanceBehaviour ();
		}
}
