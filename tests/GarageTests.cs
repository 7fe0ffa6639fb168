/*
 * Xunit tests of the garage and menu scenes that Scenes builds. Before each test, SceneTest's
 * constructor empties PlayerPrefs, clears GameController.restartFlag, sends console output to log
 * and registers the scenes. Tests open a scene with one frame, call VehicleSelection's button
 * methods directly and look objects up by name. They check texts, active states, PlayerPrefs
 * values and the printed sound and animation lines. Parallel runs are off because the engine,
 * PlayerPrefs and Console are static and shared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Opens the scenes that the example builds, with no saved progress, and plays them through the
/// stand-in's frame loop.
/// </summary>
public abstract class SceneTest
{
	protected readonly StringWriter log = new StringWriter();

	protected SceneTest()
	{
		// PlayerPrefs are static and survive between tests, so each test starts with none saved.
		PlayerPrefs.DeleteAll();
		GameController.restartFlag = false;
		Console.SetOut(log);
		Scenes.Register();
	}

	protected static T Open<T>(string scene) where T : Object
	{
		Engine.LoadScene(scene);
		// One frame runs Start, so the returned behaviour has already read PlayerPrefs and set up
		// its UI.
		Engine.Frame();
		return Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Searches all objects, inactive ones included, and returns the first created with that name;
	/// LINQ First throws if there is none.
	/// </summary>
	protected static GameObject Get(string name) => Engine.objects.First(o => o.name == name);
	/// <summary>
	/// A child of a hidden panel counts as hidden, because activeInHierarchy includes the parents.
	/// </summary>
	protected static bool Shown(string name) => Get(name).activeInHierarchy;
	protected static string TextOf(string name) => Get(name).GetComponent<Text>().text;
	protected static bool Interactable(string name) => Get(name).GetComponent<Button>().interactable;

	protected static void RunUntil(Func<bool> done)
	{
		// The cap is 20000 frames, 400 simulated seconds, after which it returns whether or not
		// done holds.
		for (int n = 0; n < 20000 && !done(); n++)
			Engine.Frame();
	}
}

public class GarageTests : SceneTest
{
	[Fact]
	public void OpeningTheGarageSetsTheRimsBalanceAndOwnsCarZero()
	{
		// Values saved before Open are the ones the garage reads at its first frame.
		PlayerPrefs.SetInt("TotalEarning", 7000);
		PlayerPrefs.SetInt("selectedDisk", 4);
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		Assert.Equal((Color)new Color32(161, 63, 0, 255), vs.tireMat.GetColor("_ReflectColor"));
		Assert.Equal("$7000", vs.youHave.text);
		Assert.Contains("analytics: screen Vehicle Selection", log.ToString());
		// Car 0 is owned after opening even though the prefs started empty.
		Assert.Equal(1, PlayerPrefs.GetInt("car0"));
	}

	[Fact]
	public void EachCarEntryShowsOwnedOrPriceLockAndUpgradeRows()
	{
		PlayerPrefs.SetInt("car2", 1);
		PlayerPrefs.SetInt("LvlEngine2", 10);
		PlayerPrefs.SetInt("LvlSpeed2", 3);
		PlayerPrefs.SetInt("priceSpeed2", 3000);
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		// Each pass checks the car on display, then moves one car right. Car 2 is owned through
		// prefs and shows its saved levels; engine level 10 reads "Max".
		for (int i = 0; i < 8; i++)
		{
			bool owned = i == 0 || i == 2;
			Assert.Equal(owned ? "Owned" : "$" + Scenes.prices[i], vs.price.text);
			Assert.Equal(!owned, Shown("Lock"));
			Assert.Equal(!owned, Interactable("BuyButton"));
			CarSpecs specs = vs.cars.GetChild(i).GetComponent<CarSpecs>();
			// The acceleration bar's x scale is the car's accelValue.
			Assert.Equal(specs.accelValue, specs.accel.localScale.x);
			Assert.Equal(i == 2 ? "Max" : "$0", TextOf("EngineCost"));
			Assert.Equal(i == 2 ? "Lvl 3" : "Lvl 0", TextOf("SpeedLevel"));
			Assert.Equal(i == 2 ? "$3000" : "$0", TextOf("SpeedCost"));
			vs.rightButton();
		}
	}

	[Fact]
	public void ArrowsBrowseTheCarsAndStopAtTheEnds()
	{
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		// Pressing left on the first car leaves car 0 on display.
		vs.LeftButton();
		Assert.True(Shown("Car0"));
		// Eight presses from car 0 go one past the last car, yet car 7 stays and exactly one car
		// is active.
		for (int i = 0; i < 8; i++)
			vs.rightButton();
		Assert.True(Shown("Car7"));
		Assert.Single(Enumerable.Range(0, 8), i => vs.cars.GetChild(i).gameObject.activeSelf);
		Assert.False(Interactable("RightArrow"));
		Assert.True(Interactable("LeftArrow"));
		for (int i = 0; i < 8; i++)
			vs.LeftButton();
		Assert.True(Shown("Car0"));
		Assert.False(Interactable("LeftArrow"));
		Assert.True(Interactable("RightArrow"));
	}

	[Fact]
	public void PanelsToggleAndCloseEachOther()
	{
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		vs.BodyColor();
		Assert.True(Shown("BodyColorPanal") && Shown("BodyGlow"));
		Assert.False(Shown("LeftArrow") || Shown("RightArrow"));
		vs.DiskColor();
		Assert.False(Shown("BodyColorPanal") || Shown("BodyGlow"));
		Assert.True(Shown("DiskColorPanal") && Shown("DiskGlow"));
		vs.DiskColor();
		Assert.False(Shown("DiskGlow"));
		Assert.True(Shown("LeftArrow") && Shown("RightArrow"));
		vs.Upgrade();
		Assert.True(Shown("UpgradePanal") && Shown("UpgradeGlow"));
		// Opening a panel plays "specs" and closing it plays "specsBack". Switching from body to
		// rim colour plays only the rim panel's "specs".
		Assert.Contains("animation: BodyColorPanal specs\nanimation: DiskColorPanal specs\nanimation: DiskColorPanal specsBack\nanimation: UpgradePanal specs", log.ToString().Replace("\r", ""));
	}

	[Fact]
	public void PaintAndDefaultPaintOfEachCar()
	{
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		// The factory colours are captured before any change, to compare against after "default".
		Color[] factory = vs.bodyMat.Select(m => m.color).ToArray();
		vs.ChangeColor("blue");
		Assert.Equal(Color.blue, vs.bodyMat[0].color);
		Assert.Equal(1, PlayerPrefs.GetInt("selectedColor"));
		for (int i = 0; i < 8; i++)
		{
			vs.ChangeColor("orange");
			vs.ChangeColor("default");
			Assert.Equal(factory[i], vs.bodyMat[i].color);
			vs.rightButton();
		}
		// After "default" on the last car the saved colour index is 5, where "blue" saved 1.
		Assert.Equal(5, PlayerPrefs.GetInt("selectedColor"));
	}

	[Fact]
	public void RimColour()
	{
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		vs.ChangeColorDisk("green");
		Assert.Equal(Color.green, vs.tireMat.GetColor("_ReflectColor"));
		Assert.Equal(2, PlayerPrefs.GetInt("selectedDisk"));
	}

	[Fact]
	public void BuyingEachCarNeedsItsPrice()
	{
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		for (int i = 1; i < 8; i++)
		{
			vs.rightButton();
			Assert.Equal("$" + Scenes.prices[i], vs.price.text);
			// One dollar short shows the no-money dialog and locks the race button; BuyNo undoes
			// both.
			PlayerPrefs.SetInt("TotalEarning", Scenes.prices[i] - 1);
			vs.BuyDailog();
			Assert.True(Shown("NoMoneyDailog"));
			Assert.False(Shown("BuyDailog") || Interactable("RaceButton"));
			vs.BuyNo();
			Assert.False(Shown("NoMoneyDailog"));
			Assert.True(Interactable("RaceButton"));

			PlayerPrefs.SetInt("TotalEarning", Scenes.prices[i]);
			// On a car not owned, G0 opens the buy dialog instead of starting the race.
			vs.G0();
			Assert.True(Shown("BuyDailog"));
			vs.BuyYes();
			Assert.Equal(0, PlayerPrefs.GetInt("TotalEarning"));
			Assert.Equal(1, PlayerPrefs.GetInt("car" + i));
			Assert.Equal("Owned", vs.price.text);
			Assert.False(Shown("BuyDailog") || Shown("Lock"));
		}
	}

	[Fact]
	public void UpgradesChargeRaiseThePriceAndStopAtMax()
	{
		PlayerPrefs.SetInt("TotalEarning", 100000);
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		EVP.VehicleController car = vs.Upgradecars.GetChild(0).GetComponent<EVP.VehicleController>();
		VehicleNitro nitro = vs.Upgradecars.GetChild(0).GetComponent<VehicleNitro>();
		float force = car.maxDriveForce, top = car.maxSpeedForward, boost = nitro.maxVelocity;
		// Ten presses succeed and the eleventh plays the error sound. Force rises 500 a level,
		// 5000 in all. The 45000 spent is 0 + 1000 + … + 9000, in line with the $0 first cost and
		// the $1000 second cost asserted elsewhere.
		for (int n = 0; n < 11; n++)
			vs.EngineUpgrade();
		Assert.Equal(force + 5000, car.maxDriveForce);
		Assert.Equal(100000 - 45000, PlayerPrefs.GetInt("TotalEarning"));
		Assert.Equal("Lvl 10", TextOf("EngineLevel"));
		Assert.Equal("Max", TextOf("EngineCost"));
		Assert.EndsWith("sound: upgrade\nsound: error", log.ToString().Replace("\r", "").Trim());

		vs.NitroUpgrade();
		vs.HandlingUpgrade();
		vs.SpeedUpgrade();
		Assert.Equal(boost + 1, nitro.maxVelocity);
		Assert.Equal(top + 1, car.maxSpeedForward);
		Assert.Equal("Lvl 1", TextOf("HandleLevel"));
		Assert.Equal("$1000", TextOf("SpeedCost"));

		// At 999 the second nitro level is refused and nothing is charged. Car 1 is not owned, and
		// its handling upgrade is refused too.
		PlayerPrefs.SetInt("TotalEarning", 999);
		vs.NitroUpgrade();
		Assert.Equal(1, PlayerPrefs.GetInt("LvlNitro0"));
		Assert.Equal(999, PlayerPrefs.GetInt("TotalEarning"));
		vs.rightButton();
		vs.HandlingUpgrade();
		Assert.Equal(0, PlayerPrefs.GetInt("LvlHandle1"));
		Assert.EndsWith("sound: error\nsound: error", log.ToString().Replace("\r", "").Trim());
	}

	[Fact]
	public void G0OnTheFirstCarSavesTheChoiceAndLoadsTheRace()
	{
		VehicleSelection vs = Open<VehicleSelection>("VehicleSelection");
		// G0 on the owned car 0 shows the loading screen and saves colour 5. Run(1.9) is 95 frames
		// and Run(0.1) 5 more, so the race loads between 1.9 and 2.0 s later.
		vs.G0();
		Assert.True(Shown("Loading"));
		Assert.False(Shown("WelbeVel_banner"));
		Assert.Equal(5, PlayerPrefs.GetInt("selectedColor"));
		Engine.Run(1.9f);
		Assert.Equal("VehicleSelection", Engine.scene);
		Engine.Run(0.1f);
		Assert.Equal("Level1", Engine.scene);
	}

	[Fact]
	public void EscapeGoesBackToTheMenu()
	{
		Open<VehicleSelection>("VehicleSelection");
		Engine.Press(KeyCode.Escape);
		// A second press in a row holds the key, so GetKeyDown is true on the first frame only and
		// Escape acts once.
		Engine.Press(KeyCode.Escape);
		Assert.True(Shown("Loading"));
		Assert.DoesNotContain("Exception", log.ToString());
		Engine.Run(2);
		Assert.Equal("Main", Engine.scene);
	}

	[Fact]
	public void TheMenuShowsItsBackgroundOnTheFirstLaunchOnly()
	{
		Open<Its>("Main");
		Assert.True(Shown("bg"));
		// A second load of the menu within the same test leaves the background hidden.
		Open<Its>("Main");
		Assert.False(Shown("bg"));
	}
}
