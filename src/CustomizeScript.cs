/*
 * Drives the shop panel where the player picks, buys and colours the player and obstacle sprites.
 * Awake loads the sprites from Resources, then reads the saved coin total, selection, colour and
 * unlock string for each group from PlayerPrefs. Left and right buttons move through the sprites
 * and wrap around; tapping the shown sprite cycles its colour if it is unlocked, or tries to buy
 * it. Unlocked sprites are saved as the choice as soon as they are shown, and colours are stored
 * both as an index and as a "#RRGGBBAA" string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizeScript : MonoBehaviour {

	const string preText = "X ";

	public Text totalCoinsText;

	public Color[] color_options;

	[Header ("PLAYER OPTIONS")]
	public Image PlayerImage;
	int player_currentColor;
	public int numberOfPlayerSprites = 1;
	Sprite[] playerSprites;
	char[] unlocked_player_sprite;
	int current_player_index;
	[SerializeField]int[] player_price_list;
	/// <summary>
	/// One character per player sprite, where 'T' means unlocked; by default only sprite 0 is
	/// unlocked.
	/// </summary>
	[SerializeField] string APS_default = "TFFFFFFFFFFFFF";
	public Text selected_player_text;

	[Space]

	[Header ("OBSTACLE OPTIONS")]
	public Image ObstacleImage;
	int obs_currentColor;
	public int numberOfObstacleSprites = 1;
	Sprite[] obsSprites;
	char[] unlocked_obs_sprite;
	int current_obs_index;
    /// <summary>
    /// Prices are looked up at the sprite index minus one, so obstacle sprite 3 costs
    /// obs_price_list[2].
    /// </summary>
    [SerializeField]int[] obs_price_list;
	[SerializeField] string AOS_default = "T";
	public Text selected_obs_text;

	void Awake () {
		totalCoinsText.text = preText + PlayerPrefs.GetInt("TotalCoins", 0).ToString();

		playerSprites = new Sprite[numberOfPlayerSprites];

		for (int i = 0; i < numberOfPlayerSprites; i++) {
			// Sprites must be named Player0, Player1 and so on, up to numberOfPlayerSprites - 1.
			playerSprites [i] = Resources.Load<Sprite> ("Player" + i.ToString());
		}

		current_player_index = PlayerPrefs.GetInt ("PlayerIcon", 0);

		PlayerImage.sprite = playerSprites [current_player_index];

		unlocked_player_sprite = PlayerPrefs.GetString ("APS", APS_default).ToCharArray ();

		player_currentColor = PlayerPrefs.GetInt ("Player_CurrentColor", 0);

		PlayerImage.color = color_options [player_currentColor];

		obsSprites = new Sprite[numberOfObstacleSprites];

		for (int i = 0; i < numberOfObstacleSprites; i++) {
			obsSprites [i] = Resources.Load<Sprite> ("Obs_" + i.ToString());
		}

		current_obs_index = PlayerPrefs.GetInt ("ObsIcon", 0);

		ObstacleImage.sprite = obsSprites [current_obs_index];

		unlocked_obs_sprite = PlayerPrefs.GetString ("AOS", AOS_default).ToCharArray ();

		obs_currentColor = PlayerPrefs.GetInt ("Obs_CurrentColor", 0);

		ObstacleImage.color = color_options [obs_currentColor];
	}

	public void OnPlayerRightButtonClicked () {
		// Moving right from the last sprite wraps to sprite 0; the left button wraps the other
		// way.
		if (current_player_index == numberOfPlayerSprites - 1)
		{
			current_player_index = 0;
		}
		else {
			current_player_index ++;
		}

		UpdatePlayerSprite ();
	}

	public void OnPlayerLeftButtonClicked () {
		if (current_player_index == 0) {
			current_player_index = numberOfPlayerSprites - 1;
		}
		else {
			current_player_index --;
		}

		UpdatePlayerSprite ();
	}

	void UpdatePlayerSprite () {
		PlayerImage.sprite = playerSprites [current_player_index];

		if (unlocked_player_sprite [current_player_index] == 'T') {
			if(selected_player_text != null)
				selected_player_text.text = "CURRENTLY SELECTED";

			// Only an unlocked sprite becomes the saved choice; browsing past a locked one keeps
			// the previous choice.
			PlayerPrefs.SetInt ("PlayerIcon", current_player_index);
		}
		else if(selected_player_text != null){
			selected_player_text.text = "NOT SELECTED\nTAP TO BUY : " + player_price_list[current_player_index-1].ToString() + " COINS";
		}
	}

	public void OnPlayerIconClicked () {
		if (unlocked_player_sprite [current_player_index] == 'T') {
			
			// Colours cycle through color_options and wrap to the first after the last.
			if (player_currentColor == (color_options.Length-1)) {
				player_currentColor = 0;
			} else {
				player_currentColor++;
			}

			UpdatePlayerColor ();
		}
		else {
			PurchasePlayerIcon();
		}
	}

	void UpdatePlayerColor () {
		PlayerPrefs.SetInt ("Player_CurrentColor", player_currentColor);

		PlayerImage.color = color_options [player_currentColor];

		// Besides the index, the colour is stored as a hex string such as "#FF0000FF".
		PlayerPrefs.SetString("PlayerColor", "#" + ColorUtility.ToHtmlStringRGBA(color_options [player_currentColor]));
	}

	void PurchasePlayerIcon () {
		int coins_total = PlayerPrefs.GetInt ("TotalCoins", 0);

		// With too few coins nothing happens and no message is shown.
		if (coins_total >= player_price_list [current_player_index-1]) {
			coins_total = coins_total-player_price_list [current_player_index-1];

			PlayerPrefs.SetInt("TotalCoins", coins_total);

			if (totalCoinsText != null)
				totalCoinsText.text = preText + coins_total.ToString ();
			

			unlocked_player_sprite [current_player_index] = 'T';

			// The unlock string is saved whole, so the new 'T' is kept after a restart.
			PlayerPrefs.SetString ("APS", new string (unlocked_player_sprite));

			selected_player_text.text = "CURRENTLY SELECTED";

			PlayerPrefs.SetInt ("PlayerIcon", current_player_index);
		}
	}

	public void OnObsRightButtonClicked () {
		if (current_obs_index == numberOfObstacleSprites - 1)
		{
			current_obs_index = 0;
		}
		else {
			current_obs_index ++;
		}

		UpdateObsSprite ();
	}

	public void OnObsLeftButtonClicked () {
		if (current_obs_index == 0) {
			current_obs_index = numberOfObstacleSprites - 1;
		}
		else {
			current_obs_index --;
		}

		UpdateObsSprite ();
	}

	void UpdateObsSprite () {
		ObstacleImage.sprite = obsSprites [current_obs_index];

		// Same rule as the player sprites: only an unlocked obstacle sprite is saved as the
		// choice.
		if (unlocked_obs_sprite [current_obs_index] == 'T') {
			if(selected_obs_text != null)
				selected_obs_text.text = "CURRENTLY SELECTED";

			PlayerPrefs.SetInt ("ObsIcon", current_obs_index);
		}
		else if(selected_obs_text != null){
			selected_obs_text.text = "NOT SELECTED\nTAP TO BUY : " + obs_price_list[current_obs_index-1].ToString() + " COINS";
		}
	}

	public void OnObsIconClicked () {
		if (unlocked_obs_sprite [current_obs_index] == 'T') {
			if (obs_currentColor == (color_options.Length-1)) {
				obs_currentColor = 0;
			} else {
				obs_currentColor++;
			}

			UpdateObsColor ();
		}
		else {
			PurchaseObsIcon();
		}
	}

	void UpdateObsColor () {
		PlayerPrefs.SetInt ("Obs_CurrentColor", obs_currentColor);

		ObstacleImage.color = color_options [obs_currentColor];

		PlayerPrefs.SetString("ObsColor", "#" + ColorUtility.ToHtmlStringRGBA(color_options [obs_currentColor]));
	}

	/// <summary>
	/// Same steps as PurchasePlayerIcon: take the price from the saved total, mark the sprite 'T',
	/// save the unlock string and select the sprite.
	/// </summary>
	void PurchaseObsIcon () {
		int coins_total = PlayerPrefs.GetInt ("TotalCoins", 0);

		if (coins_total >= obs_price_list [current_obs_index-1]) {
			coins_total = coins_total - obs_price_list [current_obs_index-1];

			PlayerPrefs.SetInt("TotalCoins", coins_total);

			if (totalCoinsText != null)
				totalCoinsText.text = preText + coins_total.ToString ();


			unlocked_obs_sprite [current_obs_index] = 'T';

			PlayerPrefs.SetString ("AOS", new string (unlocked_obs_sprite));

			selected_obs_text.text = "CURRENTLY SELECTED";

			PlayerPrefs.SetInt ("ObsIcon", current_obs_index);
		}
	}
}
