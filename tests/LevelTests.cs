/*
 * Drives whole runs of the level scene through Play's helpers. Each test enters the level from the
 * menu with a fixed mode and random seed, taps platforms with Land or Tap, lets time pass with
 * waits, and then checks the score, coins, multiplier, camera height, obstacles and saved values.
 * Platforms are found by their index, so the seed fixes which platforms carry coins, sway or can
 * be reached in one jump, and the tests depend on those layouts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play {

	static BaseMechanicScrpit[] Platforms => UnityEngine.Object.FindObjectsOfType<BaseMechanicScrpit>();

	/// <summary>
	/// A destroyed obstacle stays in the array but compares equal to null under the engine's
	/// equality. Filtering leaves only the live ones, so an empty result means all of them are
	/// gone.
	/// </summary>
	static GameObject[] Obstacles (int index) => Platform(index).GetComponent<BaseFeatureScript>().obstacles.Where(o => o != null).ToArray();

	static GameObject Label (BaseMechanicScrpit platform) => (GameObject)Scenes.Get(platform, "indexLabel");

	static SpriteRenderer Coin (BaseMechanicScrpit platform) => (SpriteRenderer)Scenes.Get(platform, "spriteRenderer_coin");

	/// <summary>
	/// Gives each platform's z rotation in degrees, in the order of the array passed in.
	/// </summary>
	static float[] Angles (BaseMechanicScrpit[] platforms) => platforms.Select(b => b.transform.rotation.eulerAngles.z).ToArray();

	[Fact]
	public void TheLevelStartsOnTheStartPlatformWithPlatformsAbove () {
		Level(2, 2);
		Assert.Equal(2, Mechanics.gameMode);
		Assert.Equal(0, Mechanics.GetScore());
		Assert.Equal(0f, Player.transform.position.y, 3);
		// The start platform sits at 0 and the next two sit 6 and 12 units up, so platforms are
		// spaced 6 apart.
		Assert.Equal(new[] { 0f, 6f, 12f }, Platforms.Select(b => b.transform.position.y).OrderBy(y => y));
		// The edges fit round the view of 10 by 20 units.
		Assert.Equal(6f, Mechanics.rightCollider.position.x - Mechanics.transform.position.x, 3);
		// 6 is one unit past the half-width of 5, and -11 is one unit below the half-height of 10.
		Assert.Equal(-11f, Mechanics.bottomCollider.position.y - Mechanics.transform.position.y, 3);
	}

	[Fact]
	public void ATapLandsThePlayerOnThePlatformAndMovesTheCameraUp () {
		Level(1, 2);
		BaseMechanicScrpit target = Platform(1);
		GameObject label = Label(target);
		Tap(target.transform.position);
		// A second tap while it flies does nothing.
		Run("tap 0 0", "wait 2.5");
		Assert.Equal(target.transform.position, Player.transform.position);
		Assert.Equal(1, Mechanics.GetScore());
		// The label must be gone both through the old reference and through a fresh lookup on the
		// platform.
		Assert.True(label == null && Label(target) == null);
		Assert.Equal(12f, Mechanics.transform.position.y, 1);
		// Landing makes a new platform with index 3 appear above.
		Assert.True(Platform(3) != null);
	}

	[Fact]
	public void PlatformsSpinAndShowACoinOrTheirIndex () {
		Level(1, 2);
		BaseMechanicScrpit[] platforms = Platforms.Where(b => !b.bIsStart).ToArray();
		float[] before = Angles(platforms);
		Run("wait 1");
		for (int i = 0; i < platforms.Length; i++) {
			// Over one second each platform turns by 10 to 20 degrees; the bounds of 9.9 and 20.1
			// let a turn of exactly 10 or 20 pass.
			Assert.InRange(Math.Abs(Angles(platforms)[i] - before[i]), 9.9f, 20.1f);
			// A platform with no coin shows its own index as text.
			if (!Coin(platforms[i]).enabled)
				Assert.Equal(Scenes.Get(platforms[i], "myIndex").ToString(), Label(platforms[i]).GetComponent<TextMesh>().text);
		}
	}

	[Fact]
	public void ObstaclesVanishWhenThePlayerLands () {
		Level(1, 2);
		Land(1);
		Assert.Empty(Obstacles(1));
		// Only platform 1 loses its obstacles; platform 2 keeps both of its obstacles.
		Assert.Equal(2, Obstacles(2).Length);
	}

	[Fact]
	public void InMode2ObstaclesVanishWhenTheTimerRunsOut () {
		Level(2, 2);
		// In mode 2 the start platform has no obstacles.
		Assert.Empty(Obstacles(0));
		Land(1, 2.9f);
		Assert.Equal(2, Obstacles(1).Length);
		Run("wait 0.5");
		// The obstacles are still there 2.9 s after the tap but gone by 3.4 s, so mode 2's timer
		// ends within that window.
		Assert.Empty(Obstacles(1));
	}

	[Fact]
	public void LandingOnACoinCollectsItTimesTheMultiplier () {
		Level(1, 2);
		SpriteRenderer coin = Coin(Platform(2));
		Land(1);
		Land(2);
		// Two quick landings leave the multiplier at 2, as the next test checks, so the single
		// coin on platform 2 counts as 2.
		Assert.Equal(2, Mechanics.GetCoin());
		Assert.True(coin == null);
		Assert.Contains("Sound: CoinCollected", log.ToString());
	}

	[Fact]
	public void AQuickJumpRaisesTheMultiplierAndASlowOneResetsIt () {
		Level(1, 2);
		Land(1);
		Land(2);
		Assert.Equal(2, Player.GetScoreMultiplier());
		// The second landing comes 0.6 s after the first and doubles the multiplier, so the score
		// is 1 for the first landing plus 1 times 2 for the second.
		Assert.Equal(3, Mechanics.GetScore());
		Run("wait 1");
		// A gap of 1.6 s since the last landing is slow enough to reset the multiplier to 1.
		Land(3);
		Assert.Equal(1, Player.GetScoreMultiplier());
	}

	[Fact]
	public void CentredPlatformsSwayAndCarryThePlayer () {
		Level(1, 12);
		for (int i = 1; i <= 7; i++)
			Land(i);
		// A startPos x of 0 marks platform 7 as centred.
		Assert.Equal(0f, ((Vector3)Scenes.Get(Platform(7), "startPos")).x);
		float x = Player.transform.position.x;
		Run("wait 0.3");
		Assert.NotEqual(x, Player.transform.position.x);
		// The player's x changes with the sway but always matches the platform's position, so the
		// platform carries the player.
		Assert.Equal(Platform(7).transform.position, Player.transform.position);
		Land(8);
		Assert.Equal(8, Mechanics.GetBlocksCrossed());
	}

	[Fact]
	public void LandingTwoAheadUnlocksTheDrifterOnlyWhenSignedIn () {
		PlayerPrefs.SetInt("LOGIN", 0);
		Level(1, 39);
		Land(2);
		// Jumping over platform 1 counts as two blocks crossed.
		Assert.Equal(2, Mechanics.GetBlocksCrossed());
		// With LOGIN at 0 the menu does not sign in, and achievements are only recorded while
		// signed in, so none is logged.
		Assert.DoesNotContain("achievement", log.ToString());

		// Resetting the shared counter numbers the second level's platforms from 0 again, so
		// Platform(2) finds the matching platform.
		NewProcess();
		PlayerPrefs.SetInt("LOGIN", 1);
		Level(1, 39);
		Land(2);
		Assert.Contains("Social: achievement YOUR_DRIFTER_ACHIEVEMENT_ID 100", log.ToString());
	}

	[Fact]
	public void PlatformsLeftBelowAreDestroyedAndTheBottomEdgeTurnsSolid () {
		Level(1, 2);
		BaseMechanicScrpit start = Platform(0);
		var bottom = Mechanics.bottomCollider.GetComponent<BoxCollider2D>();
		Land(1, 2.5f);
		Assert.True(bottom.isTrigger);
		Land(2, 2.5f);
		Assert.True(start == null && Platform(1) != null);
		// After one landing the bottom edge is still a trigger. After the second, the start
		// platform is destroyed while platform 1 remains, and the edge turns solid.
		Assert.False(bottom.isTrigger);
	}

	[Fact]
	public void HittingAnObstacleEndsTheRunAndAddsItsCoins () {
		PlayerPrefs.SetInt("TotalCoins", 7);
		Level(1, 2);
		Land(1);
		Land(2);
		// Taps the lowest of platform 3's obstacles so that the jump hits it.
		Tap(Obstacles(3).OrderBy(o => o.transform.position.y).First().transform.position);
		Run("wait 1");
		Assert.Null(Player);
		// The run's 2 coins, from platform 2's coin doubled, are added to the saved 7 to give 9.
		Assert.Equal(9, PlayerPrefs.GetInt("TotalCoins", 0));
		// Every platform is told that the player is gone.
		Assert.All(Platforms, b => Assert.True((bool)Scenes.Get(b, "playerDestroyed")));

		// Both buttons wait while an ad blocks input.
		CameraMechanicsScript run = Mechanics;
		AdMobControllerScript.isInputEnabled = false;
		Run("click OnPlayButtonClicked", "click OnMainMenuButtonClicked");
		Assert.Same(run, Mechanics);
		AdMobControllerScript.isInputEnabled = true;
		Run("click OnPlayButtonClicked");
		// Play reloads the level: a new camera object appears, and the platform numbered 0 is the
		// start again.
		Assert.True(run != Mechanics && Platform(0).bIsStart);
		Run("click OnMainMenuButtonClicked");
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void TheShopsChoicesShowInTheLevel () {
		PlayerPrefs.SetInt("TotalCoins", 25);
		Menu();
		// With 25 coins, the player row takes one step right, a click that buys and selects the
		// item, and a second click that sets it red; the obstacle row does the same.
		Run("click OnPlayerRightButtonClicked", "click OnPlayerIconClicked", "click OnPlayerIconClicked");
		Run("click OnObsRightButtonClicked", "click OnObsIconClicked", "click OnObsIconClicked");
		Level(1, 2);
		foreach (SpriteRenderer sprite in new[] { Player.gameObject, Obstacles(1)[0] }.Select(g => g.GetComponent<SpriteRenderer>())) {
			// Both the player and an obstacle on platform 1 use the sprite whose name ends in 1
			// and are coloured red.
			Assert.EndsWith("1", sprite.sprite.name);
			Assert.Equal("FF0000FF", ColorUtility.ToHtmlStringRGBA(sprite.color));
		}
	}
}
