/*
 * Drives the game's screens from one component: the title menu, the in-game HUD with score and
 * multiplier bar, and the end menu with either a top-eight score table or a credits view. Play
 * starts when the GreenLaser button or StartGame loads the Game scene additively. A coroutine then
 * shows the HUD and runs the multiplier decay for as long as this object lives. EndGame records
 * the score and returns to the end menu, and Restart reloads the Game scene. Other objects reach
 * this component through the static globalInstance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XInputDotNetPure;


public class UIObjects : MonoBehaviour
{
    private Canvas menuCanvas;
    private Animator anim;
    public Image WaveImage;
    public List<Image> WaveFormList = new List<Image>();
    public Image BoostImage;
    public Text scoreText;
    public Image menuBG;
    public GameObject menuGO;
    private Vector2 stickDirection;
    public int score;
    public GameObject resultsGO;
    public float angleForHands;
    public int multi = 1;
    /// <summary>
    /// current is the multiplier bar's fill and to is the level it drains toward; to is never
    /// assigned, so it stays 0.
    /// </summary>
    private float current = 0.99f, to;
    private Coroutine multiplierCoroutine;
    public bool enableMultiplier = true;
    /// <summary>
    /// True while a menu is showing; Update checks it so the GreenLaser button starts a game only
    /// once per menu, and only while no Game scene is loaded.
    /// </summary>
    private bool menu = true;
    public List<GameObject> buttons = new List<GameObject>();
    /// <summary>
    /// Keyed by score, so two runs with the same score share one entry and the later name wins.
    /// </summary>
    public Dictionary<int, string> results = new Dictionary<int, string>();
    public List<Text> resultTexts = new List<Text>();

    private static UIObjects instance;
    public static UIObjects globalInstance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // The first instance to wake keeps the slot; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void EndGame()
    {
        ShowHUD(false);
        PrepareMenu(1);
        RegisterScore(score, " ");
        // PrepareMenu(1) hides the results panel, so it is shown again here; with credits cleared,
        // Credits keeps it visible and labels the button CREDITS.
        resultsGO.SetActive(true);
        credits = false;
        Credits();
        audioScript.GameToMenu();
        UpdateScores();
    }
    Audio audioScript;
    public List<Animator> anims = new List<Animator>();
    private void Start()
    {
        // With credits false this shows the results panel, which the next line hides again for the
        // title screen.
        Credits();
        title.enabled = true;
        resultsGO.SetActive(false);
        menuCanvas = GetComponent<Canvas>();
        anim = GetComponent<Animator>();
        BoostImage.fillAmount = 0;
        score = 0;

        boster2IMG.color = new Color(255, 0, 0);
        OnScoreChange();
        ShowHUD(false);
        DisableAllButtons();
        PrepareMenu(0);
        audioScript = FindObjectOfType<Audio>();
        audioScript.GameToMenu();
        UpdateScores();
    }

    private void UpdateScores()
    {
        // Highest score first, each line reading like "1200 - name"; RegisterScore keeps at most
        // eight entries, and resultTexts needs a Text for each one.
        var result = results.OrderByDescending(entry => entry.Key);

        int count = 0;
        foreach (var k in result)
        {
            resultTexts[count].text = k.Key + " - " + k.Value;
            count++;
            if (count > 8) break;
        }
    }

    public void StartGame()
    {
        audioScript.MenuToGame();
        DisableAllButtons();
        SceneManager.LoadScene("Game", LoadSceneMode.Additive);
        // An additively loaded scene is only in place from the next frame, which EnterGame waits for
        // before showing the HUD.
        StartCoroutine(EnterGame());
    }

    public Image boster2IMG;
    int idused;
    public Text creditsButtonText;
    public Image BGMenu, BGCredits;
    bool credits;
    public Image bgRef;
    public Image title;
    

    public void CreditsScreenClick()
    {
        credits = !credits;
        Credits();
    }
    void Credits()
    {
        if (credits)
        {
            bgRef = BGCredits;
            creditsButtonText.text = "RESULTS";
            resultsGO.SetActive(false);
        }

        if (!credits)
        {
            bgRef = BGMenu;
            creditsButtonText.text = "CREDITS";
            resultsGO.SetActive(true);
        }
    }

    IEnumerator EnterGame()
    {
        yield return null;
        if (multiplierCoroutine == null)
        {
            multiplierCoroutine = StartCoroutine(Multiplier());
        }
        ShowHUD(true);
        DisableAllButtons();
        ShowMenu(false);
        WaveImage.enabled = true;
        // The title stays on screen for seven seconds after play starts.
        yield return new WaitForSeconds(7f);
        title.enabled = false;
    }

    private void Update()
    {
        if (Input.GetButtonDown("GreenLaser") && menu && !SceneManager.GetSceneByName("Game").isLoaded)
        {
            menu = false;
            StartGame();
            SwapWaveImage((int)WaveType.Square);
        }
    }

    public void Quit()
    {
        // State is saved before quitting, and likewise before restarting.
        SaveSystem.globalInstance.SaveState();
        Application.Quit();
    }

    public void Restart()
    {
        SaveSystem.globalInstance.SaveState();
        StartCoroutine(Unload());
    }

    IEnumerator Unload()
    {
        // MoveTowardsPlayer objects are destroyed before the scene is unloaded, and one frame
        // passes before the reload starts.
        MoveTowardsPlayer[] objs = FindObjectsOfType<MoveTowardsPlayer>();

        foreach (var o in objs)
        {
            Destroy(o.gameObject);
        }

        SceneManager.UnloadScene("Game");

        yield return null;

        SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);

        // Waits for loading to finish before resetting the score and showing the HUD, which also
        // resets the multiplier to 1.
        while (!SceneManager.GetSceneByName("Game").isLoaded)
        {
            yield return null;
        }
        score = 0;
        OnScoreChange();
        DisableAllButtons();
        audioScript.MenuToGame();
        ShowMenu(false);
        ShowHUD(true);
    }

    public void IncreaseMultiplier()
    {
        if (enableMultiplier)
        {
            multi++;
            // Capped at 5, so boostImages needs at least five sprites; each gain refills the bar.
            multi = Mathf.Clamp(multi, 1, 5);
            BoostImage.sprite = boostImages[multi - 1];
            boster2IMG.sprite = boostImages[multi - 1];
            current = 1;
            BoostImage.fillAmount = current;
        }
    }

    IEnumerator Multiplier()
    {
        while (true)
        {
            yield return null;
            // The bar drains by one tenth per second, so a full bar empties in ten seconds; at
            // multiplier 3 with no new gains it falls to 2 after ten seconds and to 1 after
            // twenty.
            current = Mathf.MoveTowards(current, to, Time.deltaTime / 10);
            BoostImage.fillAmount = current;
            if (current <= to && multi > 1)
            {
                multi--;
                Debug.Log(multi);
                BoostImage.sprite = boostImages[multi - 1];
                boster2IMG.sprite = boostImages[multi - 1];
                current = 1;
                BoostImage.fillAmount = current;
            }
            // At the floor the bar is held full and the first sprite stays shown.
            if (multi == 1)
            {
                BoostImage.fillAmount = 1;
                BoostImage.sprite = boostImages[multi - 1];
                boster2IMG.sprite = boostImages[multi - 1];
            }
        }
    }

    public List<Sprite> boostImages = new List<Sprite>();

    public void ShowHUD(bool v)
    {
        WaveImage.enabled = v;
        BoostImage.enabled = v;
        scoreText.enabled = v;
        if (v)
        {
            // Showing the HUD always restarts the multiplier at 1 with a full bar.
            multi = 1;
            BoostImage.fillAmount = 1;
            BoostImage.sprite = boostImages[multi - 1];
            boster2IMG.sprite = boostImages[multi - 1];

        }
    }

    private void DisableAllButtons()
    {
        foreach (GameObject button in buttons)
        {
            button.SetActive(false);
        }
    }

    public void PrepareMenu(int id)
    {
        
        ShowMenu(true);
        // Id 0 is the title menu with buttons 0 and 1, and id 1 the end menu with buttons 2 to 4;
        // any other id only shows the menu.
        switch (id)
        {
            case 0:
                ShowHUD(false);
                buttons[0].SetActive(true);
                buttons[1].SetActive(true);
                resultsGO.SetActive(false);
                break;
            case 1:
                ShowHUD(false);
                resultsGO.SetActive(false);
                buttons[2].SetActive(true);
                buttons[3].SetActive(true);
                buttons[4].SetActive(true);
                break;
            default:
                break;
        }
    }
    private void ShowMenu(bool b)
    {
        menuGO.SetActive(b);
        // The background is enabled even when the menu is being hidden.
        menuBG.enabled = true;
        menu = b;
    }

    public void AddScore(int toAdd)
    {
        // For example, 10 points at multiplier 3 add 30.
        score += toAdd * multi;
        OnScoreChange();
    }

    public void ResetScore()
    {
        score = 0;
        OnScoreChange();
    }

    public void RegisterScore(int score, string name)
    {
        results[score] = name;

        var result = results.OrderByDescending(entry => entry.Key);

        Dictionary<int, string> sorted = new Dictionary<int, string>();
        int count = 0;
        foreach(var k in result)
        {
            sorted.Add(k.Key, k.Value);
            count++;
            // Stops after eight entries, so only the eight highest scores stay; a new score below
            // all of them is added and then dropped.
            if (count > 7) break;
        }
        results = sorted;

        
    }

    public void OnScoreChange()
    {
        scoreText.text = score.ToString();
    }

    public void SwapWaveImage(int id)
    {
        WaveImage.enabled = true;
        // idused starts at 0, so asking for 0 before any other swap leaves the image unchanged; an
        // id outside WaveFormList only enables the image.
        if (id != idused)
        {
            for (int i = 0; i < WaveFormList.Count; i++)
            {
                if (id == i)
                {
                    Debug.Log(id);
                    idused = id;
                    WaveImage.sprite = WaveFormList[i].sprite;
                    WaveImage.color = WaveFormList[i].color;
                }
            }
        }
    }

    public void ButtonClick()
    {

    }
}
