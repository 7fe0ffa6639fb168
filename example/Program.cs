/*
 * Runs the game from the console. It registers the scenes, loads the garage, runs one frame and
 * prints the screen. Each input line after that is parsed as a command, acted on, and followed by
 * another print. A command can call a button method on a live behaviour, press Escape, run frames,
 * set the car's driving speed or load a scene. Print finds what to report with FindObjectsOfType,
 * so it lists only objects active in the hierarchy.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: loads the garage, then reads one command a line and prints what the screen shows
/// after each. An optional argument names the file that keeps PlayerPrefs between runs.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// The file is read before any scene is built, so every scene sees the saved values from
		// its first frame.
		if (args.Length > 0)
			PlayerPrefs.UseFile(args[0]);
		Scenes.Register();
		Engine.LoadScene("VehicleSelection");
		// LoadScene only builds the scene and sends OnEnable. This frame runs each behaviour's
		// Start before the first print.
		Engine.Frame();
		Print();
		string line;
		// Input ends at the end of the stream or at a line that is "quit" with any spaces around
		// it.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine("> " + line);
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// For "click ChangeColor blue", command is "click", arg is "ChangeColor", and "blue"
			// goes to Click as its argument. Words after the third are ignored.
			string command = words.Length > 0 ? words[0] : "", arg = words.Length > 1 ? words[1] : null;
			if (command == "click" && arg != null)
				Click(arg, words.Length > 2 ? words[2] : null);
			else if (command == "key" && arg == "Escape")
				Engine.Press(KeyCode.Escape);
			else if (command == "wait" && arg != null)
				Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
			else if (command == "drive" && arg != null)
				Drive(float.Parse(arg, CultureInfo.InvariantCulture));
			else if (command == "load" && arg != null)
			{
				Engine.LoadScene(arg);
				// As at startup, one frame runs the new scene's Start methods before the print.
				Engine.Frame();
			}
			else
				Console.WriteLine("commands: click METHOD [ARG], key Escape, wait SECONDS, drive SPEED, load SCENE, quit");
			Print();
		}
	}

	// A UI button: calls that public method on the scene's behaviour that has it.
	static void Click(string method, string arg)
	{
		// The scan is in scene order over behaviours on active objects. Only public instance
		// methods declared on the behaviour's own type count, not inherited ones. The parameter
		// count must match: zero without an argument, one with it.
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (m != null && m.GetParameters().Length == (arg == null ? 0 : 1))
			{
				try
				{
					m.Invoke(b, arg == null ? null : new object[] { arg });
				}
				catch (TargetInvocationException e)
				{
					// An exception thrown inside the called method is printed, and the command
					// loop goes on.
					Console.WriteLine(e.InnerException.GetType().Name + " in " + method + ": " + e.InnerException.Message);
				}
				// Only the first matching behaviour is called, even if others have the same
				// method.
				return;
			}
		}
		Console.WriteLine("no button calls " + method + (arg == null ? "" : " " + arg));
	}

	// Stands in for the player at the wheel: the car's Waypoints drives it round at that speed.
	static void Drive(float speed)
	{
		// In the race scene all eight cars carry this tag but are built inactive, so this finds a
		// car only once one has been activated.
		GameObject car = GameObject.FindGameObjectWithTag("Player");
		if (car == null)
			Console.WriteLine("no car to drive");
		else
			car.GetComponent<Waypoints>().speed = speed;
	}

	static string Rgb(Color c)
	{
		// Channels go from 0..1 back to 0..255; for example, car 0's factory paint 197/255 prints
		// as 197.
		return "(" + Math.Round(c.r * 255) + "," + Math.Round(c.g * 255) + "," + Math.Round(c.b * 255) + ")";
	}

	static void Print()
	{
		// Time.time advances 0.02 s per frame, so 100 frames print as "2.00".
		Console.WriteLine("[" + Engine.scene + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s]");
		foreach (Text text in Object.FindObjectsOfType<Text>())
			Console.WriteLine("  " + text.name + ": " + text.text);
		Console.WriteLine("  shown: " + string.Join(", ", Scenes.shown.Where(o => o.activeInHierarchy).Select(o => o.name)));
		string[] disabled = Object.FindObjectsOfType<Button>().Where(b => !b.interactable).Select(b => b.name).ToArray();
		if (disabled.Length > 0)
			Console.WriteLine("  not interactable: " + string.Join(", ", disabled));
		VehicleSelection garage = Object.FindObjectOfType<VehicleSelection>();
		if (garage != null)
		{
			// The one active child among the eight garage cars is the car on display.
			int car = Enumerable.Range(0, 8).First(i => garage.cars.GetChild(i).gameObject.activeSelf);
			// The upgrade model with the same index holds that car's upgradable values.
			Transform model = garage.Upgradecars.GetChild(car);
			Console.WriteLine("  car " + car + ": body " + Rgb(garage.bodyMat[car].color) + ", rims " + Rgb(garage.tireMat.GetColor("_ReflectColor"))
				+ ", drive force " + model.GetComponent<EVP.VehicleController>().maxDriveForce + ", top speed "
				+ model.GetComponent<EVP.VehicleController>().maxSpeedForward + ", nitro " + model.GetComponent<VehicleNitro>().maxVelocity);
		}
		GameController race = Object.FindObjectOfType<GameController>();
		if (race != null)
		{
			// The race scene takes the car index from the saved "selectedcar" value.
			int car = PlayerPrefs.GetInt("selectedcar");
			Console.WriteLine("  car " + car + ": body " + Rgb(race.carmaterial[car].color) + ", rims " + Rgb(race.wheelmaterial.GetColor("_ReflectColor")));
			// Places are filled from the front; the loop stops at the first empty one or after
			// four.
			for (int i = 0; i < 4 && race.pos[i] != null; i++)
			{
				// The search covers all objects, inactive ones too, and matches the driver by
				// name.
				Waypoints driver = Engine.objects.Where(o => o.name == race.pos[i]).Select(o => o.GetComponent<Waypoints>()).First();
				Console.WriteLine("  place " + (i + 1) + ": " + race.pos[i] + ", lap " + driver.lapcoverd);
			}
		}
	}
}
