/*
 * Runs the player as a state machine driven from Update. Idle moves and opens the powers panel,
 * Interacting and Powering pass menu input to UIManager, Talking shows queued lines one at a time,
 * and Dead is final. UIManager calls back into Select and PowerSelect, which apply a fix to the
 * bug chosen in Bug.OnTriggerStay2D or use a power. Any code can queue dialogue through
 * stringToSay, and the end flags decide what happens when that queue empties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public PlayerState playerState;
    public float movementSpeed = 10f;

    public GameObject frontSprite;
    public GameObject backSprite;
    public GameObject playerCopy;

    [HideInInspector]
    public Rigidbody2D rb;

    /// <summary>
    /// Lines waiting to be shown. Idle switches to Talking whenever this list is not empty, and
    /// Submit removes the first line.
    /// </summary>
    public List<string> stringToSay;

    /// <summary>
    /// True for half a second after the add-force power is used; a Bug in range clears it when it
    /// pushes.
    /// </summary>
    public bool addForceNow;

    public int hp = 4;

    /// <summary>
    /// end blocks movement and power input; endGame and goodEndGame choose the outcome after the
    /// last queued line.
    /// </summary>
    public bool end;
    public bool endGame;
    public bool goodEndGame;

    public Image battleSkillBar;
    public bool skillBarActive;
    public Bug bugSelected;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // UIManager.Die is called every frame while the player is dead, because it counts down its
        // own timer.
        if (playerState == PlayerState.Dead)
        {
            UIManager.uIInstance.Die();
        }
        UIManager.uIInstance.SetHealthBar(hp);

        if (playerState == PlayerState.Idle)
        {
            if (stringToSay.Count > 0)
            {
                ChangeState(PlayerState.Talking);
            }
            else
                if (!endGame && !end)
            {
                if (Input.GetButtonDown("Fire1"))
                {
                    ChangeState(PlayerState.Powering);
                    UIManager.uIInstance.OpenPowers();
                    rb.velocity = Vector2.zero;
                }
                else
                {
                    Move(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
                }
            }
        }
        else if (playerState == PlayerState.Interacting)
        {
            if (Input.GetButtonDown("Vertical"))
            {
                if (Input.GetAxis("Vertical") > 0)
                {
                    UIManager.uIInstance.MoveUp();
                }
                else
                {
                    UIManager.uIInstance.MoveDown();
                }
            }
            if(Input.GetButtonDown("Submit")) {
                UIManager.uIInstance.Select();
            }
            if (Input.GetButtonDown("Cancel"))
            {
                CloseInteraction();
            }
        }
        else if (playerState == PlayerState.Powering)
        {
            if (Input.GetButtonDown("Vertical"))
            {
                if (Input.GetAxis("Vertical") > 0)
                {
                    UIManager.uIInstance.PowerMoveUp();
                }
                else
                {
                    UIManager.uIInstance.PowerMoveDown();
                }
            }
            if(Input.GetButtonDown("Submit")) {
                UIManager.uIInstance.PowerSelect();
            }
            if (Input.GetButtonDown("Cancel"))
            {
                ClosePowers();
            }
        }

        // This is a separate if, so a switch to Talking earlier in the same frame is handled in
        // that frame.
        if (playerState == PlayerState.Talking) {
            if (stringToSay.Count == 0)
            {
                if (endGame)
                {
                    // Setting hp to 1 makes the following TakeDamage drop it to 0 and switch to
                    // Dead.
                    hp = 1;
                    TakeDamage();
                }
                else if (goodEndGame)
                {
                    // Called every frame from here, which lets its timer run down.
                    UIManager.uIInstance.NiceEnding();
                }
                else
                {
                    UIManager.uIInstance.StopTalk();
                    ChangeState(PlayerState.Idle);
                }
            }
            else
            {
                UIManager.uIInstance.Talk(stringToSay[0]);
            }

            if(Input.GetButtonDown("Submit") && stringToSay.Count > 0) {
                stringToSay.RemoveAt(0);
            }
        }
    }

    public void ChangeState(PlayerState newState)
    {
        // Dead is final: no call can move the player out of it.
        if (playerState != PlayerState.Dead)
        {
            playerState = newState;
        }

    }

    public void AddNewFix()
    {
        UIManager.uIInstance.AddNewFix();
    }

    public void Move(float x, float y)
    {
        // Velocity is the axis value times the speed; with the default speed of 10, an axis value
        // of 0.5 gives 5 units per second.
        rb.velocity = new Vector2(x * movementSpeed, y * movementSpeed);
        AnimationManager(x, y);
    }

    public void TakeDamage()
    {
        hp--;
        if (hp <= 0)
        {
            ChangeState(PlayerState.Dead);
        }
        UIManager.uIInstance.SetHealthBar(hp);
        GameManager.instance.SetInterference(hp);
    }
    /// <summary>
    /// Moving up shows the back sprite and moving down shows the front sprite. Horizontal input
    /// mirrors both sprites by the sign of their x scale. Zero input on an axis keeps the last
    /// facing.
    /// </summary>
    public void AnimationManager(float x, float y)
    {
        if (y > 0)
        {
            frontSprite.SetActive(false);
            backSprite.SetActive(true);
        }else if(y < 0)
        {
            frontSprite.SetActive(true);
            backSprite.SetActive(false);
        }

        if (x > 0) {
            frontSprite.transform.localScale = new Vector3(1, 1, 1);
            backSprite.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        }else if(x < 0)
        {
            frontSprite.transform.localScale = new Vector3(-1, 1, 1);
            backSprite.transform.localScale = new Vector3(-0.5f, 0.5f, 1);
        }
    }

    public void Interact()
    {
        rb.velocity = Vector2.zero;
        UIManager.uIInstance.OpenInteractions();
        ChangeState(PlayerState.Interacting);
    }

    public void CloseInteraction()
    {
        UIManager.uIInstance.CloseInteractions();
        ChangeState(PlayerState.Idle);
    }

    public void ClosePowers()
    {
        UIManager.uIInstance.ClosePowers();
        ChangeState(PlayerState.Idle);
    }

    /// <summary>
    /// Indices follow the order of UIManager.commands: 0 scale, 1 rotate, 2 destroy, 3 material, 4
    /// change state. The bug itself decides whether the fix is right or wrong.
    /// </summary>
    public void Select(int selection)
    {
        if (bugSelected != null)
        {
            switch (selection)
            {
                case 0:
                    bugSelected.Scale();
                    ChangeState(PlayerState.Idle);
                    break;
                case 1:
                    bugSelected.Rotate();
                    ChangeState(PlayerState.Idle);
                    break;
                case 2:
                    bugSelected.Destroy();
                    ChangeState(PlayerState.Idle);
                    break;
                case 3:
                    bugSelected.ApplyMaterial();
                    ChangeState(PlayerState.Idle);
                    break;
                case 4:
                    bugSelected.ChangeState();
                    ChangeState(PlayerState.Idle);
                    break;
                default:
                    ChangeState(PlayerState.Idle);
                    break;
            }
        }
    }

    /// <summary>
    /// Index 0 spawns a copy of the player at its position, and index 1 opens the add-force window;
    /// this follows the order in which GameManager unlocks powers.
    /// </summary>
    public void PowerSelect(int selection)
    {
        if(UIManager.uIInstance.activePowers.Count > 0)
        {
            switch (selection)
            {
                case 0:
                    Instantiate(playerCopy, transform.position, Quaternion.identity);
                    ChangeState(PlayerState.Idle);
                    break;
                case 1:
                    StartCoroutine("AddForce");
                    ChangeState(PlayerState.Idle);
                    break;
            }
        }
        else
        {
            ChangeState(PlayerState.Idle);
        }
        
    }

    IEnumerator AddForce()
    {
        addForceNow = true;
        yield return new WaitForSeconds(0.5f);
        addForceNow = false;
    }
}
