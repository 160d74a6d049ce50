/*
 * Drives the main menu by clicking buttons by name, then checks panel visibility, animator flags,
 * shown texts and saved PlayerPrefs keys. Each test starts from the wiped save and signed-out user
 * that Play sets up, so the defaults seen here, such as signing in on load and zero coins, are
 * those of a first install. The shop tests follow one purchase path: with enough coins, a first
 * click on an item's icon buys and selects it, and a second click recolours it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play {

	static GameButtonManagerScript Buttons => Find<GameButtonManagerScript>();

	static CustomizeScript Shop => Find<CustomizeScript>();

	/// <summary>
	/// Reads a bool parameter of the button's animator, which the menu sets when it opens that
	/// button's panel.
	/// </summary>
	static bool Open (Button button, string name) => button.GetComponent<Animator>().GetBool(name);

	[Fact]
	public void PlayOpensTheModeChoiceAndAModeLoadsTheLevel () {
		Menu();
		Run("click OnPlayButtonClicked");
		Assert.True(Open(Buttons.PlayButton, "PlayGame") && Buttons.playOptionContainer.activeSelf);
		Run("click SetDifficultyPlay 2");
		// SetDifficultyPlay saves its argument as Mode and loads the level.
		Assert.Equal(2, PlayerPrefs.GetInt("Mode", 1));
		Assert.Equal("MainLevel", Scene);
	}

	[Fact]
	public void ExitAsksNoClosesAndYesQuits () {
		bool quit = false;
		// The handler is registered before loading, so the quit caused by OnExitYes is seen.
		Application.quitting += () => quit = true;
		Menu();
		Run("click OnExitButtonClicked");
		Assert.True(Open(Buttons.ExitButton, "OpenExit") && Buttons.exitOptionContainer.activeSelf);
		Run("click OnExitNo");
		// No clears the animator flag and hides the panel without quitting.
		Assert.False(Open(Buttons.ExitButton, "OpenExit") || Buttons.exitOptionContainer.activeSelf || quit);
		Run("click OnExitYes");
		Assert.True(quit);
	}

	[Fact]
	public void ShopOpensAndClosesTheCustomizePanel () {
		Menu();
		Run("click OnCustomizeButtonClicked");
		Assert.True(Buttons.customizePanel.GetComponent<Animator>().GetBool("OpenShop"));
		Assert.Equal("BACK", Buttons.ShopButton.GetComponentInChildren<Text>().text);
		Run("click OnCustomizeButtonClicked");
		Assert.False(Buttons.customizePanel.GetComponent<Animator>().GetBool("OpenShop"));
		Assert.Equal("SHOP", Buttons.ShopButton.GetComponentInChildren<Text>().text);
		// Each toggle plays the UI sound.
		Assert.Contains("Sound: UI_Sound", log.ToString());
	}

	[Fact]
	public void ResetWipesTheSaveAndDoesNotSignInAgain () {
		PlayerPrefs.SetInt("TotalCoins", 50);
		Menu();
		Run("click OnResetButtonClicked", "click OnResetNo");
		// Choosing No hides the confirmation and leaves the save untouched.
		Assert.False(Buttons.ResetMenu.activeSelf);
		// The user is signed out first, so the last assertion shows that Yes does not sign in
		// again.
		Social.localUser.authenticated = false;
		Run("click OnResetButtonClicked", "click OnResetYes", "wait 0.5");
		Assert.Equal("X 0", Shop.totalCoinsText.text);
		// After 0.5 s the shop shows zero coins and LOGIN is 0, which keeps later menu loads from
		// signing in.
		Assert.Equal(0, PlayerPrefs.GetInt("LOGIN", 1));
		Assert.False(Social.localUser.authenticated);
	}

	[Fact]
	public void HelpShowsEachPageThenHidesThemAll () {
		Menu();
		Run("click OnInfoButtonClicked");
		Assert.True(Buttons.InformationChart.activeSelf);
		Assert.Equal(new[] { true, false, false }, Buttons.infoImage.Select(p => p.activeSelf));
		Run("click OnNextButtonClicked", "click OnNextButtonClicked", "click OnNextButtonClicked");
		// Three Next clicks pass through the three pages and then close the chart.
		Assert.False(Buttons.InformationChart.activeSelf || Buttons.infoImage.Any(p => p.activeSelf));
		Run("click OnInfoButtonClicked");
		// Opening the chart again starts from the first page.
		Assert.Equal(new[] { true, false, false }, Buttons.infoImage.Select(p => p.activeSelf));
	}

	[Fact]
	public void PrivacyPolicyOpensItsAddress () {
		Menu();
		Run("click OnPolicyButtonClicked");
		Assert.Contains("Application.OpenURL https://studio.example/2019/05/privacy-policy.html", log.ToString());
	}

	[Fact]
	public void TheMenuSignsInUnlessLoginIs0AndTheUIsSignInFirst () {
		Menu();
		// With no LOGIN saved, the menu signs in on load.
		Assert.True(PlayGamesControllerScript.isAuthenticated());
		Social.localUser.authenticated = false;
		PlayerPrefs.SetInt("LOGIN", 0);
		Menu();
		Assert.False(PlayGamesControllerScript.isAuthenticated());
		Run("click OnLeaderBoardButtonClicked");
		// The leaderboard button signs in before it shows its UI.
		Assert.True(PlayGamesControllerScript.isAuthenticated());
		Run("click OnAchievementButtonClicked");
		Assert.Contains("Social: leaderboard UI", log.ToString());
		Assert.Contains("Social: achievements UI", log.ToString());
	}

	[Fact]
	public void WatchingAnAdAddsItsRewardToTotalCoins () {
		Menu();
		// Only the menu that is on answers the ad.
		Menu();
		Run("click OnWatchAd");
		// The reward of 10 is added once rather than 20, even though the menu was loaded twice,
		// and input is enabled again after the ad closes.
		Assert.Equal(10, PlayerPrefs.GetInt("TotalCoins", 0));
		Assert.True(AdMobControllerScript.isInputEnabled);
	}

	[Fact]
	public void ShopBrowsesBuysSelectsAndRecoloursPlayers () {
		Menu();
		Run("click OnPlayerLeftButtonClicked");
		// One step left from the first player shows an unbought player that costs 20.
		Assert.Equal("NOT SELECTED\nTAP TO BUY : 20 COINS", Shop.selected_player_text.text);
		Run("click OnPlayerRightButtonClicked", "click OnPlayerRightButtonClicked", "click OnPlayerIconClicked");
		// Two steps right land one step right of the first player. With 0 coins the click buys
		// nothing and APS stays empty.
		Assert.Equal("", PlayerPrefs.GetString("APS", ""));

		PlayerPrefs.SetInt("TotalCoins", 25);
		Run("click OnPlayerIconClicked");
		// 25 minus the price leaves 15, so this player costs 10; the purchase is saved in APS and
		// PlayerIcon selects it.
		Assert.Equal("X 15", Shop.totalCoinsText.text);
		Assert.StartsWith("TTF", PlayerPrefs.GetString("APS", ""));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerIcon", 0));
		Run("click OnPlayerIconClicked");
		// A click on the player that is already selected sets its colour to red.
		Assert.Equal("#FF0000FF", PlayerPrefs.GetString("PlayerColor", ""));
	}

	[Fact]
	public void ShopBuysSelectsAndRecoloursObstacles () {
		PlayerPrefs.SetInt("TotalCoins", 15);
		Menu();
		Run("click OnObsRightButtonClicked", "click OnObsIconClicked", "click OnObsIconClicked");
		Assert.Equal("TT", PlayerPrefs.GetString("AOS", ""));
		Assert.Equal(1, PlayerPrefs.GetInt("ObsIcon", 0));
		// 15 coins are enough to buy the second obstacle; AOS records it, ObsIcon selects it, and
		// the second click colours it red.
		Assert.Equal("#FF0000FF", PlayerPrefs.GetString("ObsColor", ""));
	}
}
