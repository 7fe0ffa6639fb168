using UnityEngine;

public class Its : MonoBehaviour {
	public GameObject bg;
	// Use this for initialization
	void Start () {
		// An unsaved key reads 0, so bg shows only until the first launch saves 1.
		if (PlayerPrefs.GetInt ("bg") == 0) {
			bg.SetActive (true);
			PlayerPrefs.SetInt ("bg",1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
