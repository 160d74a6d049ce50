using UnityEngine;

/// <summary>
/// Player that jumps toward a tap, rests on the platform it lands on and dies on an obstacle.
/// </summary>
public class PlayerMechanicsScript : MonoBehaviour {

	public float speed = 20f;
	public float lerpTime = 0.2f;

	bool flying;
	Vector3 direction;
	bool lerping;
	Vector3 lerpStart;
	Vector3 lerpEnd;
	float currentLerpTime;
	float landTime;
	int scoreMultiplier = 1;
	bool destroyed;

	void Start () {
		// Shows the shop's choice of sprite and colour.
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = Resources.Load<Sprite>("Player" + PlayerPrefs.GetInt("PlayerIcon", 0).ToString());

		Color color;
		if (ColorUtility.TryParseHtmlString(PlayerPrefs.GetString("PlayerColor", ""), out color))
			spriteRenderer.color = color;
	}

	void Update () {
		if (!flying && Input.GetMouseButtonDown(0)) {
			Vector3 target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			target.z = 0;
			direction = (target - transform.position).normalized;

			// A jump within a second of landing raises the multiplier; a slower one resets it.
			if (Time.time - landTime <= 1f)
				scoreMultiplier++;
			else
				scoreMultiplier = 1;

			flying = true;
			lerping = false;
		}

		if (flying) {
			transform.position += direction * speed * Time.deltaTime;
		}
		else if (lerping) {
			currentLerpTime += Time.deltaTime;
			transform.position = Vector3.Lerp(lerpStart, lerpEnd, currentLerpTime / lerpTime);
			lerping = currentLerpTime < lerpTime;
		}
	}

	/// <summary>
	/// Lands the player: over lerpTime when velocity is negative, at once when it is 0 (a swaying
	/// platform, which then carries it).
	/// </summary>
	public void LerpToPosition (Vector3 position, float velocity) {
		flying = false;
		landTime = Time.time;
		position.z = 0;

		if (velocity < 0) {
			lerpStart = transform.position;
			lerpEnd = position;
			currentLerpTime = 0;
			lerping = true;
		}
		else {
			lerping = false;
			transform.position = position;
		}
	}

	/// <summary>
	/// Ignored while flying, so that the player can leave a swaying platform.
	/// </summary>
	public void SetPosition (Vector3 position) {
		if (flying)
			return;

		lerping = false;
		position.z = 0;
		transform.position = position;
	}

	public int GetScoreMultiplier () {
		return scoreMultiplier;
	}

	void OnTriggerEnter2D (Collider2D col) {
		if (destroyed || col.gameObject.layer != LayerMask.NameToLayer("Obstacle"))
			return;

		destroyed = true;

		foreach (BaseMechanicScrpit basePlat in FindObjectsOfType<BaseMechanicScrpit>())
			basePlat.SetPlayerDestroyed();

		// The run's coins are added to the saved total.
		int coins = Camera.main.GetComponent<CameraMechanicsScript>().GetCoin();
		PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins", 0) + coins);

		Destroy(gameObject);
	}
}
