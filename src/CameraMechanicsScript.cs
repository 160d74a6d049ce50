/*
 * Moves the camera upward as the player climbs and spawns the next bases above it. Awake measures
 * the visible area in world units and puts four wall colliders just outside it; Start finds the
 * player and spawns the first base. Each time a base reports a first landing, UpdateCameraPosition
 * adds to the score, records the blocks crossed, may spawn a base and starts a coroutine that
 * eases the camera up and spawns one more. Coins and score both grow by the player's score
 * multiplier.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraMechanicsScript : MonoBehaviour {

    public int gameMode;

    [Range(5,10)]
    public int baseDistance = 6;
    float lerpTime = 2f;

    /// <summary>
    /// Prefab that is cloned for every new base; each clone takes its index in its own Awake.
    /// </summary>
    public BaseMechanicScrpit Bases;

    /// <summary>
    /// Starts at -1, so with a multiplier of 1 the first landing brings the score to 0.
    /// </summary>
    public int score = -1;
    float spawnDistance;
    float currentLerpTime;

    Vector3 endPosition;
    float lastBasePositionY;
    int basesInstantiated;
    public int blocksCrossed = 0;
    int coins_collected = 0;

    float colDepth = 2;
    public Transform topCollider;
    public Transform rightCollider;
    public Transform bottomCollider;
    public Transform leftCollider;
    float zPosition;

    Vector2 screenSize;

    PlayerMechanicsScript player;

    void Awake () {
        gameMode = PlayerPrefs.GetInt("Mode", 1);

        GetScreenSize();
        AdjustBoxColliders();

        score = -1;
    }

    void Start () {
        player = GameObject.FindWithTag("Player").GetComponent<PlayerMechanicsScript>();

        InstantiateBases();
    }


    void InstantiateBases () {
        /*
         * Instantiate object at a particular distance forward and horizontally random off-centered manner
         */

        Vector3 pos = new Vector3(0f, 0f, 0f);

        int randomChance = UnityEngine.Random.Range(0, 3);

        // Once more than five bases exist, a roll of 0 out of 0 to 2 spawns the base in the
        // centre; outside mode 0 that same base is made to sweep side to side.
        if (randomChance == 0 && basesInstantiated > 5) {
            pos.x = 0;
        }
        else {
            pos.x = UnityEngine.Random.Range(-spawnDistance, spawnDistance);
        }


        // Bases are stacked evenly: with baseDistance 6 and the last base at y 12, the new one
        // goes to y 18.
        pos.y = lastBasePositionY + baseDistance;
        pos.z = 0.0f;

        BaseMechanicScrpit basePlat = Instantiate(Bases, pos, Quaternion.Euler (0, 0, 0));

        if (randomChance == 0 && basesInstantiated > 5 && gameMode != 0) {
            basePlat.AddTransform();
        }

        lastBasePositionY = pos.y;

        // Increment the bases instance by one
        basesInstantiated++;
    }

    public void UpdateCameraPosition (Vector3 position, int indexNumber) {
        score += player.GetScoreMultiplier();

        Vector3 position_v = transform.position;
        endPosition.x = position_v.x;
        // The camera keeps its own x and z and aims baseDistance above the base that was landed
        // on.
        endPosition.y = position.y + baseDistance;
        endPosition.z = position_v.z;

        // If the index number difference is 0 , we know it's the first time crossing this block , 
        // instantiate a new block , the block will be created with a distance horizontally
        // and will be previous platform's height + baseDistance , simple as that
        if (basesInstantiated - indexNumber == 0)
        {
            InstantiateBases();
        }

        // unlock achivement if succeed
		if (indexNumber - blocksCrossed > 1 && PlayGamesControllerScript.isAuthenticated()) {
			PlayGamesControllerScript.UnlockAchivement ("YOUR_DRIFTER_ACHIEVEMENT_ID");
		}

		blocksCrossed = indexNumber;

        StartCoroutine(ChangeCameraPosition ());
    }

    IEnumerator ChangeCameraPosition () {
        // Every camera move adds a base above, so the stack keeps ahead of the player.
        InstantiateBases();
        while (Vector3.Distance(transform.position, endPosition) > 0.01f) {
            Vector3 startPosition = transform.position;

            // currentLerpTime is a field and is set back to 0 only after the camera arrives.
            currentLerpTime += Time.deltaTime;

            if ( currentLerpTime >= lerpTime ) {
                currentLerpTime = lerpTime;
            }

            float perc = currentLerpTime / lerpTime;

            // The start point is the current position each frame, so the camera slows as it nears
            // the target; perc reaches 1 after lerpTime (2 seconds), which lands it exactly and
            // ends the loop.
            transform.position = Vector3.Lerp(startPosition, endPosition, perc);

            yield return new WaitForEndOfFrame();
        }

        currentLerpTime = 0;
    }

    /// <summary>
    /// Adds the coin to the score
    /// </summary>
    public void AddCoin () {
        coins_collected += player.GetScoreMultiplier();
    }

    /// <returns>Coins collected</returns>
    public int GetCoin () {
        return coins_collected;
    }

    /// <summary>
    /// Gets the score.
    /// </summary>
    /// <returns>Number of blocks crossed + Score multipliers</returns>
    public int GetScore () {
        return score;
    }

    /// <summary>
    /// Returns the number of blocks crossed
    /// </summary>
    /// <returns>Number of blocks crossed</returns>
    public int GetBlocksCrossed () {
        return blocksCrossed;
    }

    /// <summary>
    /// Returns half the screen size
    /// </summary>
    /// <returns>The half screen size.</returns>
    public float GetHalfScreenSize () {
        // Returns spawnDistance, which is half the view width less 2.5 units, not the half width
        // itself.
        return spawnDistance;
    }

    void GetScreenSize () {
        // Half the world-space width of the view: a view 10 units wide gives 5, and then a spawn
        // range of 2.5 on each side.
        screenSize.x = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)),
                                        Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0f))) * 0.5f;
        spawnDistance = screenSize.x - 2.5f;
        screenSize.y = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0f, 0f)),
            Camera.main.ScreenToWorldPoint(new Vector2(0f, Screen.height))) * 0.5f;
    }

    /// <summary>
    /// Must run after GetScreenSize. Each wall is colDepth thick and is placed half its thickness
    /// past a view edge, so its inner face lines up with that edge.
    /// </summary>
    void AdjustBoxColliders () {
        rightCollider.localScale = new Vector3(colDepth, screenSize.y * 2f, colDepth);
        rightCollider.position = new Vector3(transform.position.x + screenSize.x + rightCollider.localScale.x * 0.5f,
            transform.position.y, zPosition);

        leftCollider.localScale = new Vector3(colDepth, screenSize.y * 2f, colDepth);
        leftCollider.position = new Vector3(transform.position.x - screenSize.x - leftCollider.localScale.x * 0.5f,
            transform.position.y, zPosition);

        topCollider.localScale = new Vector3(screenSize.x * 2f, colDepth, colDepth);
        topCollider.position = new Vector3(transform.position.x, transform.position.y + screenSize.y + topCollider.localScale.y * 0.5f,
            zPosition);

        bottomCollider.localScale = new Vector3(screenSize.x * 2f, colDepth, colDepth);
        bottomCollider.position = new Vector3(transform.position.x, transform.position.y - screenSize.y - bottomCollider.localScale.y * 0.5f,
            zPosition);
    }
}
