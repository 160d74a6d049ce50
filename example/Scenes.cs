/*
 * Registers a builder for each of the two scenes under its name in SceneManager.builders, so
 * Register has to run before the first LoadScene. Each builder makes the scene's objects with Make
 * and Hidden and wires their fields, with private serialized ones going through Set. Run parses
 * one typed command and advances the frame loop through Host by Frame seconds per frame. Click
 * plays the part of a wired UI button by invoking a public method found by reflection. Status then
 * reads the running scene back: the shop's texts when a CustomizeScript exists, otherwise the
 * camera mechanics' counters and screen positions in pixels.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: builds the game's two scenes in code, as the scene files would hold them, and
// runs the typed commands.
public static class Scenes {

	/// <summary>
	/// Every frame the host runs lasts this long, so "wait 1" runs Math.Round(1 / Frame) = 60
	/// frames. "wait 0.005" rounds to 0 frames yet still counts as a known command.
	/// </summary>
	public const float Frame = 1f / 60;
	public const string Usage = "commands: tap X Y | wait S | click NAME [N] | quit";

	public static void Register () {
		// Tap coordinates are in these pixels, and Camera maps them onto its view. In the level,
		// with orthographicSize 10, half the width spans 10 * 1080 / 2160 = 5 world units.
		Screen.width = 1080;
		Screen.height = 2160;
		SceneManager.builders["MainMenu"] = MainMenu;
		SceneManager.builders["MainLevel"] = MainLevel;
	}

	static GameObject Make (string name, Transform parent, params Type[] components) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	static T Make<T> (string name, Transform parent = null) where T : Component {
		return Make(name, parent, typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// Inactive objects are skipped when the loaded scene is awakened, so their scripts get no
	/// Awake and no frames until something calls SetActive(true) on them.
	/// </summary>
	static GameObject Hidden (string name, Transform parent = null) {
		GameObject go = Make(name, parent);
		go.SetActive(false);
		return go;
	}

	// Sets a field as the scene loader does, private [SerializeField] ones included.
	public static void Set (object target, string field, object value) {
		// GetField returns null for a name the runtime type lacks, including a private field
		// declared only on a base class, and SetValue then throws NullReferenceException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Only non-public fields are searched, which is what Status needs to read private state such
	/// as indexLabel and spriteRenderer_coin.
	/// </summary>
	public static object Get (object target, string field) {
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	static void MainMenu () {
		var buttons = Make<GameButtonManagerScript>("ButtonManager");
		Button MakeButton (string name) => Make(name, null, typeof(Button), typeof(Animator)).GetComponent<Button>();
		buttons.ShopButton = MakeButton("Shop");
		Make<Text>("Label", buttons.ShopButton.transform).text = "SHOP";
		buttons.PlayButton = MakeButton("Play");
		buttons.ExitButton = MakeButton("Exit");
		buttons.ResetButton = MakeButton("Reset");
		buttons.LeaderboardButton = MakeButton("Leaderboard");
		buttons.AchievementButton = MakeButton("Achievement");
		buttons.playOptionContainer = Hidden("PlayOptions");
		buttons.exitOptionContainer = Hidden("ExitOptions");
		buttons.ResetMenu = Hidden("ResetMenu");
		buttons.InformationChart = Hidden("InformationChart");
		// Makes three inactive pages, Page1 to Page3, as children of the inactive
		// InformationChart. A page activated on its own still stays out of the hierarchy's active
		// objects until the chart is active too.
		buttons.infoImage = Enumerable.Range(1, 3).Select(i => Hidden("Page" + i, buttons.InformationChart.transform)).ToArray();

		buttons.customizePanel = Make("CustomizePanel", null, typeof(Animator));
		Transform panel = buttons.customizePanel.transform;
		var shop = Make<CustomizeScript>("Shop", panel);
		shop.totalCoinsText = Make<Text>("TotalCoins", panel);
		shop.color_options = new[] { Color.white, new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
		shop.PlayerImage = Make<Image>("PlayerImage", panel);
		shop.numberOfPlayerSprites = 3;
		// player_price_list and obs_price_list are private fields, hence Set rather than plain
		// assignment.
		Set(shop, "player_price_list", new[] { 10, 20 });
		shop.selected_player_text = Make<Text>("PlayerText", panel);
		shop.ObstacleImage = Make<Image>("ObstacleImage", panel);
		shop.numberOfObstacleSprites = 2;
		Set(shop, "obs_price_list", new[] { 15 });
		Set(shop, "AOS_default", "TF");
		shop.selected_obs_text = Make<Text>("ObstacleText", panel);

		Make<AudioManager>("AudioManager");
		Make<PlayGamesControllerScript>("PlayGames");
		Make<AdMobControllerScript>("AdMob");
	}

	static void MainLevel () {
		var camera = Make<Camera>("Main Camera");
		// Camera.main looks up the MainCamera tag. Size 10 shows 20 world units of height, and z
		// -10 keeps the camera off the z = 0 plane the player is held on.
		camera.gameObject.tag = "MainCamera";
		camera.orthographicSize = 10;
		camera.transform.position = new Vector3(0, 0, -10);
		var mechanics = camera.gameObject.AddComponent<CameraMechanicsScript>();
		// Each edge is a trigger on the Boundary layer, made a child of the camera so it moves
		// with the camera.
		Transform Edge (string name) {
			GameObject edge = Make(name, camera.transform, typeof(BoxCollider2D), typeof(BoundryScript));
			edge.layer = LayerMask.NameToLayer("Boundary");
			edge.GetComponent<BoxCollider2D>().isTrigger = true;
			return edge.transform;
		}
		mechanics.topCollider = Edge("Top");
		mechanics.rightCollider = Edge("Right");
		mechanics.bottomCollider = Edge("Bottom");
		mechanics.leftCollider = Edge("Left");

		GameObject label = Hidden("Label");
		label.AddComponent<TextMesh>();
		// The Base copy is deactivated once built, so it runs no scripts, collides with nothing
		// and is left out of Status. Only its component reference is handed to the camera
		// mechanics.
		GameObject prefab = Platform("Base", label);
		prefab.SetActive(false);
		mechanics.Bases = prefab.GetComponent<BaseMechanicScrpit>();
		// StartBase stays active and is flagged as the start platform before any Awake or Start
		// runs, because builders run while the scene is loading.
		Platform("StartBase", label).GetComponent<BaseMechanicScrpit>().bIsStart = true;

		GameObject player = Make("Player", null, typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(PlayerMechanicsScript));
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");

		Make<GameButtonManagerScript>("ButtonManager");
		Make<AudioManager>("AudioManager");
	}

	/// <summary>
	/// Builds one platform: a trigger circle of radius 1, a disabled coin sprite child, and two
	/// 0.6-unit square obstacle triggers at local x 2.2 and -2.2. At scale 1 an obstacle's centre
	/// is 2.2 from the platform's, against half sizes summing to 1 + 0.3 = 1.3, so an obstacle
	/// never overlaps its own platform.
	/// </summary>
	static GameObject Platform (string name, GameObject label) {
		GameObject platform = Make(name, null, typeof(CircleCollider2D), typeof(BaseMechanicScrpit));
		platform.GetComponent<CircleCollider2D>().isTrigger = true;
		platform.GetComponent<CircleCollider2D>().radius = 1;
		var script = platform.GetComponent<BaseMechanicScrpit>();
		// Every platform in the level gets the same hidden Label object as its textObj.
		script.textObj = label;
		var coin = Make<SpriteRenderer>("Coin", platform.transform);
		coin.enabled = false;
		Set(script, "spriteRenderer_coin", coin);

		var obstacles = new GameObject[2];
		for (int i = 0; i < obstacles.Length; i++) {
			var box = Make<BoxCollider2D>("Obstacle", platform.transform);
			box.isTrigger = true;
			box.size = new Vector2(0.6f, 0.6f);
			box.transform.localPosition = new Vector3(i == 0 ? 2.2f : -2.2f, 0, 0);
			obstacles[i] = box.gameObject;
			obstacles[i].layer = LayerMask.NameToLayer("Obstacle");
			obstacles[i].AddComponent<SpriteRenderer>();
		}
		platform.GetComponent<BaseFeatureScript>().obstacles = obstacles;
		return platform;
	}

	// Runs one typed command; false when it is not known.
	public static bool Run (string line) {
		// Runs of spaces are dropped, so "tap  540   1080" still splits into three words.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float x = 0, y = 0;
		int n = 0;
		// X and Y are screen pixels, so "tap 540 1080" is the screen centre. float.TryParse uses
		// the current culture, so the decimal separator follows it.
		if (words.Length == 3 && words[0] == "tap" && float.TryParse(words[1], out x) && float.TryParse(words[2], out y))
			Host.Tap(new Vector3(x, y, 0), Frame);
		else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out x))
			for (int i = 0; i < Math.Round(x / Frame); i++)
				Host.RunFrame(Frame);
		else if (words.Length >= 2 && words[0] == "click" && (words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out n))
			&& Click(words[1], words.Length == 2 ? new object[0] : new object[] { n }))
			Host.RunFrame(Frame);
		else
			return false;
		return true;
	}

	// What a UI button wired to the method does: calls it on the scene's script that has it.
	static bool Click (string method, object[] args) {
		// Scripts on active objects are searched in the order their objects were created. The
		// first one whose public instance method has this name and as many parameters as given is
		// called, and parameter types are not compared. A name overloaded on one type makes
		// GetMethod throw AmbiguousMatchException.
		foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) {
			MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
			if (info != null && info.GetParameters().Length == args.Length) {
				info.Invoke(script, args);
				return true;
			}
		}
		return false;
	}

	// In the menu TotalCoins and the shop's texts; in the level the score, coins, blocks crossed, the
	// player's and each platform's screen position, with what the platform shows.
	public static string Status () {
		string scene = SceneManager.GetActiveScene().name;
		// Only the menu builds a CustomizeScript, so finding one selects the menu report. Newlines
		// in the texts become spaces to keep the status on one line.
		CustomizeScript shop = UnityEngine.Object.FindObjectsOfType<CustomizeScript>().FirstOrDefault();
		if (shop != null)
			return $"{scene} | TotalCoins {PlayerPrefs.GetInt("TotalCoins", 0)} | shop \"{shop.totalCoinsText.text}\" player \"{shop.selected_player_text.text}\" obstacle \"{shop.selected_obs_text.text}\"".Replace('\n', ' ');
		// Level report: this needs the camera tagged MainCamera carrying CameraMechanicsScript,
		// which MainLevel builds.
		var mechanics = Camera.main.GetComponent<CameraMechanicsScript>();
		GameObject player = GameObject.FindWithTag("Player");
		string status = $"{scene} | score {mechanics.GetScore()} coins {mechanics.GetCoin()} blocks {mechanics.GetBlocksCrossed()} | player {(player == null ? "gone" : Pixels(player.transform.position))} | platforms";
		// Platforms are listed bottom to top by world y. Each shows its indexLabel's text when
		// set, otherwise "coin" while its coin renderer is enabled.
		foreach (BaseMechanicScrpit basePlat in UnityEngine.Object.FindObjectsOfType<BaseMechanicScrpit>().OrderBy(b => b.transform.position.y)) {
			var label = (GameObject)Get(basePlat, "indexLabel");
			var coin = (SpriteRenderer)Get(basePlat, "spriteRenderer_coin");
			status += " " + Pixels(basePlat.transform.position) + (label != null ? " " + label.GetComponent<TextMesh>().text : coin != null && coin.enabled ? " coin" : "");
		}
		return status;
	}

	static string Pixels (Vector3 position) {
		// With the level camera at (0, 0), world (0, 0) gives (540, 1080) and world (5, 10) gives
		// (1080, 2160). Both values are rounded to whole pixels.
		Vector3 p = Camera.main.WorldToScreenPoint(position);
		return $"({p.x:F0}, {p.y:F0})";
	}
}
