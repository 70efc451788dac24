/*
 * Holds global game state reached through the static instance: the player, the bugs checked for
 * the ending, which kinds of fix have been used, and the screen interference effect. Bug calls
 * BugTypeDone on the first fix of each kind, and TakeDamage passes the player's hp to
 * SetInterference.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public PlayerController player;
    bool level1Cleard;
    public List<Bug> gameBugs;

    public MeshRenderer interference;

    public bool scaleBug;
    public bool rotateBug;
    public bool materialBug;
    public bool destroyBug;
    public int bugForPowers = 4;
    public GameObject particle;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetInterference(int hp) {
        // Zero or negative hp leaves the effect unchanged; hp 3 writes 0.01 and hp 1 writes 0.03.
        if (hp > 0)
        {
            LerpInterference(4 - hp);
        }
    }

    void LerpInterference(float value) {
        interference.material.SetFloat("_intencity", value / 100);
    }

    public void BugTypeDone()
    {
        // bugForPowers starts at 4 and drops once per new kind, and a power unlocks at each even
        // value. Trace: at 3 nothing happens, at 2 the first power unlocks because bugForPowers /
        // 2 == 1, at 1 nothing happens, and at 0 the second unlocks.
        bugForPowers--;
        if(bugForPowers % 2 == 0)
        {
            UIManager.uIInstance.AddNewPower();
            if(bugForPowers / 2 == 1) {
                player.stringToSay.Add("INSTANTIATE");
                player.stringToSay.Add("''You fixed 2 types of bug and obtained the ability to create copies of yourself in some special places''");
                player.stringToSay.Add("Perfect, this can help me get out of here");
                player.stringToSay.Add("''You can open the powers debug mode with left ctrl''");

            }
            else
            {
                player.stringToSay.Add("ADD FORCE");
                player.stringToSay.Add("You correct 4 types of bug and obtained the ability to use your strength and move some objects");
                player.stringToSay.Add("Wow, At least I thought I could do that already…");
            }
        }
    }

    public bool CheckAllDone()
    {
        for(int i = 0; i < gameBugs.Count; i++)
        {
            if (!gameBugs[i].done)
            {
                return false;
            }
        }
        return true;
    }
}
