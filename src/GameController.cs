/*
 * Sets up and runs one race against three computer rivals. Start activates the saved car, tints
 * the shared car and wheel materials from saved choices, picks a track index (or reuses it after a
 * restart), activates that track, start grid and map, and spawns the rivals with speeds assigned
 * at random. Two coroutines run side by side: a countdown, and StartRace, which after four seconds
 * turns on Waypoints driving for all four cars and starts a ranking loop that rewrites pos and
 * posText once per second. The public GameOver reads pos to fill the results panel and add
 * earnings, then ShowResults hides the race view and reveals the panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Element k is cloned at start slot k of the chosen level, so the order of this array fixes
    /// which rival starts where.
    /// </summary>
    public Transform[] enemyVehical; //must 3
    /// <summary>
    /// Live rival clones, filled in Start and read by StartRace, GameOver's ranking source and both
    /// ranking loops.
    /// </summary>
    Transform[] tempInstances = new Transform[3];
    /// <summary>
    /// Each of track, startPos and map has one child per level, chosen by the same index; a
    /// startPos child holds rival slots 0 to 2 and the player slot 3.
    /// </summary>
    public Transform track,startPos,map,timestart,gameOver;
    Transform player;
    /// <summary>
    /// Static, so its value survives a scene reload; when true, Start reuses levelNumb instead of
    /// rolling a new track.
    /// </summary>
    public static bool restartFlag=false;
    int levelIndex;
    Transform temptrack,tempstart,tempmap;
    public Text posText;
    public Button nitro,reset;
   [HideInInspector]
    public string[] pos = new string[4];
    public float totalDistance;
    public Text raceText;
    public Material[] carmaterial;
    public Material wheelmaterial;
    Transform tempHolder;
    int activeVI;
    [HideInInspector]
    public List<Transform> position = new List<Transform>();
    List<int> randomlist = new List<int>();

    /// <summary>
    /// Static memory of the last track index, read back by Start when restartFlag is set.
    /// </summary>
    public static int levelNumb;
  
    void Start()
    {

        // The player's car is the first active child under the "Vehicals" object: the one chosen in
        // the garage, activated here from the saved "selectedcar".
        tempHolder = GameObject.FindGameObjectWithTag("Vehicals").transform;
        tempHolder.GetChild(PlayerPrefs.GetInt("selectedcar")).gameObject.SetActive(true);
        // The first active child wins, so if a lower-numbered child is already active in the
        // scene, it is taken instead of the saved one.
        for(int i=0;i< tempHolder.childCount; i++)
        {
            if (tempHolder.GetChild(i).gameObject.activeInHierarchy)
            {
                 activeVI = i;
                break;
            }
        }
        player = tempHolder.GetChild(activeVI);

        // Per-race earnings start at zero so GameOver's additions count only this race.
        PlayerPrefs.SetInt("gameEarning", 0);

        //Color Material
        if (PlayerPrefs.GetInt("selectedColor") == 0)
        {
            // The material is chosen by the "Vehicle" key, not by activeVI, and a saved value
            // outside 0 to 5 leaves the material's colour as it already was.
            carmaterial[PlayerPrefs.GetInt("Vehicle")].SetColor("_Color", Color.red);
        }
        else if (PlayerPrefs.GetInt("selectedColor") == 1)
        {
            carmaterial[PlayerPrefs.GetInt("Vehicle")].SetColor("_Color", Color.blue);
        }
        else if (PlayerPrefs.GetInt("selectedColor") == 2)
        {
            carmaterial[PlayerPrefs.GetInt("Vehicle")].SetColor("_Color", Color.green);
        }
        else if (PlayerPrefs.GetInt("selectedColor") == 3)
        {
            carmaterial[PlayerPrefs.GetInt("Vehicle")].SetColor("_Color", Color.yellow);
        }
        else if (PlayerPrefs.GetInt("selectedColor") == 4)
        {
            // Material.color writes the main colour property, the same one the branches above set
            // by name.
            carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(161, 63, 0, 255);
        }
        else if (PlayerPrefs.GetInt("selectedColor") == 5)
        {
            // Option 5 gives each car its own colour keyed by activeVI; an index above 7 sets
            // nothing.
            if(activeVI==0)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(197, 130, 12, 255);
                
            }
            else if (activeVI == 1)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(60, 0, 0, 255);
              
            }
            else if (activeVI == 2)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(0, 0, 0, 255);
               
            }
            else if (activeVI == 3)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(83, 49, 19, 255);
                
            }
            else if (activeVI == 4)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(201, 24, 24, 255);
               
            }
            else if (activeVI == 5)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(32, 73, 114, 255);
               
            }
            else if (activeVI == 6)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(5, 121, 234, 255);
          
            }
            else if (activeVI == 7)
            {
                carmaterial[PlayerPrefs.GetInt("Vehicle")].color = new Color32(161, 8, 8, 255);
               
            }

        }

        //Wheel
        if (PlayerPrefs.GetInt("selectedDisk") == 0)
        {
            // Only the reflection tint of the shared wheel material changes; values outside 0 to 5
            // leave it unchanged.
            wheelmaterial.SetColor("_ReflectColor", Color.red);
        }
        else if (PlayerPrefs.GetInt("selectedDisk") == 1)
        {
            wheelmaterial.SetColor("_ReflectColor", Color.blue);
        }
        else if (PlayerPrefs.GetInt("selectedDisk") == 2)
        {
            wheelmaterial.SetColor("_ReflectColor", Color.green);
        }
        else if (PlayerPrefs.GetInt("selectedDisk") == 3)
        {
            wheelmaterial.SetColor("_ReflectColor", Color.yellow);
        }
        else if (PlayerPrefs.GetInt("selectedDisk") == 4)
        {
            wheelmaterial.SetColor("_ReflectColor", new Color32(161, 63, 0, 255));
        }
        else if (PlayerPrefs.GetInt("selectedDisk") == 5)
        {
            wheelmaterial.SetColor("_ReflectColor", new Color32(0, 0, 0, 255));
        }
        //level
        if (restartFlag)
        {
            levelIndex = levelNumb;
        }
        else
        {
            // The integer overload excludes the upper bound, so the index is 0 to 4, and track,
            // startPos and map each need at least five children.
            levelIndex = UnityEngine.Random.Range(0, 5);
            levelNumb = levelIndex;
        }
        temptrack = track.GetChild(levelIndex);
        temptrack.gameObject.SetActive(true);
        tempstart = startPos.GetChild(levelIndex);
        Transform rivalPos0 = tempstart.GetChild(0);
        Transform rivalPos1 = tempstart.GetChild(1);
        Transform rivalPos2 = tempstart.GetChild(2);
        // The whole holder moves, carrying the player's car onto slot 3 of the grid.
        tempHolder.position = tempstart.GetChild(3).position;
        tempHolder.rotation = tempstart.GetChild(3).rotation;

        tempmap = map.GetChild(levelIndex);
        tempmap.gameObject.SetActive(true);

        // Rivals are placed and activated now, but their Waypoints driving and non-kinematic
        // physics are switched on only in StartRace.
        tempInstances[0] = Instantiate(enemyVehical[0], rivalPos0.position, rivalPos0.rotation);
        tempInstances[0].gameObject.SetActive(true);
        tempInstances[1] = Instantiate(enemyVehical[1], rivalPos1.position, rivalPos1.rotation);
        tempInstances[1].gameObject.SetActive(true);
        tempInstances[2] = Instantiate(enemyVehical[2], rivalPos2.position, rivalPos2.rotation);
        tempInstances[2].gameObject.SetActive(true);

        // Both start together: the countdown shows 3, 2, 1 and GO at one-second steps and ends at
        // four seconds, exactly when StartRace hides the text and releases the cars.
        StartCoroutine(raceFont());
        StartCoroutine(StartRace());

        // Sums every segment of the closed loop, including last point back to first; points at 0,
        // 10 and 20 on a line give 10 + 10 + 20 = 40, then 400 after scaling.
        for (int i = 0; i < temptrack.childCount; i++)
        {
            if (i == temptrack.childCount - 1)
            {
                totalDistance += Vector3.Distance(temptrack.GetChild(i).position, temptrack.GetChild(0).position);
            }
            else
            {
                totalDistance += Vector3.Distance(temptrack.GetChild(i).position, temptrack.GetChild(i + 1).position);
            }
        }
        totalDistance *= 10;
 
        // Each case rotates the same three profiles (21/3, 19/4, 16/5) among the rivals, so one
        // rival always gets the fastest; rand 1 hands it to rival 1.
        int rand = UnityEngine.Random.Range(0, 3);
        switch (rand)
        {
            case 0:
                tempInstances[0].GetComponent<Waypoints>().speed = 21;
                tempInstances[0].GetComponent<Waypoints>().stopW8 = 3;
                tempInstances[1].GetComponent<Waypoints>().speed = 19;
                tempInstances[1].GetComponent<Waypoints>().stopW8 = 4;
                tempInstances[2].GetComponent<Waypoints>().speed = 16;
                tempInstances[2].GetComponent<Waypoints>().stopW8 = 5;

                break;
            case 1:

                tempInstances[0].GetComponent<Waypoints>().speed = 16;
                tempInstances[0].GetComponent<Waypoints>().stopW8 = 5;
                tempInstances[1].GetComponent<Waypoints>().speed = 21;
                tempInstances[1].GetComponent<Waypoints>().stopW8 = 3;
                tempInstances[2].GetComponent<Waypoints>().speed = 19;
                tempInstances[2].GetComponent<Waypoints>().stopW8 = 4;

                break;
            case 2:

                tempInstances[0].GetComponent<Waypoints>().speed = 19;
                tempInstances[0].GetComponent<Waypoints>().stopW8 = 4;
                tempInstances[1].GetComponent<Waypoints>().speed = 16;
                tempInstances[1].GetComponent<Waypoints>().stopW8 = 5;
                tempInstances[2].GetComponent<Waypoints>().speed = 21;
                tempInstances[2].GetComponent<Waypoints>().stopW8 = 3;

                break;
        }

      
    }
    /// <summary>
    /// Name rows sit at panel children 1, 4, 7 and 10 with times at 2, 5, 8 and 11. Only the
    /// player's row shows the real min:sec; the other rows get fixed seconds on minutes offset from
    /// the player's, e.g. second place at 2:05 shows the leader at 1:10, third at 3:16, fourth at
    /// 4:42. Earnings are 5000, 2500, 1000 or nothing, and if no entry equals "Player" only the
    /// names are filled.
    /// </summary>
    public void GameOver(int min,int sec)
    {
        gameOver.GetChild(1).GetComponent<Text>().text = pos[0];
        gameOver.GetChild(4).GetComponent<Text>().text = pos[1];
        gameOver.GetChild(7).GetComponent<Text>().text = pos[2];
        gameOver.GetChild(10).GetComponent<Text>().text = pos[3];
        if (pos[0] == "Player")
        {
            PlayerPrefs.SetInt("gameEarning", PlayerPrefs.GetInt("gameEarning") + 5000);
            gameOver.GetChild(2).GetComponent<Text>().text = (min) + ":" + sec.ToString("00");
            gameOver.GetChild(1).GetComponent<Text>().color = new Color32(255, 142, 0, 255);
            gameOver.GetChild(5).GetComponent<Text>().text = (min + 1) + ":" + "25";
            gameOver.GetChild(8).GetComponent<Text>().text = (min + 1) + ":" + "38";
            gameOver.GetChild(11).GetComponent<Text>().text = (min + 2) + ":" + "53";

        }
        else if (pos[1] == "Player")
        {
            PlayerPrefs.SetInt("gameEarning", PlayerPrefs.GetInt("gameEarning") + 2500);

            gameOver.GetChild(2).GetComponent<Text>().text = (min - 1) + ":" + "10";
            gameOver.GetChild(5).GetComponent<Text>().text = (min ) + ":" + sec.ToString("00");
            gameOver.GetChild(4).GetComponent<Text>().color = new Color32(255, 142, 0, 255);
            
            gameOver.GetChild(8).GetComponent<Text>().text = (min + 1) + ":" + "16";
            gameOver.GetChild(11).GetComponent<Text>().text = (min + 2) + ":" + "42";
        }
        else if (pos[2] == "Player")
        {
            PlayerPrefs.SetInt("gameEarning", PlayerPrefs.GetInt("gameEarning") + 1000);

            gameOver.GetChild(2).GetComponent<Text>().text = (min - 2) + ":" + "22";
            gameOver.GetChild(5).GetComponent<Text>().text = (min - 1) + ":" + "36";
            gameOver.GetChild(8).GetComponent<Text>().text = (min ) + ":" + sec.ToString("00");
            gameOver.GetChild(7).GetComponent<Text>().color = new Color32(255, 142, 0, 255);
           
            gameOver.GetChild(11).GetComponent<Text>().text = (min + 1) + ":" + "27";
        }
        else if (pos[3] == "Player")
        {
            gameOver.GetChild(2).GetComponent<Text>().text = (min - 2) + ":" + "41";
            gameOver.GetChild(5).GetComponent<Text>().text = (min - 1) + ":" + "06";
            gameOver.GetChild(8).GetComponent<Text>().text = (min - 1) + ":" + "18";
            gameOver.GetChild(11).GetComponent<Text>().text = (min ) + ":" + sec.ToString("00");
            gameOver.GetChild(10).GetComponent<Text>().color = new Color32(255, 142, 0, 255);
          
        }
        // The earnings text and TotalEarning are updated right away, before the delayed teardown
        // in ShowResults runs.
        StartCoroutine(ShowResults());
        // Child 14's first child shows this race's earnings, which are then added to the lasting
        // TotalEarning.
        gameOver.GetChild(14).GetChild(0).GetComponent<Text>().text = "$"+ PlayerPrefs.GetInt("gameEarning");
        PlayerPrefs.SetInt("TotalEarning", PlayerPrefs.GetInt("TotalEarning") + PlayerPrefs.GetInt("gameEarning"));

    }
    /// <summary>
    /// Four seconds after the results are written, it hides the car, child 11 of the panel's root
    /// and MapCamera, starts the panel reveal and advances CBGameOver.
    /// </summary>
    IEnumerator ShowResults()
    {
        yield return new WaitForSeconds(4);
        player.gameObject.SetActive(false);
        gameOver.root.GetChild(11).gameObject.SetActive(false);
        GameObject.Find("MapCamera").SetActive(false);
        StartCoroutine(gameOverAnime());
        PlayerPrefs.SetInt("CBGameOver", PlayerPrefs.GetInt("CBGameOver") + 1);

        // Reaching 3 resets the counter, so the stored value cycles 1, 2, 0.
        if (PlayerPrefs.GetInt("CBGameOver") == 3)
        {
            PlayerPrefs.SetInt("CBGameOver", 0);
        }
    }
    IEnumerator gameOverAnime()
    {
        gameOver.gameObject.SetActive(true);
        // Reveals the panel three children per half second, so its child count must be a multiple
        // of three or GetChild goes out of range.
        for (int i = 0; i < gameOver.childCount; i += 3)
        {
            gameOver.GetChild(i).gameObject.SetActive(true);
            gameOver.GetChild(i+1).gameObject.SetActive(true);
            gameOver.GetChild(i+2).gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }

    }
    /// <summary>
    /// Shows 3, 2, 1, then GO, one second each.
    /// </summary>
    IEnumerator raceFont()
    {
        for (int i = 3; i >= 0; i--)
        {
            if (i == 0)
            {
                raceText.text = "GO!";
            }
            else
            {
                raceText.text = i.ToString();
            }
            yield return new WaitForSeconds(1);

        }
    }
    IEnumerator StartRace()
    {
        yield return new WaitForSeconds(4);
        raceText.gameObject.SetActive(false);
        nitro.gameObject.SetActive(true);
        reset.gameObject.SetActive(true);

        // Each car gets the chosen track as its route; these names are what the ranking loop
        // writes into pos.
        tempInstances[0].GetComponent<Waypoints>().target = temptrack;
        tempInstances[0].GetComponent<Waypoints>().enabled = true;
        tempInstances[0].GetComponent<Rigidbody>().isKinematic = false;
        tempInstances[0].name = "Jhony";

        tempInstances[1].GetComponent<Waypoints>().target = temptrack;
        tempInstances[1].GetComponent<Waypoints>().enabled = true;
        tempInstances[1].GetComponent<Rigidbody>().isKinematic = false;
        tempInstances[1].name = "Lee";

        tempInstances[2].GetComponent<Waypoints>().target = temptrack;
        tempInstances[2].GetComponent<Waypoints>().enabled = true;
        tempInstances[2].GetComponent<Rigidbody>().isKinematic = false;
        tempInstances[2].name = "Brandon";

        // The player is found again by its tag, replacing the reference from Start, and renamed
        // "Player", the exact string GameOver looks for.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        player.GetComponent<Waypoints>().target = temptrack;
        player.GetComponent<Waypoints>().enabled = true;
        player.GetComponent<Rigidbody>().isKinematic = false;
        player.name = "Player";

        // The race clock starts at the same moment the cars are released.
        timestart.GetComponent<timer>().enabled = true;

        StartCoroutine(TestPosition());
       
    }
    /// <summary>
    /// Orders cars by ascending distanceTravelCar in place and returns the same list; equal values
    /// never swap, so ties keep their input order.
    /// </summary>
    public List<Transform> bubblesort(List<Transform> a)
    {
        for (int i = 1; i <= a.Count; i++)
        {
            for (int j = 0; j < (a.Count - i); j++)
            {
                if (a[j].GetComponent<Waypoints>().distanceTravelCar() > a[j + 1].GetComponent<Waypoints>().distanceTravelCar())
                {
                    Transform temp = a[j];
                    a[j] = a[j + 1];
                    a[j + 1] = temp;
                }

            }
        }

        return a;
    }
    /// <summary>
    /// Once per second, ranks by bubblesort and writes pos and the player's place as "n/4".
    /// </summary>
    IEnumerator Positioning()
    {
        yield return new WaitForSeconds(1);
       
        position.Add(tempInstances[0]);
        position.Add(tempInstances[1]);
        position.Add(tempInstances[2]);
        position.Add(player);
        position = bubblesort(position);
        pos[0] = position[0].name;
        pos[1] = position[1].name;
        pos[2] = position[2].name;
        pos[3] = position[3].name;

        for (int i = 0; i < pos.Length; i++)
        {
            // Both "Player" and "Player1" count as the local player.
            if (pos[i] == "Player" || pos[i]=="Player1")
            {
                posText.text = (i + 1) + "/4";
            }
        }
        position.Clear();
        // Restarting itself after each one-second wait makes the ranking run for as long as the
        // object stays active.
        StartCoroutine(Positioning());
    }
    /// <summary>
    /// Ranking loop started by StartRace, ordering by chkLap and otherwise working like
    /// Positioning.
    /// </summary>
    IEnumerator TestPosition()
    {
        yield return new WaitForSeconds(1);

        position.Add(tempInstances[0]);
        position.Add(tempInstances[1]);
        position.Add(tempInstances[2]);
        position.Add(player);
        // The list is refilled from scratch each tick, so pos always holds exactly four names.
        position = chkLap(position);
        pos[0] = position[0].name;
        pos[1] = position[1].name;
        pos[2] = position[2].name;
        pos[3] = position[3].name;

        for (int i = 0; i < pos.Length; i++)
        {
            if (pos[i] == "Player" || pos[i] == "Player1")
            {
                posText.text = (i + 1) + "/4";
            }
        }
        position.Clear();
        StartCoroutine(TestPosition());
    }
    /// <summary>
    /// Sorts so that more laps comes first, then the higher waypoint index, then the smaller
    /// distance to the next waypoint. Example: A on lap 2 at waypoint 5 and B on lap 2 at waypoint
    /// 7 puts B ahead; with both laps and waypoints equal, the car nearer its next waypoint leads.
    /// Full ties never swap, so they keep the order rivals 0, 1, 2, then the player.
    /// </summary>
    public List<Transform> chkLap(List<Transform> a)
    {
        for (int i = 1; i <= a.Count; i++)
        {
            for (int j = 0; j < (a.Count - i); j++)
            {
                if (a[j].GetComponent<Waypoints>().lapcoverd < a[j + 1].GetComponent<Waypoints>().lapcoverd)
                {
                    Transform temp = a[j];
                    a[j] = a[j + 1];
                    a[j + 1] = temp;
                }
                else if (a[j].GetComponent<Waypoints>().lapcoverd == a[j + 1].GetComponent<Waypoints>().lapcoverd)
                {
                    if (a[j].GetComponent<Waypoints>().waypoint < a[j + 1].GetComponent<Waypoints>().waypoint)
                    {
                        Transform temp = a[j];
                        a[j] = a[j + 1];
                        a[j + 1] = temp;
                    }
                    else if (a[j].GetComponent<Waypoints>().waypoint == a[j + 1].GetComponent<Waypoints>().waypoint)
                    {
                        if (a[j].GetComponent<Waypoints>().DistanceFromNextWayPoint() > a[j + 1].GetComponent<Waypoints>().DistanceFromNextWayPoint())
                        {
                            Transform temp = a[j];
                            a[j] = a[j + 1];
                            a[j + 1] = temp;
                        }
                    }
                }
            }
        }

        return a;
    }
}
