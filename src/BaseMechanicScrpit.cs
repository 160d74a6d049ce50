/*
 * Runs one rotating platform ("base") that the player lands on. Awake numbers each base in
 * creation order from a static counter, Start sets its spin and shows either a coin or an index
 * label, and Update spins it. When the player touches it, it moves the player, collects any coin
 * and, on the first touch only, moves the camera forward. The camera script can make a base sweep
 * sideways through AddTransform; SetPlayerDestroyed stops coin collection and activation and
 * resets the shared counter.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BaseFeatureScript))]
public class BaseMechanicScrpit : MonoBehaviour {

	/// <summary>
	/// Shared by every base, so each Awake takes the next index; only SetPlayerDestroyed puts it
	/// back to 0.
	/// </summary>
	static int baseNumber = 0;
	public bool bIsStart;
	bool activated;
	bool playerDestroyed;
	public GameObject textObj;
	GameObject indexLabel;
	[SerializeField]private SpriteRenderer spriteRenderer_coin;

	int myIndex;
	Vector3 startPos;
	bool transforming;

	PlayerMechanicsScript playerMechanics;
	CameraMechanicsScript cameraMechanics;
	BaseFeatureScript baseFeature;

	int gameMode = 1;
	float rotationSpeed = 5.0f;

	// Use this for initialization
	void Awake () {
		startPos = transform.position;
		myIndex = baseNumber;
		baseNumber ++;

		// The integer overload excludes the maximum, so the base speed is 10 to 20 degrees per
		// second.
		rotationSpeed = UnityEngine.Random.Range(10, 21);

		baseFeature = GetComponent<BaseFeatureScript>();
		baseFeature.SetStart(bIsStart);
	}

	void Start() {
		gameMode = PlayerPrefs.GetInt("Mode", 1);

		// Integer division adds 5 for every five bases made so far: with baseNumber 12, 12 / 5 =
		// 2, so 10 is added.
		rotationSpeed += (baseNumber / 5) * 5;
		rotationSpeed = Mathf.Clamp(rotationSpeed, 10, 120);

		if (gameMode == 0) {
			rotationSpeed = Mathf.Clamp(rotationSpeed, 10, 100);
		}

		// Values 0, 1 or 2, so one base in three spins the other way.
		int randomSpeedNeeded = UnityEngine.Random.Range(0, 3);

		if (randomSpeedNeeded == 0)
			rotationSpeed *= -1;

		if (!bIsStart) {
            // One chance in five (0 to 4) of showing the coin; otherwise the coin sprite is
            // destroyed and the base's index is shown instead.
            int randomCoin = UnityEngine.Random.Range(0, 5);

			if (randomCoin == 0) {
                if(spriteRenderer_coin != null)
					spriteRenderer_coin.enabled = true; // Turn on the sprite coin
			}
			else {
				indexLabel = Instantiate(textObj, transform.position, Quaternion.Euler(0, 0, 0));
				indexLabel.GetComponent<TextMesh>().text = myIndex.ToString();

				if (spriteRenderer_coin != null)
	                Destroy(spriteRenderer_coin.gameObject); // destroy the coin sprite
			}
		}
	}

	void Update() {
		// Speed is in degrees per second; a negative speed turns the base the other way.
		transform.Rotate(0, 0, Time.deltaTime * (rotationSpeed));

		if(spriteRenderer_coin != null)
			spriteRenderer_coin.gameObject.transform.Rotate(0, 0, -2 * Time.deltaTime * rotationSpeed);
	}

	public void AddTransform() {
		transforming = true;

		StartCoroutine(TransformBase ());
	}

	IEnumerator TransformBase() {
		// Only x changes, so the base stays at its spawn height while it sweeps.
		Vector3 v = startPos;

		float delta = 2.0f;

        if (cameraMechanics == null) {
            cameraMechanics = Camera.main.GetComponent<CameraMechanicsScript>();
		}

		if (cameraMechanics != null) {
			// The sweep reaches the spawn range, not the full screen edge; 2 world units is used
			// when no camera script is found.
			delta = cameraMechanics.GetHalfScreenSize();
		}

		float randFactor = UnityEngine.Random.Range(1, 4);
		// Gives -1, 0 or 1, so the phase offset randFactor * multiFactor is a whole number from -3
		// to 3 and nearby moving bases are out of step.
		float multiFactor = UnityEngine.Random.Range(-1, 2);

		// Never exits by itself; Unity stops the coroutine when the base is destroyed.
		while (true) {
			v.x = (delta) * Mathf.Sin(Time.time * 2.0f - (randFactor * multiFactor));

			transform.position = v;

			if (indexLabel != null)
			{
				indexLabel.transform.position = transform.position;
			}

			if ( playerMechanics != null ) {
				// Carries the player with the base while it stands on it; OnTriggerExit2D clears
				// playerMechanics when the player leaves.
				playerMechanics.SetPosition(v);
			}

			yield return new WaitForEndOfFrame();
		}
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.layer != LayerMask.NameToLayer("Player"))
			return;
		
		if (playerMechanics == null) {
			playerMechanics = col.GetComponent<PlayerMechanicsScript> ();
		}

		if (playerMechanics != null) {
			if (!transforming)
				playerMechanics.LerpToPosition (transform.position, -1f); // normal velocity
			else
				playerMechanics.LerpToPosition(transform.position, 0f); // target normal velocity as transforming base

            // Mode 2 starts the base timer instead of clearing obstacles.
            if (gameMode != 2)
                baseFeature.VanishObstacles();
            else if (gameMode == 2)
                baseFeature.StartTimer();

            // The coin is enabled only when Start's one-in-five roll hit, and it is destroyed
            // below, so it can be collected only once.
            if (spriteRenderer_coin != null && spriteRenderer_coin.enabled == true && !playerDestroyed) {
                // if we have collected a coin turn off the sprite and play sound, add coins
                if (AudioManager.instance != null)
                {
                    AudioManager.instance.Play("CoinCollected");
                }
				if (cameraMechanics == null) {
                    cameraMechanics = Camera.main.GetComponent<CameraMechanicsScript>();
				}

				if (cameraMechanics != null) {
                    cameraMechanics.AddCoin();
				}

                Destroy(spriteRenderer_coin.gameObject);
            }
		}

		// activated makes sure the camera moves and the label is removed only on the first
		// landing.
		if (!activated && !playerDestroyed) {
			if (cameraMechanics == null) {
                cameraMechanics = Camera.main.GetComponent<CameraMechanicsScript>();
			}

			if (cameraMechanics != null) {
                cameraMechanics.UpdateCameraPosition(transform.position, myIndex);
			}

			if (indexLabel != null)
			{
				Destroy(indexLabel);
			}

			activated = true;
		}
	}

	void OnTriggerExit2D(Collider2D col) {
		if (col.gameObject.layer == LayerMask.NameToLayer("Player")) {
			playerMechanics = null;
		}

		if (cameraMechanics == null) {
            cameraMechanics = Camera.main.GetComponent<CameraMechanicsScript>();
		}

			// destroy the bases what have been left behind
		if (cameraMechanics != null && col.gameObject.layer == LayerMask.NameToLayer("Boundary")) {
			// Only bases below the camera centre are removed, so a base leaving through the top
			// boundary stays.
			if (transform.position.y < cameraMechanics.transform.position.y) {
				
				Destroy(this.gameObject);
			}
		}
	}

	public void SetPlayerDestroyed(){
		playerDestroyed = true;

		// Resetting the counter lets the next run's bases start again from index 0.
		baseNumber = 0;
	}
}
