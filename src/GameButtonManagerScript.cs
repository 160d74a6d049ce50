/*
 * Handles the menu and in-game buttons: playing, choosing the mode, exiting, the shop panel,
 * resetting saved data, the info pages, rewarded ads and the leaderboard and achievement screens.
 * Most menu buttons play a click sound and set Animator flags on the other buttons so they slide
 * aside while a panel is open. Scene loads and ad requests are skipped while
 * AdMobControllerScript.isInputEnabled is false. The chosen mode is saved in PlayerPrefs under
 * "Mode", which the base and camera scripts read when a level starts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameButtonManagerScript : MonoBehaviour {

	public string MainMenuName = "MainMenu";
	public string GameLevelName = "MainLevel";

	public Button ShopButton;
	public Button PlayButton;
	public Button ExitButton;
	public Button ResetButton;
	public Button LeaderboardButton;
	public Button AchievementButton;
	public GameObject customizePanel;
	bool shop_open;
	public GameObject exitOptionContainer;
	public GameObject playOptionContainer;

	public GameObject ResetMenu;

	public GameObject InformationChart;
	public GameObject[] infoImage;
	int infoPage = 0;

	string policyURL = "https://studio.example/2019/05/privacy-policy.html";

	public void OnPlayButtonClicked () {
		if (AudioManager.instance != null)
			AudioManager.instance.Play ("UI_Sound");

		// When a mode menu exists, Play opens it and leaves the loading to SetDifficultyPlay;
		// without that menu it loads the level directly.
		if (playOptionContainer != null) {
			ShopButton.GetComponent<Animator> ().SetBool ("PlayGame", true);
			PlayButton.GetComponent<Animator> ().SetBool ("PlayGame", true);
			ExitButton.GetComponent<Animator> ().SetBool ("PlayGame", true);
            // The reset button uses its "OpenShop" flag here to move out of the way.
            ResetButton.GetComponent<Animator>().SetBool("OpenShop", true);
			playOptionContainer.SetActive(true);
			return;
		}

		if (!AdMobControllerScript.isInputEnabled)
			return;

        SceneManager.LoadScene (GameLevelName, LoadSceneMode.Single);
	}

	public void SetDifficultyPlay (int mode) {
		// Mode 0 caps base spin at 100 and makes no base sweep; mode 2 starts the base timer on
		// landing instead of clearing obstacles.
		PlayerPrefs.SetInt ("Mode", mode);

		SceneManager.LoadScene (GameLevelName, LoadSceneMode.Single);
	}

	public void OnExitButtonClicked () {
		if (AudioManager.instance != null)
			AudioManager.instance.Play("UI_Sound");

        ShopButton.GetComponent<Animator>().SetBool("OpenExit", true);
        PlayButton.GetComponent<Animator>().SetBool("OpenExit", true);
		ExitButton.GetComponent<Animator>().SetBool("OpenExit", true);
        ResetButton.GetComponent<Animator>().SetBool("OpenShop", true);
		exitOptionContainer.SetActive(true);
	}

	public void OnExitYes () {
		Application.Quit ();
	}

	public void OnExitNo () {
        ShopButton.GetComponent<Animator>().SetBool("OpenExit", false);
        PlayButton.GetComponent<Animator>().SetBool("OpenExit", false);
		ExitButton.GetComponent<Animator>().SetBool("OpenExit", false);
        ResetButton.GetComponent<Animator>().SetBool("OpenShop", false);
		exitOptionContainer.SetActive(false);
	}

	public void OnMainMenuButtonClicked () {
		// Ignored while input is disabled, and so is the return to the menu after a reset.
		if (!AdMobControllerScript.isInputEnabled)
			return;

		if (AudioManager.instance != null)
			AudioManager.instance.Play("UI_Sound");

                SceneManager.LoadScene(MainMenuName, LoadSceneMode.Single);
	}

	public void OnCustomizeButtonClicked () {
		if (AudioManager.instance != null)
			AudioManager.instance.Play("UI_Sound");

		// shop_open records which way the panel was last toggled, so the same button opens and
		// closes it and switches its label between "BACK" and "SHOP".
		if (!shop_open) {
			ShopButton.GetComponent<Animator>().SetBool("OpenShop", true);
			PlayButton.GetComponent<Animator>().SetBool("OpenShop", true);
			ExitButton.GetComponent<Animator>().SetBool("OpenShop", true);
			ResetButton.GetComponent<Animator>().SetBool("OpenShop", true);
			LeaderboardButton.GetComponent<Animator>().SetBool("OpenShop", true);
			AchievementButton.GetComponent<Animator>().SetBool("OpenShop", true);
			customizePanel.GetComponent<Animator>().SetBool("OpenShop", true);
			ShopButton.GetComponentInChildren<Text>().text = "BACK";
			shop_open = true;
		}
		else {
			ShopButton.GetComponent<Animator>().SetBool("OpenShop", false);
			PlayButton.GetComponent<Animator>().SetBool("OpenShop", false);
			ExitButton.GetComponent<Animator>().SetBool("OpenShop", false);
			ResetButton.GetComponent<Animator>().SetBool("OpenShop", false);
			LeaderboardButton.GetComponent<Animator>().SetBool("OpenShop", false);
			AchievementButton.GetComponent<Animator>().SetBool("OpenShop", false);
			customizePanel.GetComponent<Animator>().SetBool("OpenShop", false);
			ShopButton.GetComponentInChildren<Text>().text = "SHOP";
			shop_open = false;
		}
	}

	public void OnLeaderBoardButtonClicked () {
		PlayGamesControllerScript.ShowLeaderboardUI ();
	}

	public void OnAchievementButtonClicked () {
		PlayGamesControllerScript.ShowAchivementsUI ();
	}

	public void OnResetButtonClicked () {
		ResetMenu.SetActive (true);
	}

	public void OnResetYes () {
		// Clears all saved data, including coins, unlocks, colours and mode, and then sets "LOGIN"
		// back to 0.
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("LOGIN", 0);
		ResetMenu.SetActive (false);

		OnMainMenuButtonClicked ();
	}

	public void OnResetNo () {
		ResetMenu.SetActive (false);
	}

	public void OnInfoButtonClicked () {
		InformationChart.SetActive(true);
		// infoPage counts pages shown; pages stay active and stack until the last one.
		infoImage[infoPage].SetActive(true);
		infoPage++;
	}

	public void OnNextButtonClicked () {
		if (AudioManager.instance != null)
			AudioManager.instance.Play("UI_Sound");

		// With three pages: the info button shows page 0, two presses of Next show pages 1 and 2,
		// and the next press hides all pages and closes the chart.
		if (infoPage < infoImage.Length) {
			infoImage[infoPage].SetActive(true);
			infoPage++;
		}
		else {
			for (int j = 0; j < infoImage.Length; j++) {
				infoImage[j].SetActive(false);
			}

			infoPage = 0;

			InformationChart.SetActive(false);
		}
	}

	public void OnWatchAd () {
		if (!AdMobControllerScript.isInputEnabled)
			return;

		if(AudioManager.instance != null)
			AudioManager.instance.Play("UI_Sound");

		if(AdMobControllerScript.instance != null)
			AdMobControllerScript.instance.LoadRewardBasedAd();
	}

	public void OnPolicyButtonClicked () {
		Application.OpenURL (policyURL);
	}
}
