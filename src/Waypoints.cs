using UnityEngine;

/// <summary>
/// Drives a car round its track. The children of target are the waypoints in driving order, and
/// waypoint is the index of the next one. GameController enables it at the release and ranks the
/// cars by lapcoverd, waypoint and DistanceFromNextWayPoint.
/// </summary>
public class Waypoints : MonoBehaviour {
	public Transform target;	//track
	public int waypoint;		//next waypoint
	public float speed;			//units a second, 0 leaves the driving to the player
	public float stopW8;		//seconds stopped after the release
	public int lapcoverd;		//laps done
	float waited, travelled;

	// Update is called once per frame
	void Update () {
		Vector3 last = transform.position;
		waited += Time.deltaTime;
		if (waited >= stopW8) {
			transform.position = Vector3.MoveTowards (transform.position, target.GetChild (waypoint).position, speed * Time.deltaTime);
		}
		travelled += Vector3.Distance (last, transform.position);
		// A waypoint counts as reached within one unit. Past the last one the car is on a new lap.
		if (DistanceFromNextWayPoint () < 1) {
			waypoint++;
			if (waypoint == target.childCount) {
				waypoint = 0;
				lapcoverd++;
			}
		}
		// The player's race ends once it has covered the whole race distance.
		if (name == "Player") {
			GameController controller = FindObjectOfType<GameController> ();
			if (travelled >= controller.totalDistance) {
				timer clock = controller.timestart.GetComponent<timer> ();
				clock.enabled = false;
				controller.GameOver (clock.min, clock.sec);
				enabled = false;
			}
		}
	}

	public float DistanceFromNextWayPoint () {
		return Vector3.Distance (transform.position, target.GetChild (waypoint).position);
	}

	/// <summary>
	/// Distance covered since the release.
	/// </summary>
	public float distanceTravelCar () {
		return travelled;
	}
}
