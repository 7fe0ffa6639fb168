/*
 * Drives the racing scene through a scene-test harness. Each test opens Level1, advances simulated
 * time with Engine.Run or RunUntil, and then reads the state of GameController, the Waypoints
 * drivers and the UI texts. The tests share state through PlayerPrefs and through static
 * GameController fields such as levelNumb and restartFlag, so any preference a test depends on is
 * set before the scene opens.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RaceTests : SceneTest
{
	/// <summary>
	/// Rivals and the player both carry a Waypoints component, so this one lookup serves every
	/// driver name.
	/// </summary>
	static Waypoints Driver(string name) => Get(name).GetComponent<Waypoints>();

	[Fact]
	public void SetUpPlacesTheChosenCarInItsPaintOnATrackWithThreeRivals()
	{
		// Both car keys are set to 2 so that Car2 is expected whichever key the setup reads. The
		// colour index 1 and disk index 3 are expected to give the blue body and the yellow wheel
		// reflection checked below.
		PlayerPrefs.SetInt("selectedcar", 2);
		PlayerPrefs.SetInt("Vehicle", 2);
		PlayerPrefs.SetInt("selectedColor", 1);
		PlayerPrefs.SetInt("selectedDisk", 3);
		GameController gc = Open<GameController>("Level1");
		int level = GameController.levelNumb;
		GameObject car = GameObject.FindGameObjectWithTag("Player");
		Assert.Equal("Car2", car.name);
		Assert.Equal(gc.startPos.GetChild(level).GetChild(3).position, car.transform.position);
		Assert.Equal(Color.blue, gc.carmaterial[2].color);
		Assert.Equal(Color.yellow, gc.wheelmaterial.GetColor("_ReflectColor"));
		Assert.True(gc.track.GetChild(level).gameObject.activeSelf);
		// Ten laps of the example's rectangle, 4 * (60 + 5 * level) long.
		Assert.Equal(40 * (60 + 5 * level), gc.totalDistance, 3);
		// Only cloned Waypoints are kept, so the player's own component is left out. Sorting by
		// speed makes the check independent of spawn order: the slowest rival, at 16, waits 5.
		var pairs = Object.FindObjectsOfType<Waypoints>().Where(w => w.name.EndsWith("(Clone)")).Select(w => (w.speed, w.stopW8)).OrderBy(p => p.speed);
		Assert.Equal(new[] { (16f, 5f), (19f, 4f), (21f, 3f) }, pairs);

		// With restartFlag set, reopening the scene must keep the same level number every time.
		GameController.restartFlag = true;
		for (int n = 0; n < 5; n++)
		{
			Open<GameController>("Level1");
			Assert.Equal(level, GameController.levelNumb);
		}
	}

	[Fact]
	public void CountdownThenReleaseAndTheClock()
	{
		GameController gc = Open<GameController>("Level1");
		// Each countdown step lasts one simulated second, and nitro stays hidden until GO! has
		// passed.
		foreach (string shown in new[] { "3", "2", "1", "GO!" })
		{
			Assert.Equal(shown, gc.raceText.text);
			Assert.False(gc.nitro.gameObject.activeSelf);
			Engine.Run(1);
		}
		Assert.False(gc.raceText.gameObject.activeSelf);
		Assert.True(gc.nitro.gameObject.activeSelf && gc.reset.gameObject.activeSelf);
		foreach (string name in new[] { "Jhony", "Lee", "Brandon", "Player" })
		{
			Assert.True(Driver(name).enabled);
			Assert.False(Get(name).GetComponent<Rigidbody>().isKinematic);
		}
		// The clock counts from the release, not from the scene opening. It shows 65.1 s as 1:05,
		// where counting from the opening would give 1:09.
		Engine.Run(65.1f);
		Assert.Equal("1:05", TextOf("Clock"));
	}

	[Fact]
	public void ARivalWaitsStopW8ThenDrivesFromWaypointToWaypointAndCountsLaps()
	{
		GameController gc = Open<GameController>("Level1");
		Engine.Run(4);
		// After the 4 s countdown, this rival waits another 5 s. It is still at its start at 4.9
		// s, and one second later it has covered about its speed of 16, within a 20% margin.
		Waypoints w = Object.FindObjectsOfType<Waypoints>().First(x => x.stopW8 == 5);
		Vector3 start = w.transform.position;
		float ahead = w.DistanceFromNextWayPoint();
		Assert.Equal(Vector3.Distance(start, gc.track.GetChild(GameController.levelNumb).GetChild(0).position), ahead, 3);
		Engine.Run(4.9f);
		Assert.Equal(start, w.transform.position);
		Engine.Run(1);
		Assert.InRange(w.distanceTravelCar(), 16 * 0.8f, 16 * 1.2f);
		// On the first leg, the distance travelled plus the distance remaining stays equal to the
		// starting gap.
		Assert.Equal(ahead - w.distanceTravelCar(), w.DistanceFromNextWayPoint(), 2);

		// Waypoint 3 is the last on the loop, and leaving it wraps to 0 and adds one lap.
		RunUntil(() => w.waypoint == 3);
		Assert.Equal(0, w.lapcoverd);
		RunUntil(() => w.waypoint != 3);
		Assert.Equal(0, w.waypoint);
		Assert.Equal(1, w.lapcoverd);
	}

	[Fact]
	public void RankingByLapsWaypointAndDistance_AndBubblesortByDistanceTravelled()
	{
		GameController gc = Open<GameController>("Level1");
		Engine.Run(10);
		Assert.Equal(gc.pos.ToList().IndexOf("Player") + 1 + "/4", gc.posText.text);
		var cars = new List<Transform> { Get("Jhony").transform, Get("Lee").transform, Get("Brandon").transform, Get("Player").transform };
		// The copy is sorted by ascending distance travelled.
		List<Transform> byDistance = gc.bubblesort(cars.ToList());
		Assert.Equal(cars.Select(c => c.GetComponent<Waypoints>().distanceTravelCar()).OrderBy(d => d), byDistance.Select(c => c.GetComponent<Waypoints>().distanceTravelCar()));

		Vector3 next = gc.track.GetChild(GameController.levelNumb).GetChild(1).position;
		(int lap, int waypoint, float away)[] state = { (1, 3, 1), (2, 1, 10), (2, 3, 5), (2, 1, 5) };
		for (int i = 0; i < 4; i++)
		{
			Waypoints w = cars[i].GetComponent<Waypoints>();
			w.lapcoverd = state[i].lap;
			w.waypoint = state[i].waypoint;
			cars[i].position = next + new Vector3(0, 0, -state[i].away);
		}
		Assert.Equal(new[] { "Brandon", "Player", "Lee", "Jhony" }, gc.chkLap(cars).Select(c => c.name));
	}

	[Fact]
	public void TheFinishCallsGameOverOnceAndShowsTheResults()
	{
		PlayerPrefs.SetInt("TotalEarning", 100);
		Open<GameController>("Level1");
		Engine.Frame();
		// A speed of 25 outruns the fastest rival at 21, so the player finishes first: 100 + 5000
		// = 5100.
		GameObject.FindGameObjectWithTag("Player").GetComponent<Waypoints>().speed = 25;
		RunUntil(() => PlayerPrefs.GetInt("TotalEarning") != 100);
		Assert.Equal(5100, PlayerPrefs.GetInt("TotalEarning"));
		Assert.Equal("Player", TextOf("Name1"));
		Assert.Equal(TextOf("Clock"), TextOf("Time1"));
		Assert.Equal("$5000", TextOf("EarningsText"));
		Assert.True(Shown("HUD") && Shown("Player"));

		Engine.Run(4);
		// Results rows appear one at a time, with Name2 following half a second after Name1.
		Assert.False(Shown("HUD") || Shown("Player") || Shown("MapCamera"));
		Assert.True(Shown("Name1"));
		Assert.False(Shown("Name2"));
		Engine.Run(0.5f);
		Assert.True(Shown("Name2"));
		Engine.Run(30);
		// Thirty more seconds leave the earnings unchanged, so the payout happens only once.
		Assert.Equal(5100, PlayerPrefs.GetInt("TotalEarning"));
		Assert.Equal(1, PlayerPrefs.GetInt("CBGameOver"));
	}

	[Fact]
	public void GameOverPaysEachPlaceAndCountsRaces()
	{
		int[] prizes = { 5000, 2500, 1000, 0 };
		for (int place = 0; place < 4; place++)
		{
			GameController gc = Open<GameController>("Level1");
			PlayerPrefs.SetInt("TotalEarning", 0);
			gc.pos = new[] { "Jhony", "Lee", "Brandon", "Nobody" };
			gc.pos[place] = "Player";
			gc.GameOver(3, 7);
			Assert.Equal(prizes[place], PlayerPrefs.GetInt("TotalEarning"));
			Assert.Equal("$" + prizes[place], TextOf("EarningsText"));
			Assert.Equal("Player", TextOf("Name" + (place + 1)));
			Assert.Equal("3:07", TextOf("Time" + (place + 1)));
			Engine.Run(4);
			// The counter advances by one per race and wraps at 3, giving 1, 2, 0 and then 1.
			Assert.Equal((place + 1) % 3, PlayerPrefs.GetInt("CBGameOver"));
		}
	}
}
