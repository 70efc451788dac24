/*
 * Draws the interaction and powers menus, the speech balloon, the health bar and the death and win
 * screens, all reached through the static uIInstance. Fix commands and powers unlock in list order
 * into activeCommands and activePowers. Each menu shows only unlocked entries and marks the
 * current one by turning on its Image while the others stay off. PlayerController sends menu input
 * here, and Select and PowerSelect hand the current index back to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager uIInstance;
    public GameObject interactionsPanel;
    public GameObject powersPanel;
    /// <summary>
    /// Index of the highlighted entry; the move methods keep it between 0 and the number of
    /// unlocked entries minus one.
    /// </summary>
    public int commandCounter;
    public int powersCounter;
    /// <summary>
    /// Full lists in unlock order; AddNewFix and AddNewPower keep the active lists a prefix of
    /// these.
    /// </summary>
    public List<Image> commands;
    public List<Image> powers;
    public Text baloonText;
    public Image baloon;
    public List<Image> activeCommands = new List<Image>();
    public List<Image> activePowers = new List<Image>();
    public Image healthBar;
    public Text healthText;

    public GameObject deathPanel;
    public Text deathText;
    /// <summary>
    /// Shared by Die and NiceEnding as a countdown in seconds.
    /// </summary>
    public float timer = 7;

    public GameObject winPanel;
    public GameObject finalBaloon;
    public Text winText;

    // Start is called before the first frame update
    void Start()
    {
        // Assigned in Start rather than Awake, so it may still be null while other components'
        // Start methods run.
        uIInstance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddNewFix()
    {
        // Appends the next locked command, so it must not be called more times than commands has
        // entries.
        activeCommands.Add(commands[activeCommands.Count]);
    }

    public void AddNewPower()
    {
        activePowers.Add(powers[activePowers.Count]);
    }

    public void OpenInteractions()
    {
        interactionsPanel.SetActive(true);
        CheckSelections();
    }

    public void OpenPowers()
    {
        powersPanel.SetActive(true);
        CheckPowersSelections();
    }

    public void CloseInteractions()
    {
        interactionsPanel.SetActive(false);
    }

    public void ClosePowers()
    {
        powersPanel.SetActive(false);
    }

    void CheckActiveFixes()
    {
        // Hides every command object and then shows the unlocked ones, so locked entries never
        // appear.
        for(int i = 0; i < commands.Count; i++)
        {
            commands[i].gameObject.SetActive(false);
        }
        for(int i = 0; i < activeCommands.Count; i++)
        {
            activeCommands[i].gameObject.SetActive(true);
        }
    }

    void CheckActivePowers()
    {
        for (int i = 0; i < powers.Count; i++)
        {
            powers[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < activePowers.Count; i++)
        {
            activePowers[i].gameObject.SetActive(true);
        }
    }

    public void CheckSelections()
    {
        CheckActiveFixes();
        // Only the Image at commandCounter stays on. For example, with three unlocked and the
        // counter at 1, images 0 and 2 are turned off. A counter above 4 matches no case and
        // changes nothing.
        switch (commandCounter)
        {
            case 0:
                for(int i = 0; i < activeCommands.Count; i++)
                {
                    if(i != 0)
                    {
                        activeCommands[i].enabled = false;
                    }else if(activeCommands.Count > 0)
                    {
                        activeCommands[i].enabled = true;
                    }
                }
                break;
            case 1:
                for (int i = 0; i < activeCommands.Count; i++)
                {
                    if (i != 1)
                    {
                        activeCommands[i].enabled = false;
                    }
                    else
                    {
                        activeCommands[i].enabled = true;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < activeCommands.Count; i++)
                {
                    if (i != 2)
                    {
                        activeCommands[i].enabled = false;
                    }
                    else
                    {
                        activeCommands[i].enabled = true;
                    }
                }
                break;
            case 3:
                for (int i = 0; i < activeCommands.Count; i++)
                {
                    if (i != 3)
                    {
                        activeCommands[i].enabled = false;
                    }
                    else
                    {
                        activeCommands[i].enabled = true;
                    }
                }
                break;
            case 4:
                for (int i = 0; i < activeCommands.Count; i++)
                {
                    if (i != 4)
                    {
                        activeCommands[i].enabled = false;
                    }
                    else
                    {
                        activeCommands[i].enabled = true;
                    }
                }
                break;
        }
    }

    public void CheckPowersSelections()
    {
        CheckActivePowers();
        switch (powersCounter)
        {
            case 0:
                for (int i = 0; i < activePowers.Count; i++)
                {
                    if (i != 0)
                    {
                        activePowers[i].enabled = false;
                    }
                    else
                    {
                        activePowers[i].enabled = true;
                    }
                }
                break;
            case 1:
                for (int i = 0; i < activePowers.Count; i++)
                {
                    if (i != 1)
                    {
                        activePowers[i].enabled = false;
                    }
                    else
                    {
                        activePowers[i].enabled = true;
                    }
                }
                break;
        }
    }

    public void MoveUp()
    {
        if(commandCounter > 0)
        {
            commandCounter--;
        }
        CheckSelections();
    }

    public void MoveDown()
    {
        // With three unlocked commands the counter stops at 2; with none, Count - 1 is -1 and the
        // counter stays where it is.
        if (commandCounter < activeCommands.Count - 1)
        {
            commandCounter++;
        }
        CheckSelections();
    }

    public void PowerMoveUp()
    {
        if(powersCounter > 0)
        {
            powersCounter--;
        }
        CheckPowersSelections();
    }

    public void PowerMoveDown()
    {
        if (powersCounter < activePowers.Count - 1)
        {
            powersCounter++;
        }
        CheckPowersSelections();
    }

    public void Select()
    {
        // With nothing unlocked the player gets -1, which falls to the default case and returns to
        // Idle. The panel closes in both cases.
        if (activeCommands.Count > 0)
        {
            GameManager.instance.player.Select(commandCounter);
        }
        else
        {
            GameManager.instance.player.Select(-1);
        }
        CloseInteractions();
    }

    public void PowerSelect()
    {
        GameManager.instance.player.PowerSelect(powersCounter);
        ClosePowers();
    }

    public void Talk(string s)
    {
        // Talk is called every frame while a line is queued, so the balloon keeps showing the
        // current first line.
        baloonText.text = s;
        baloonText.enabled = true;
        baloon.enabled = true;
    }

    public void StopTalk()
    {
        baloon.enabled = false;
        baloonText.enabled = false;
    }

    public void SetHealthBar(int hp)
    {
        // hp 4 to 1 map to green, yellow, orange and red, each with a resolution label; any other
        // value, such as 0 after death, leaves the bar as it was.
        switch (hp)
        {
            case 1:
                healthBar.color = Color.red;
                healthText.text = "144p";
                break;
            case 2:
                healthBar.color = new Color(1f, 0.5f, 0f);
                healthText.text = "420p";
                break;
            case 3:
                healthBar.color = Color.yellow;
                healthText.text = "1080p";
                break;
            case 4:
                healthBar.color = Color.green;
                healthText.text = "4K";
                break;
        }
    }

    public void Die()
    {
        // Called every frame while the player is dead. With the default timer of 7, each label
        // stays up for one second; after 1.5 seconds the timer is 5.5 and the 5 line shows.
        // Between 1 and 0 it calls Application.Quit, which has no effect inside the editor.
        deathPanel.SetActive(true);
        timer -= Time.deltaTime;
        if(timer > 6)
        {
            deathText.text = "Game over, you lost. The game will crash in 6...";
        }
        else
            if (timer > 5)
        {
            deathText.text = "Game over, you lost. The game will crash in 5...";
        }
        else
            if (timer > 4)
        {
            deathText.text = "Game over, you lost. The game will crash in 4...";
        }
        else
            if (timer > 3)
        {
            deathText.text = "Game over, you lost. The game will crash in 3...";
        }
        else
            if (timer > 2)
        {
            deathText.text = "Game over, you lost. The game will crash in 2...";
        }
        else
            if (timer > 1)
        {
            deathText.text = "Game over, you lost. The game will crash in 1...";
        }
        else
            if (timer > 0)
        {
            Application.Quit();
        }
    }

    public void NiceEnding()
    {
        // Also called every frame; it quits once the shared timer reaches zero, about seven
        // seconds with the default value.
        winPanel.SetActive(true);
        timer -= Time.deltaTime;
        finalBaloon.SetActive(true);
        if (timer <= 0)
        {
            Application.Quit();
        }
    }
}
