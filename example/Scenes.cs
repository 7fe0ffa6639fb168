/*
 * Builds the three scenes in code, with one builder per scene name registered with Engine. Engine
 * runs each builder inside LoadScene, while its loading flag drops messages, so OnEnable reaches
 * the new objects only once the build is done. Each builder clears the shown list, creates plain
 * GameObjects through the small helpers and fills the components' public fields. The garage gets
 * eight cars with specs and matching upgrade models, the menu a background, and the race a
 * GameController with cars, tracks and result and HUD UI. Objects are created in order, and that
 * order is the one FindObjectsOfType returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the three scenes that the engine would load, from plain objects with
/// the game's components and the inspector values that their code requires.
/// </summary>
public static class Scenes
{
	// The factory paint of each car, the "default" table of ChangeColor.
	static readonly Color32[] paint = {
		new Color32(197,130,12,255), new Color32(60,0,0,255), new Color32(0,0,0,255), new Color32(83,49,19,255),
		new Color32(201,24,24,255), new Color32(32,73,114,255), new Color32(5,121,234,255), new Color32(161,8,8,255) };
	// The prices that VehicleSelection's dialogs and BuyYes use.
	public static readonly int[] prices = { 0, 5000, 8000, 12000, 15000, 18000, 22000, 28000 };
	/// <summary>Objects whose being shown the screen print reports.</summary>
	public static readonly List<GameObject> shown = new List<GameObject>();

	/// <summary>
	/// Registering again replaces a builder, so the tests can call this once per test. The names
	/// are the ones the host and Application.LoadLevel ask for.
	/// </summary>
	public static void Register()
	{
		Engine.AddScene("VehicleSelection", BuildGarage);
		Engine.AddScene("Main", BuildMenu);
		Engine.AddScene("Level1", BuildRace);
	}

	/// <summary>
	/// The object is parented before SetActive, so activeInHierarchy already accounts for the
	/// parent when the state is set.
	/// </summary>
	static GameObject Obj(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The object is also recorded for Program.Print, which reports the recorded objects that are
	/// active.
	/// </summary>
	static Transform Shown(string name, Transform parent, bool active)
	{
		GameObject go = Obj(name, parent, active);
		shown.Add(go);
		return go.transform;
	}

	static Text Label(string name, Transform parent, string text = "", bool active = true)
	{
		Text label = Obj(name, parent, active).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button Press(string name, Transform parent, bool active = true)
	{
		return Obj(name, parent, active).AddComponent<Button>();
	}

	/// <summary>
	/// Each call makes eight new materials, so colours set on one build's materials are gone after
	/// a reload.
	/// </summary>
	static Material[] Paint()
	{
		Material[] mats = new Material[8];
		for (int i = 0; i < 8; i++)
			mats[i] = new Material { name = "Car" + i, color = paint[i] };
		return mats;
	}

	static void BuildGarage()
	{
		// The list is static and outlives a scene, so it is emptied before each build.
		shown.Clear();
		VehicleSelection vs = Obj("Garage", null).AddComponent<VehicleSelection>();
		// The garage's sound clips are played through this AudioSource.
		vs.gameObject.AddComponent<AudioSource>();
		vs.upgrade = new AudioClip { name = "upgrade" };
		vs.error = new AudioClip { name = "error" };
		vs.bodyMat = Paint();
		vs.tireMat = new Material { name = "Rims" };

		Transform ui = Obj("Canvas", null).transform;
		vs.youHave = Label("YouHave", ui);
		vs.price = Label("Price", ui);
		vs.left = Press("LeftArrow", ui).transform;
		// The left arrow starts disabled because the first car shown is car 0.
		vs.left.GetComponent<Button>().interactable = false;
		vs.right = Press("RightArrow", ui).transform;
		vs.bodyColorPanal = Shown("BodyColorPanal", ui, false);
		vs.diskColorPanal = Shown("DiskColorPanal", ui, false);
		vs.upgradePanal = Shown("UpgradePanal", ui, false);
		// Each panel gets an Animation; its Play prints lines such as "animation: BodyColorPanal
		// specs".
		foreach (Transform panel in new[] { vs.bodyColorPanal, vs.diskColorPanal, vs.upgradePanal })
			panel.gameObject.AddComponent<Animation>();
		// One row an upgrade, each a level text and a cost text.
		Transform rows = Obj("Rows", vs.upgradePanal).transform;
		// The rows produce texts named EngineLevel, EngineCost, NitroLevel and so on, which the
		// tests read by name.
		foreach (string row in new[] { "Engine", "Nitro", "Handle", "Speed" })
		{
			Transform r = Obj(row, rows).transform;
			Label(row + "Level", r);
			Label(row + "Cost", r);
		}
		vs.bodyGlow = Shown("BodyGlow", ui, false);
		vs.diskGlow = Shown("DiskGlow", ui, false);
		vs.upgradeGlow = Shown("UpgradeGlow", ui, false);
		vs.buyDailog = Shown("BuyDailog", ui, false);
		vs.noMoneyDailog = Shown("NoMoneyDailog", ui, false);
		// The tests expect RaceButton, one of these four, to stop being interactable while the
		// no-money dialog is up.
		vs.buyDisable = new[] { Press("BodyColorButton", ui).transform, Press("DiskColorButton", ui).transform,
			Press("UpgradeButton", ui).transform, Press("RaceButton", ui).transform };
		Button buy = Press("BuyButton", ui);
		vs.lockImage = Shown("Lock", ui, false);
		vs.loading = Shown("Loading", ui, false);
		Shown("WelbeVel_banner", ui, true);

		vs.cars = Obj("Cars", null).transform;
		vs.Upgradecars = Obj("UpgradeCars", null).transform;
		for (int i = 0; i < 8; i++)
		{
			// Only Car0 starts active, so the garage opens on car 0.
			CarSpecs specs = Obj("Car" + i, vs.cars, i == 0).AddComponent<CarSpecs>();
			specs.top = Obj("Top", specs.transform).transform;
			specs.handle = Obj("Handle", specs.transform).transform;
			specs.accel = Obj("Accel", specs.transform).transform;
			specs.price = vs.price;
			specs.upgradePannal = rows;
			specs.lockImage = vs.lockImage;
			specs.buyButton = buy;
			specs.carNumb = i;
			// The values stay within 0..1. Car 3 gets top 0.71, handling 0.75 and acceleration
			// 0.64; car 7 gets 0.99, 0.55 and 0.96.
			specs.topValue = 0.5f + 0.07f * i;
			specs.handleValue = 0.9f - 0.05f * i;
			specs.accelValue = 0.4f + 0.08f * i;
			// The specs share the scene's price text and lock image, and each car takes its own
			// price by index.
			specs.priceValue = prices[i];

			GameObject model = Obj("UpgradeCar" + i, vs.Upgradecars);
			EVP.VehicleController controller = model.AddComponent<EVP.VehicleController>();
			// For car 7 this gives drive force 3750, top speed 44 and, on the next line, nitro 54.
			controller.maxDriveForce = 2000 + 250 * i;
			controller.maxSpeedForward = 30 + 2 * i;
			model.AddComponent<VehicleNitro>().maxVelocity = 40 + 2 * i;
		}
	}

	static void BuildMenu()
	{
		shown.Clear();
		Its its = Obj("Menu", null).AddComponent<Its>();
		// The background starts hidden and is recorded for the print.
		its.bg = Shown("bg", its.transform, false).gameObject;
	}

	// A car that waits, kinematic and with its Waypoints disabled, for the release.
	static GameObject Car(string name, Transform parent)
	{
		// The car starts inactive. Its disabled Waypoints gets no Update even after activation
		// until it is enabled.
		GameObject car = Obj(name, parent, false);
		car.AddComponent<Waypoints>().enabled = false;
		car.AddComponent<Rigidbody>().isKinematic = true;
		return car;
	}

	static void BuildRace()
	{
		shown.Clear();
		GameController gc = Obj("GameController", null).AddComponent<GameController>();
		gc.carmaterial = Paint();
		gc.wheelmaterial = new Material { name = "Wheels" };
		Transform holder = Obj("Vehicals", null).transform;
		holder.gameObject.tag = "Vehicals";
		for (int i = 0; i < 8; i++)
			Car("Car" + i, holder).tag = "Player";
		gc.enemyVehical = new Transform[3];
		for (int i = 0; i < 3; i++)
			gc.enemyVehical[i] = Car("Rival" + i, null).transform;

		// Five rectangular loops round the origin, 240 to 320 units long. The cars start side by
		// side on the straight from the last waypoint to the first.
		gc.track = Obj("Tracks", null).transform;
		gc.startPos = Obj("StartPositions", null).transform;
		gc.map = Obj("Maps", null).transform;
		for (int t = 0; t < 5; t++)
		{
			// Track t is 2w wide and 2d deep. Track 0 (w 40) is 2*(80+40) = 240 units round; track
			// 4 (w 60) is 320.
			float w = 40 + 5 * t, d = 20;
			Transform track = Shown("Track" + t, gc.track, false);
			// The last corner (-w,0,-d) and the first (w,0,-d) lie on the line z = -d, which forms
			// the start straight.
			Vector3[] corners = { new Vector3(w, 0, -d), new Vector3(w, 0, d), new Vector3(-w, 0, d), new Vector3(-w, 0, -d) };
			for (int c = 0; c < 4; c++)
				Obj("Waypoint" + c, track).transform.position = corners[c];
			Transform start = Obj("Start" + t, gc.startPos).transform;
			for (int s = 0; s < 4; s++)
				Obj("Slot" + s, start).transform.position = new Vector3(0, 0, -d - 3 + 2 * s);
			Shown("Map" + t, gc.map, false);
		}

		Transform canvas = Obj("Canvas", null).transform;
		gc.raceText = Label("RaceText", canvas);
		// The result rows: place, name and time, then the two buttons and the earnings.
		gc.gameOver = Shown("Results", canvas, false);
		for (int p = 1; p <= 4; p++)
		{
			// The place labels read "1" to "4" and, like the name and time labels, start hidden.
			Label("Place" + p, gc.gameOver, p.ToString(), false);
			Label("Name" + p, gc.gameOver, "", false);
			Label("Time" + p, gc.gameOver, "", false);
		}
		Press("MenuButton", gc.gameOver, false);
		Press("RestartButton", gc.gameOver, false);
		Label("EarningsText", Obj("Earnings", gc.gameOver, false).transform);
		// The canvas's other images, blank here; the HUD is its child 11.
		for (int i = 2; i < 11; i++)
			Obj("Image" + i, canvas);
		Transform hud = Shown("HUD", canvas, true);
		gc.posText = Label("PosText", hud);
		gc.timestart = Label("Clock", hud).transform;
		// The clock's timer starts disabled, so the race time stays still until the release.
		gc.timestart.gameObject.AddComponent<timer>().enabled = false;
		gc.nitro = Press("NitroButton", hud, false);
		gc.reset = Press("ResetButton", hud, false);
		// The nitro and reset buttons are made with Press, which does not record them, so they are
		// added to the print list here.
		shown.Add(gc.nitro.gameObject);
		shown.Add(gc.reset.gameObject);
		Shown("MapCamera", null, true);
	}
}
