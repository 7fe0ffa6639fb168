using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race clock on the timestart object. It counts while enabled, from the release until the
/// player's Waypoints stops it, and shows m:ss in the Text on its object.
/// </summary>
public class timer : MonoBehaviour {
	public int min, sec;
	float time;

	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		min = (int)time / 60;
		sec = (int)time % 60;
		GetComponent<Text> ().text = min + ":" + sec.ToString ("00");
	}
}
