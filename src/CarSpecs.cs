/*
 * Fills in one car's shop card each time the object is enabled: it stretches three stat bars,
 * shows either an owned state or a price with a lock and active buy button, and writes the level
 * and upgrade cost for four upgrades. All saved data comes from PlayerPrefs keys ending in
 * carNumb, and it is only re-read on enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSpecs : MonoBehaviour {
	public Transform top ;
	public Transform handle ;
	public Transform accel;
	public Text price;
	public Transform upgradePannal;
	public Transform lockImage;
	public Button buyButton;
	public  int carNumb;
	public float topValue ;
	public float handleValue;
	public float accelValue;
	public int priceValue;
	// Use this for initialization
	void OnEnable () {
		// Only the x scale changes, so a value of 0.5 draws the bar at half its authored width.
		top.localScale = new Vector3(topValue,1,1); 
		handle.localScale = new Vector3(handleValue,1,1);
		accel.localScale = new Vector3(accelValue,1,1);
		// A missing key reads as 0, so a car counts as unowned until "car" plus its number (e.g.
		// "car3") is set to 1.
		if (PlayerPrefs.GetInt("car"+carNumb.ToString()) == 1 ) {
			price.text = "Owned";
			lockImage.gameObject.SetActive(false);
			buyButton.interactable = false;
		} else {
			price.text = "$"+priceValue;
			lockImage.gameObject.SetActive(true);
			buyButton.interactable = true;
			// Car 0 always shows as owned, even with no saved flag.
			if(carNumb == 0){
				price.text = "Owned";
				lockImage.gameObject.SetActive(false);
				buyButton.interactable = false;
			}
		}
		// Each upgradePannal child is one upgrade row (Engine, Nitro, Handle, Speed); its first
		// child shows the level and its second shows the cost.
		upgradePannal.GetChild(0).GetChild(0).GetComponent<Text>().text = "Lvl "+PlayerPrefs.GetInt("LvlEngine"+carNumb.ToString());
		// Level 10 is the cap, so the cost is replaced by "Max".
		if(PlayerPrefs.GetInt("LvlEngine"+carNumb.ToString())==10){
			upgradePannal.GetChild (0).GetChild (1).GetComponent<Text>().text = "Max"; 
		}else{
			upgradePannal.GetChild (0).GetChild (1).GetComponent<Text>().text = "$"+PlayerPrefs.GetInt("priceEngine"+carNumb.ToString());
		}

		upgradePannal.GetChild(1).GetChild(0).GetComponent<Text>().text = "Lvl "+PlayerPrefs.GetInt("LvlNitro"+carNumb.ToString());
		if(PlayerPrefs.GetInt("LvlNitro"+carNumb.ToString())==10){
			upgradePannal.GetChild (1).GetChild (1).GetComponent<Text>().text = "Max"; 
		}else{
			upgradePannal.GetChild (1).GetChild (1).GetComponent<Text>().text = "$"+PlayerPrefs.GetInt("priceNitro"+carNumb.ToString());
		}

		upgradePannal.GetChild(2).GetChild(0).GetComponent<Text>().text = "Lvl "+PlayerPrefs.GetInt("LvlHandle"+carNumb.ToString());
		if(PlayerPrefs.GetInt("LvlHandle"+carNumb.ToString())==10){
			upgradePannal.GetChild (2).GetChild (1).GetComponent<Text>().text = "Max"; 
		}else{
			upgradePannal.GetChild (2).GetChild (1).GetComponent<Text>().text = "$"+PlayerPrefs.GetInt("priceHandle"+carNumb.ToString());
		}

		upgradePannal.GetChild(3).GetChild(0).GetComponent<Text>().text = "Lvl "+PlayerPrefs.GetInt("LvlSpeed"+carNumb.ToString());
		if(PlayerPrefs.GetInt("LvlSpeed"+carNumb.ToString())==10){
			upgradePannal.GetChild (3).GetChild (1).GetComponent<Text>().text = "Max"; 
		}else{
			upgradePannal.GetChild (3).GetChild (1).GetComponent<Text>().text = "$"+PlayerPrefs.GetInt("priceSpeed"+carNumb.ToString());
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
