using System.Collections;
using UnityEngine;

/// <summary>
/// A platform's obstacles: they show the shop's choice and are removed on the start platform, when
/// the player lands, or in mode 2 when the timer that landing starts runs out.
/// </summary>
public class BaseFeatureScript : MonoBehaviour {

	/// <summary>
	/// Children of the platform, so they turn with it.
	/// </summary>
	public GameObject[] obstacles;
	public float timer = 3.0f;

	void Start () {
		Sprite sprite = Resources.Load<Sprite>("Obs_" + PlayerPrefs.GetInt("ObsIcon", 0).ToString());

		Color color;
		bool colored = ColorUtility.TryParseHtmlString(PlayerPrefs.GetString("ObsColor", ""), out color);

		foreach (GameObject obstacle in obstacles) {
			SpriteRenderer spriteRenderer = obstacle.GetComponent<SpriteRenderer>();
			spriteRenderer.sprite = sprite;

			if (colored)
				spriteRenderer.color = color;
		}
	}

	public void SetStart (bool isStart) {
		// The start platform has no obstacles.
		if (isStart)
			VanishObstacles();
	}

	public void VanishObstacles () {
		foreach (GameObject obstacle in obstacles) {
			if (obstacle != null)
				Destroy(obstacle);
		}
	}

	public void StartTimer () {
		StartCoroutine(VanishAfterTimer());
	}

	IEnumerator VanishAfterTimer () {
		yield return new WaitForSeconds(timer);

		VanishObstacles();
	}
}
