/*
 * Drives the vehicle selection screen, where the player steps through car models with arrow
 * buttons, recolours the body and wheel materials, buys locked cars, upgrades owned ones and then
 * starts a level. State that outlives the scene is kept in PlayerPrefs and keyed by the car index
 * in selectedCar: car<n> ownership flags, the TotalEarning balance, selectedColor, selectedDisk,
 * and per-car upgrade levels and prices. The three panel methods share toggle flags, so only one
 * panel is open at a time, and the arrow buttons stay hidden while it is open. A purchase takes
 * two calls: BuyDailog or G0 opens the buy or no-money dialog, then BuyYes or BuyNo closes it and
 * re-enables the buttons in buyDisable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


/// <summary>
/// The upgrade methods call GetComponent&lt;AudioSource&gt;() on this object, so it needs an
/// AudioSource component.
/// </summary>
public class VehicleSelection : MonoBehaviour
{
	public Transform bodyColorPanal, diskColorPanal, upgradePanal;	//ui elements
	public Text youHave, price;										//hr balance etc
	/// <summary>
	/// left and right are the arrow buttons. Each child of cars is one car model, and its child
	/// index is the car index used in selectedCar and in the PlayerPrefs keys.
	/// </summary>
	public Transform left, right, cars;								//all cars
	/// <summary>
	/// The children are indexed like cars. The upgrade methods change the vehicle components on
	/// child selectedCar.
	/// </summary>
	public Transform Upgradecars;									//all cars 2
	/// <summary>
	/// Indexed by selectedCar, so it needs one entry per car model.
	/// </summary>
	public Material[] bodyMat;										//model body material
	public Material tireMat;										//model diss material
	public AudioClip upgrade, error;								//audios
	public Transform buyDailog, noMoneyDailog;						//dailog UI
	/// <summary>
	/// These buttons are made non-interactable while a buy or no-money dialog is open, and are
	/// enabled again by BuyYes and BuyNo.
	/// </summary>
	public Transform[] buyDisable;									//dont touch buttons
	public Transform lockImage;										//locker on model
	public Transform loading;										//loading image
	public Transform diskGlow, upgradeGlow, bodyGlow;				//ui glow  
	
	/// <summary>
	/// Defaults to 0 and changes only through the arrow buttons, which keep it equal to the index
	/// of the active child of cars.
	/// </summary>
	private int selectedCar;										//which car
	/// <summary>
	/// true means that panel is closed, so the next press of its button opens it.
	/// </summary>
	private bool bodyFlag = true, diskFlag = true, upgradeFlag = true;		//ui toggles

	private void Start ()
	{
		// Logs the screen name through the analytics singleton before any other setup.
		GoogleAnalytics.instance.LogScreen("Vehicle Selection");
		// Car 0 is owned from the first launch, as CarSpecs shows it.
		PlayerPrefs.SetInt("car0",1);
		#region setVehicle
		// Restores the wheel reflect colour from the saved index, using the same index-to-colour
		// mapping as ChangeColorDisk. A missing key reads as 0, so the wheels start red. Any value
		// outside 0 to 5 leaves the material unchanged.
		if(PlayerPrefs.GetInt("selectedDisk")==0)									//set disk if selected
		{
			tireMat.SetColor("_ReflectColor",Color.red);
		}
		else if(PlayerPrefs.GetInt("selectedDisk")==1)
		{
			tireMat.SetColor("_ReflectColor",Color.blue);
		}
		else if(PlayerPrefs.GetInt("selectedDisk")==2)
		{
			tireMat.SetColor("_ReflectColor",Color.green);
		}
		else if(PlayerPrefs.GetInt("selectedDisk")==3)
		{	
			tireMat.SetColor("_ReflectColor",Color.yellow);
		}
		else if(PlayerPrefs.GetInt("selectedDisk")==4)
		{	
			tireMat.SetColor("_ReflectColor",new Color32(161,063,000,255));
		}
		else if(PlayerPrefs.GetInt("selectedDisk")==5)
		{	
			tireMat.SetColor("_ReflectColor",new Color32(000,000,000,255));
		}
		// Shows the saved balance. Every method that spends money repeats this line to refresh the
		// text.
		youHave.text = "$"+PlayerPrefs.GetInt ("TotalEarning").ToString ();
#endregion
	}

	private void Update ()
	{
		// Escape shows the loading image and returns to the Main scene after the two-second delay
		// in LoadMain.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			loading.gameObject.SetActive(true);
			StartCoroutine(LoadMain());
		}
	}

	/// <summary>
	/// Toggles the body colour panel. It first closes the disk and upgrade panels and resets their
	/// flags to true, so their next press opens them again instead of playing the close animation.
	/// </summary>
	public void BodyColor()
	{
		//disable glow
		diskGlow.gameObject.SetActive (false);
		upgradeGlow.gameObject.SetActive (false);
		diskFlag = true;
		upgradeFlag = true;

		// The arrows are hidden whichever branch runs and reappear only when the panel closes, so
		// the car cannot be changed while a panel is open.
		left.gameObject.SetActive (false);
		right.gameObject.SetActive (false);
		//disable other panals
		diskColorPanal.gameObject.SetActive (false);
		upgradePanal.gameObject.SetActive (false);

		//body panal
		if (bodyFlag) 
		{
			bodyFlag = false;
			bodyColorPanal.gameObject.SetActive (true);
			bodyGlow.gameObject.SetActive (true);
			bodyColorPanal.GetComponent<Animation> ().Play ("specs");

		}
		else
		{
			// Closing plays the "specsBack" animation and leaves the panel object active, unlike
			// the other two panels, which are hidden with SetActive(false).
			bodyFlag = true;
			bodyGlow.gameObject.SetActive (false);
			bodyColorPanal.GetComponent<Animation> ().Play ("specsBack");
			left.gameObject.SetActive (true);
			right.gameObject.SetActive (true);
			
		}

	}

	/// <summary>
	/// Same toggle pattern as BodyColor, applied to the disk colour panel and its glow.
	/// </summary>
	public void DiskColor()
	{
		//glow switch
		bodyGlow.gameObject.SetActive (false);
		upgradeGlow.gameObject.SetActive (false);
		bodyFlag = true;
		upgradeFlag = true;

		left.gameObject.SetActive (false);
		right.gameObject.SetActive (false);
		//disable other panals
		bodyColorPanal.gameObject.SetActive(false);
		upgradePanal.gameObject.SetActive (false);

		//disk panal
		if (diskFlag) 
		{
			diskFlag = false;
			diskGlow.gameObject.SetActive (true);
			diskColorPanal.gameObject.SetActive (true);
			diskColorPanal.GetComponent<Animation> ().Play ("specs");
			
		}
		else
		{
			diskFlag = true;
			diskGlow.gameObject.SetActive (false);
			diskColorPanal.GetComponent<Animation> ().Play ("specsBack");
			left.gameObject.SetActive (true);
			right.gameObject.SetActive (true);
			
		}
	}

	/// <summary>
	/// Same toggle pattern as BodyColor, applied to the upgrade panel and its glow.
	/// </summary>
	public void Upgrade()
	{
		//glow switch
		diskGlow.gameObject.SetActive (false);
		bodyGlow.gameObject.SetActive (false);
		bodyFlag = true;
		diskFlag = true;

		left.gameObject.SetActive (false);
		right.gameObject.SetActive (false);
		//disable other panals
		bodyColorPanal.gameObject.SetActive(false);
		diskColorPanal.gameObject.SetActive (false);

		//upgrade panal
		if (upgradeFlag) 
		{
			upgradeFlag = false;
			upgradePanal.gameObject.SetActive (true);
			upgradeGlow.gameObject.SetActive (true);
			upgradePanal.GetComponent<Animation> ().Play ("specs");
			
		}
		else
		{
			upgradeFlag = true;
			upgradeGlow.gameObject.SetActive (false);
			upgradePanal.GetComponent<Animation> ().Play ("specsBack");
			left.gameObject.SetActive (true);
			right.gameObject.SetActive (true);
			
		}

	}

	/// <summary>
	/// Shows the next car. Index 7 is the last car, so when child 7 is already active nothing
	/// happens. Otherwise the loop finds the single active child i, hides it and shows i+1. For
	/// example, if car 6 is active, car 7 is shown and the right button becomes non-interactable.
	/// </summary>
	public void rightButton()
	{
		if(cars.GetChild(7).gameObject.activeInHierarchy)
			return;
		
		// Moving right always leaves a car to the left, so the left button is enabled again here.
		left.GetComponent<Button>().interactable=true;
		for (int i = 0; i < cars.childCount; i++) 
		{
			if(cars.GetChild(i).gameObject.activeInHierarchy)
			{
				cars.GetChild(i).gameObject.SetActive(false);
				cars.GetChild(i+1).gameObject.SetActive(true);
				selectedCar=i+1;
				if(selectedCar==7)
				{
					right.GetComponent<Button>().interactable=false;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Mirror of rightButton. When car 0 is active it returns early. Otherwise it shows child i-1,
	/// and reaching car 0 disables the left button.
	/// </summary>
	public void LeftButton()
	{
		if(cars.GetChild(0).gameObject.activeInHierarchy)
			return;

		right.GetComponent<Button>().interactable=true;
		for (int i = 0; i < cars.childCount; i++) 
		{
			if(cars.GetChild(i).gameObject.activeInHierarchy)
			{
				cars.GetChild(i).gameObject.SetActive(false);
				cars.GetChild(i-1).gameObject.SetActive(true);
				selectedCar=i-1;
				if(selectedCar==0)
				{
					left.GetComponent<Button>().interactable=false;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Sets the body material of the current car and saves the colour index, using 0 red, 1 blue, 2
	/// green, 3 yellow, 4 orange and 5 default. Any other string changes nothing. G0 later maps the
	/// material colour back to these indices.
	/// </summary>
	public void ChangeColor(string color)
	{
		if (color == "red") 
		{
			bodyMat[selectedCar].color = Color.red;

			PlayerPrefs.SetInt("selectedColor",0);
		} 
		else if (color == "blue") 
		{
			bodyMat[selectedCar].color = Color.blue;

			PlayerPrefs.SetInt("selectedColor",1);
		} 
		else if (color == "green") 
		{
			bodyMat[selectedCar].color = Color.green;

			PlayerPrefs.SetInt("selectedColor",2);
		} 
		else if (color == "yellow") 
		{
			bodyMat[selectedCar].color = Color.yellow;

			PlayerPrefs.SetInt("selectedColor",3);
		} 
		else if (color == "orange") 
		{
			bodyMat[selectedCar].color = new Color32(161,063,000,255);

			PlayerPrefs.SetInt("selectedColor",4);
		}
		else if (color == "default") 
		{
			// Each car index has its own default colour. G0 lists the same eight Color32 values,
			// so a change here must also be made there.
			PlayerPrefs.SetInt("selectedColor",5);
			if(selectedCar==0)
			{
				bodyMat[selectedCar].color = new Color32(197,130,012,255);
			}
			else if(selectedCar==1)
			{
				bodyMat[selectedCar].color = new Color32(060,0,0,255);
			}
			else if(selectedCar==2)
			{
				bodyMat[selectedCar].color = new Color32(0,0,0,255);
			}
			else if(selectedCar==3)
			{
				bodyMat[selectedCar].color = new Color32(83,49,19,255);
			}
			else if(selectedCar==4)
			{
				bodyMat[selectedCar].color = new Color32(201,24,24,255);
			}
			else if(selectedCar==5)
			{
				bodyMat[selectedCar].color = new Color32(32,73,114,255);
			}
			else if(selectedCar==6)
			{
				bodyMat[selectedCar].color = new Color32(5,121,234,255);
			}
			else if(selectedCar==7)
			{
				bodyMat[selectedCar].color = new Color32(161,008,008,255);
			}
		}
	}


	/// <summary>
	/// Sets the wheel reflect colour and saves the index with the same mapping Start reads back.
	/// Any unmatched string leaves the colour and the saved index unchanged.
	/// </summary>
	public void ChangeColorDisk(string color)
	{
		if (color == "red") 
		{
			tireMat.SetColor("_ReflectColor",Color.red);
			PlayerPrefs.SetInt("selectedDisk",0);
		} 
		else if (color == "blue") 
		{
			tireMat.SetColor("_ReflectColor",Color.blue);
			PlayerPrefs.SetInt("selectedDisk",1);
		} 
		else if (color == "green") 
		{
			tireMat.SetColor("_ReflectColor",Color.green);
			PlayerPrefs.SetInt("selectedDisk",2);
		} 
		else if (color == "yellow") 
		{
			tireMat.SetColor("_ReflectColor",Color.yellow);
			PlayerPrefs.SetInt("selectedDisk",3);
		} 
		else if (color == "orange") 
		{
			tireMat.SetColor("_ReflectColor",new Color32(161,063,000,255));
			PlayerPrefs.SetInt("selectedDisk",4);
		}
		else if (color == "default") 
		{
			tireMat.SetColor("_ReflectColor",new Color32(000,000,000,255));
			PlayerPrefs.SetInt("selectedDisk",5);
		}
	}

	/// <summary>
	/// For an owned car, saves the choice and loads the level. For a locked car, opens the buy flow
	/// instead. Ownership means the PlayerPrefs key car&lt;n&gt; equals 1.
	/// </summary>
	public void G0()
	{
		if(PlayerPrefs.GetInt("car"+selectedCar.ToString())==1)
		{
			// The same index is written under both "selectedcar" and "Vehicle".
			PlayerPrefs.SetInt("selectedcar",selectedCar);
			PlayerPrefs.SetInt("Vehicle",selectedCar);
			loading.gameObject.SetActive(true);
			//continue to new level
			if(bodyMat[selectedCar].color==Color.red)
			{
				PlayerPrefs.SetInt("selectedColor",0);
			}
			else if(bodyMat[selectedCar].color==Color.blue)
			{
				PlayerPrefs.SetInt("selectedColor",1);
			}
			else if(bodyMat[selectedCar].color==Color.green)
			{
				PlayerPrefs.SetInt("selectedColor",2);
			}
			else if(bodyMat[selectedCar].color==Color.yellow)
			{
				PlayerPrefs.SetInt("selectedColor",3);
			}
			else if(bodyMat[selectedCar].color==new Color32(161,063,000,255))
			{
				PlayerPrefs.SetInt("selectedColor",4);
			}
			else if(bodyMat[selectedCar].color==new Color32(197,130,012,255)|| bodyMat[selectedCar].color==new Color32(60,0,0,255) || bodyMat[selectedCar].color==new Color32(0,0,0,255) || bodyMat[selectedCar].color==new Color32(83,49,19,255) || bodyMat[selectedCar].color==new Color32(201,24,24,255) || bodyMat[selectedCar].color==new Color32(32,73,114,255) || bodyMat[selectedCar].color==new Color32(5,121,234,255) || bodyMat[selectedCar].color==new Color32(161,008,008,255))
			{
				PlayerPrefs.SetInt("selectedColor",5);
			}

			// Same reverse mapping for the wheels, compared against tireMat.color.
			if(tireMat.color==Color.red)
			{
				PlayerPrefs.SetInt("selectedDisk",0);
			}
			else if(tireMat.color==Color.blue)
			{
				PlayerPrefs.SetInt("selectedDisk",1);
			}
			else if(tireMat.color==Color.green)
			{
				PlayerPrefs.SetInt("selectedDisk",2);
			}
			else if(tireMat.color==Color.yellow)
			{
				PlayerPrefs.SetInt("selectedDisk",3);
			}
			else if(tireMat.color==new Color32(161,063,000,255))
			{
				PlayerPrefs.SetInt("selectedDisk",4);
			}
			else if(tireMat.color==new Color32(000,000,000,255))
			{
				PlayerPrefs.SetInt("selectedDisk",5);
			}

			// The scene change happens two seconds later in LoadLevel, so the loading image set
			// active above stays visible until then.
			StartCoroutine(LoadLevel());
		}
		else
		{
			//disable all buttons except for the buy
			for (int i = 0; i < buyDisable.Length; i++) 
			{
				buyDisable[i].gameObject.GetComponent<Button>().interactable=false;
			}
			diskColorPanal.gameObject.SetActive (false);
			upgradePanal.gameObject.SetActive (false);
			bodyColorPanal.gameObject.SetActive (false);

		//check for money


		if(selectedCar==1)
		{
			// The buy dialog needs the car to be unowned and the balance to cover the price. If
			// either fails, the no-money dialog opens. For example, with a balance of 4999 and car
			// 1, the no-money dialog opens.
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 5000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
					noMoneyDailog.gameObject.SetActive(true);
			}
		}
			
		if(selectedCar==2)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 8000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
					noMoneyDailog.gameObject.SetActive(true);
			}
		}

		if(selectedCar==3)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 12000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
					noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==4)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 15000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
					noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==5)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 18000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
					noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==6)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 22000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
					noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==7)
		{	
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 28000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
					noMoneyDailog.gameObject.SetActive(true);
			}
		}
			
		}
	}
	
	/// <summary>
	/// Raises the engine level of the current car by one. The car must be owned, below level 10,
	/// and the balance must cover the stored price. Any failed check plays the error clip and
	/// changes nothing else.
	/// </summary>
	public void EngineUpgrade()
	{
		//check for lvl performe upgrade
		if(PlayerPrefs.GetInt("car"+selectedCar.ToString())==1)
		{
			// A missing level key reads as 0, so levels run from 0 to 10.
			if(PlayerPrefs.GetInt("LvlEngine"+selectedCar.ToString())!=10)
			{
				//check for cash
				if(PlayerPrefs.GetInt("TotalEarning") >= PlayerPrefs.GetInt("priceEngine"+selectedCar.ToString()))
				{
					//perform the upgrade
					Upgradecars.GetChild(selectedCar).GetComponent<EVP.VehicleController>().maxDriveForce+=500;

					//lower hr etc
					PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")-PlayerPrefs.GetInt("priceEngine"+selectedCar.ToString()));
					// Each purchase raises the price by 1000. For example, with priceEngine2 =
					// 2000 and a balance of 5000, the balance becomes 3000, the price 3000 and the
					// level goes up by one.
					PlayerPrefs.SetInt("priceEngine"+selectedCar.ToString(),PlayerPrefs.GetInt("priceEngine"+selectedCar.ToString())+1000);
					PlayerPrefs.SetInt("LvlEngine"+selectedCar.ToString(),PlayerPrefs.GetInt("LvlEngine"+selectedCar.ToString())+1);

					//ui text
					upgradePanal.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text="Lvl "+PlayerPrefs.GetInt("LvlEngine"+selectedCar.ToString()).ToString();
					//change pricing or say max
					if(PlayerPrefs.GetInt("LvlEngine"+selectedCar.ToString())==10)
					{
						// At level 10 the price text shows "Max", and the != 10 check above blocks
						// further upgrades.
						upgradePanal.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text="Max";
					}
					else
					{
						upgradePanal.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text="$"+PlayerPrefs.GetInt("priceEngine"+selectedCar.ToString()).ToString();
					}
					youHave.text = "$"+PlayerPrefs.GetInt ("TotalEarning").ToString ();

					GetComponent<AudioSource>().PlayOneShot(upgrade); //play audio
				}
				else
				{
					GetComponent<AudioSource>().PlayOneShot(error);
				}

			}
			else
			{
				GetComponent<AudioSource>().PlayOneShot(error);
			}
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(error);
		}
	}

	/// <summary>
	/// Same flow as EngineUpgrade using the Nitro keys and row 1, adding 1 to maxVelocity on the
	/// car's VehicleNitro.
	/// </summary>
	public void NitroUpgrade()
	{
		//check for lvl performe upgrade
		if(PlayerPrefs.GetInt("car"+selectedCar.ToString())==1)
		{
			if(PlayerPrefs.GetInt("LvlNitro"+selectedCar.ToString())!=10)
			{
				//check for cash
				if(PlayerPrefs.GetInt("TotalEarning") >= PlayerPrefs.GetInt("priceNitro"+selectedCar.ToString()))
				{
					//perform the upgrade
					Upgradecars.GetChild(selectedCar).GetComponent<VehicleNitro>().maxVelocity+=1;
					
					//lower hr etc
					PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")-PlayerPrefs.GetInt("priceNitro"+selectedCar.ToString()));
					PlayerPrefs.SetInt("priceNitro"+selectedCar.ToString(),PlayerPrefs.GetInt("priceNitro"+selectedCar.ToString())+1000);
					PlayerPrefs.SetInt("LvlNitro"+selectedCar.ToString(),PlayerPrefs.GetInt("LvlNitro"+selectedCar.ToString())+1);
					
					//ui text
					upgradePanal.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text="Lvl "+PlayerPrefs.GetInt("LvlNitro"+selectedCar.ToString()).ToString();
					//change pricing or say max
					if(PlayerPrefs.GetInt("LvlNitro"+selectedCar.ToString())==10)
					{
						upgradePanal.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text="Max";
					}
					else
					{
						upgradePanal.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text="$"+PlayerPrefs.GetInt("priceNitro"+selectedCar.ToString()).ToString();
					}
					youHave.text = "$"+PlayerPrefs.GetInt ("TotalEarning").ToString ();
					GetComponent<AudioSource>().PlayOneShot(upgrade); //play audio
				}
				else
				{
					GetComponent<AudioSource>().PlayOneShot(error);
				}
				
			}
			else
			{
				GetComponent<AudioSource>().PlayOneShot(error);
			}
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(error);
		}
	}
	
	/// <summary>
	/// Same flow as EngineUpgrade using the Handle keys and row 2. It changes only PlayerPrefs and
	/// the panel text, with no vehicle component.
	/// </summary>
	public void HandlingUpgrade()
	{
		//check for lvl performe upgrade
		if(PlayerPrefs.GetInt("car"+selectedCar.ToString())==1)
		{
			if(PlayerPrefs.GetInt("LvlHandle"+selectedCar.ToString())!=10)
			{
				//check for cash
				if(PlayerPrefs.GetInt("TotalEarning") >= PlayerPrefs.GetInt("priceHandle"+selectedCar.ToString()))
				{
					//lower hr etc
					PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")-PlayerPrefs.GetInt("priceHandle"+selectedCar.ToString()));
					PlayerPrefs.SetInt("priceHandle"+selectedCar.ToString(),PlayerPrefs.GetInt("priceHandle"+selectedCar.ToString())+1000);
					PlayerPrefs.SetInt("LvlHandle"+selectedCar.ToString(),PlayerPrefs.GetInt("LvlHandle"+selectedCar.ToString())+1);
					
					//ui text
					upgradePanal.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text="Lvl "+PlayerPrefs.GetInt("LvlHandle"+selectedCar.ToString()).ToString();
					//change pricing or say max
					if(PlayerPrefs.GetInt("LvlHandle"+selectedCar.ToString())==10)
					{
						upgradePanal.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text="Max";
					}
					else
					{
						upgradePanal.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>().text="$"+PlayerPrefs.GetInt("priceHandle"+selectedCar.ToString()).ToString();
					}
					youHave.text = "$"+PlayerPrefs.GetInt ("TotalEarning").ToString ();
					GetComponent<AudioSource>().PlayOneShot(upgrade); //play audio
				}
				else
				{
					GetComponent<AudioSource>().PlayOneShot(error);
				}
				
			}
			else
			{
				GetComponent<AudioSource>().PlayOneShot(error);
			}
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(error);
		}
	}
	
	/// <summary>
	/// Same flow as EngineUpgrade using the Speed keys and row 3, adding 1 to maxSpeedForward on
	/// the car's VehicleController.
	/// </summary>
	public void SpeedUpgrade()
	{
		//check for lvl performe upgrade
		if(PlayerPrefs.GetInt("car"+selectedCar.ToString())==1)
		{
			if(PlayerPrefs.GetInt("LvlSpeed"+selectedCar.ToString())!=10)
			{
				//check for cash
				if(PlayerPrefs.GetInt("TotalEarning") >= PlayerPrefs.GetInt("priceSpeed"+selectedCar.ToString()))
				{
					//perform the upgrade
					Upgradecars.GetChild(selectedCar).GetComponent<EVP.VehicleController>().maxSpeedForward+=1;
					
					//lower hr etc
					PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")-PlayerPrefs.GetInt("priceSpeed"+selectedCar.ToString()));
					PlayerPrefs.SetInt("priceSpeed"+selectedCar.ToString(),PlayerPrefs.GetInt("priceSpeed"+selectedCar.ToString())+1000);
					PlayerPrefs.SetInt("LvlSpeed"+selectedCar.ToString(),PlayerPrefs.GetInt("LvlSpeed"+selectedCar.ToString())+1);
					
					//ui text
					upgradePanal.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text="Lvl "+PlayerPrefs.GetInt("LvlSpeed"+selectedCar.ToString()).ToString();
					//change pricing or say max
					if(PlayerPrefs.GetInt("LvlSpeed"+selectedCar.ToString())==10)
					{
						upgradePanal.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().text="Max";
					}
					else
					{
						upgradePanal.GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().text="$"+PlayerPrefs.GetInt("priceSpeed"+selectedCar.ToString()).ToString();
					}
					youHave.text = "$"+PlayerPrefs.GetInt ("TotalEarning").ToString ();
					GetComponent<AudioSource>().PlayOneShot(upgrade); //play audio
				}
				else
				{
					GetComponent<AudioSource>().PlayOneShot(error);
				}
				
			}
			else
			{
				GetComponent<AudioSource>().PlayOneShot(error);
			}
		}
		else
		{
			GetComponent<AudioSource>().PlayOneShot(error);
		}
	}
	
	/// <summary>
	/// Opens the buy flow for the current car. It disables the buttons in buyDisable, hides all
	/// panels and glows, then opens the buy dialog if the car is unowned and affordable, or
	/// otherwise the no-money dialog. The prices per index are 5000, 8000, 12000, 15000, 18000,
	/// 22000 and 28000, the same as in G0 and BuyYes.
	/// </summary>
	public void BuyDailog()
	{
		//disable all buttons except for the buy
		for (int i = 0; i < buyDisable.Length; i++) 
		{
			buyDisable[i].gameObject.GetComponent<Button>().interactable=false;
		}
		diskColorPanal.gameObject.SetActive (false);
		upgradePanal.gameObject.SetActive (false);
		bodyColorPanal.gameObject.SetActive (false);
		
		//turn off glows
		diskGlow.gameObject.SetActive (false);
		bodyGlow.gameObject.SetActive (false);
		upgradeGlow.gameObject.SetActive (false);
		
		if(selectedCar==1)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 5000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
				noMoneyDailog.gameObject.SetActive(true);
			}
		}
		
		if(selectedCar==2)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 8000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
				noMoneyDailog.gameObject.SetActive(true);
			}
		}
		
		if(selectedCar==3)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 12000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
				noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==4)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 15000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
				noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==5)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 18000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
				noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==6)
		{
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 22000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
				noMoneyDailog.gameObject.SetActive(true);
			}
		}
		if(selectedCar==7)
		{	
			if(PlayerPrefs.GetInt("car"+selectedCar.ToString()) == 0 && PlayerPrefs.GetInt ("TotalEarning") >= 28000)
			{
				buyDailog.gameObject.SetActive (true);
			}
			else
			{
				noMoneyDailog.gameObject.SetActive(true);
			}
		}
		
	}

	/// <summary>
	/// Deducts the price and marks the car owned. The balance is not checked here, because
	/// BuyDailog and G0 open the buy dialog only when TotalEarning covers the price. For
	/// selectedCar 0, no branch runs and nothing is deducted.
	/// </summary>
	public void BuyYes()
	{
		if(selectedCar == 1)
		{
			PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")- 5000);
			PlayerPrefs.SetInt("car1",1);
		}
		else if(selectedCar == 2)
		{
			PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")- 8000);
			PlayerPrefs.SetInt("car2",1);
		}
		else if(selectedCar == 3)
		{
			PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")- 12000);
			PlayerPrefs.SetInt("car3",1);
		}
		else if(selectedCar == 4)
		{
			PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")- 15000);
			PlayerPrefs.SetInt("car4",1);
		}
		else if(selectedCar == 5)
		{
			PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")- 18000);
			PlayerPrefs.SetInt("car5",1);
		}
		else if(selectedCar == 6)
		{
			PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")- 22000);
			PlayerPrefs.SetInt("car6",1);
		}
		else if(selectedCar == 7)
		{
			PlayerPrefs.SetInt("TotalEarning",PlayerPrefs.GetInt("TotalEarning")- 28000);
			PlayerPrefs.SetInt("car7",1);
		}

		// Afterwards the dialog closes, the lock image is hidden, the price text shows "Owned",
		// and the arrows and the buttons in buyDisable are restored.
		lockImage.gameObject.SetActive (false);
		buyDailog.gameObject.SetActive (false);
		youHave.text = "$"+PlayerPrefs.GetInt ("TotalEarning").ToString ();
		price.text = "Owned";

		//enable all
		for (int i = 0; i < buyDisable.Length; i++) 
		{
			buyDisable[i].gameObject.GetComponent<Button>().interactable=true;
		}
		left.gameObject.SetActive (true);
		right.gameObject.SetActive (true);
	}

	/// <summary>
	/// Closes both dialogs, whichever one is open, and restores the same buttons as BuyYes without
	/// changing any saved data.
	/// </summary>
	public void BuyNo()
	{
		buyDailog.gameObject.SetActive (false);
		noMoneyDailog.gameObject.SetActive (false);
		//enable all
		for (int i = 0; i < buyDisable.Length; i++) 
		{
			buyDisable[i].gameObject.GetComponent<Button>().interactable=true;
		}
		left.gameObject.SetActive (true);
		right.gameObject.SetActive (true);
	}
	#region load levels
	IEnumerator LoadLevel()
	{

		// Deactivates the object named "WelbeVel_banner", waits two real-time seconds measured by
		// WaitForSeconds, then loads Level1.
		GameObject.Find("WelbeVel_banner").SetActive(false);
		yield return new WaitForSeconds(2f);
		Application.LoadLevel("Level1");
	}

	IEnumerator LoadMain()
	{
		// Same sequence as LoadLevel, but ends by loading the Main scene.
		GameObject.Find("WelbeVel_banner").SetActive(false);
		yield return new WaitForSeconds(2f);
		Application.LoadLevel("Main");
	}
	#endregion
}
