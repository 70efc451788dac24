/*
 * Puts a fixable broken object in the level, where each problem flag set on it can be cleared only
 * by the matching fix. The player opens the interaction menu from inside its trigger box, and
 * PlayerController.Select then calls Scale, Rotate, Destroy, ApplyMaterial or ChangeState on it. A
 * right fix applies the stored correct value, and a wrong one costs the player a hit. Pushable
 * objects instead step one unit away from the player during the add-force window, and they count
 * as fixed once they stand on their pillar. CheckIfDone marks the object done for
 * GameManager.CheckAllDone and queues dialogue, and the boss runs the end sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider2D))]
public class Bug : MonoBehaviour
{
    /// <summary>
    /// Pending problems. Each fix method clears only its own flag, and CheckIfDone needs all six
    /// flags cleared, canAddForce and changeStateProblem included.
    /// </summary>
    [Header("Bugs")]
    public bool scaleProblem;
    public bool rotationProblem;
    public bool missingMaterialProblem;
    public bool toDestroy;
    public bool changeStateProblem;
    /// <summary>
    /// Set on a pushable object. It is cleared only when the object reaches the pillar's x and y,
    /// which also counts as its fix.
    /// </summary>
    public bool canAddForce;
    bool moving;
    /// <summary>
    /// Update sets openBarPressed, and OnTriggerStay2D reads openBarDown.
    /// </summary>
    bool openBarPressed;
    bool openBarDown;

    [Space(10)]
    public bool firstWaterWell;
    public bool firstTree;
    public bool firstMaterialHouse;
    public bool marioTube;
    public bool wakawaka;

    /// <summary>
    /// Only an object with boss set accepts ChangeState; on any other object that choice counts as
    /// a wrong fix.
    /// </summary>
    public bool boss;

    /// <summary>
    /// The fix methods write these back: rightScale to localScale, rightRotation to
    /// localEulerAngles and rightMaterial to the mesh material.
    /// </summary>
    [Header("Fixes")]
    public Vector3 rightScale;
    public Vector3 rightRotation;
    public Material rightMaterial;

    MeshRenderer renderer;
    public SpriteRenderer spriteRenderer;

    public Animator bossAnim;
    /// <summary>
    /// pillar is the spot a pushable object must reach, and wallToOpen, when set, is hidden at that
    /// moment.
    /// </summary>
    public GameObject pillar;
    public GameObject wallToOpen;
    /// <summary>
    /// Set by CheckIfDone once no problem flag remains; GameManager.CheckAllDone needs it on every
    /// listed bug.
    /// </summary>
    public bool done;

    /// <summary>
    /// trigger is the required box that lets the player start an interaction and is turned off once
    /// the object is fixed; collider is the polygon shape that Destroy turns off.
    /// </summary>
    BoxCollider2D trigger;
    PolygonCollider2D collider;

    private void Start()
    {
        collider = GetComponent<PolygonCollider2D>();
        trigger = GetComponent<BoxCollider2D>();

        // TryGetComponent replaces any inspector value of these three fields and leaves a field
        // null when its component is missing, which is why Destroy null-checks both renderers.
        TryGetComponent<MeshRenderer>(out renderer);
        TryGetComponent<SpriteRenderer>(out spriteRenderer);
        TryGetComponent<Animator>(out bossAnim);
    }

    private void Update()
    {
        if (Input.GetButtonDown("OpenBar"))
        {
            openBarPressed = true;
        }
        if (canAddForce)
        {
            // pillar must be assigned whenever canAddForce is set. Exact equality can hold because
            // pushes move in whole units; for example, from (2,0) two left pushes reach a pillar
            // at (0,0).
            if (transform.position.x == pillar.transform.position.x && transform.position.y == pillar.transform.position.y)
            {
                canAddForce = false;
                CheckIfDone();
                if (wallToOpen)
                {
                    wallToOpen.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// A press of the open-bar button, read in a frame, counts for the next physics step only.
    /// </summary>
    private void FixedUpdate()
    {
        openBarDown = openBarPressed;
        openBarPressed = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            // An interaction starts only from Idle, on a physics step that carries an open-bar
            // press. The bug is recorded so that the menu choice is applied to it.
            if (GameManager.instance.player.playerState != PlayerState.Interacting && openBarDown && GameManager.instance.player.playerState == PlayerState.Idle)
            {
                GameManager.instance.player.Interact();
                GameManager.instance.player.bugSelected = this;
            }
            else
            {
                // The add-force power raises addForceNow for half a second, and clearing it here
                // makes one activation push one object once.
                if (GameManager.instance.player.addForceNow && canAddForce)
                {
                    GameManager.instance.player.addForceNow = false;

                    // The push goes away from the player along the axis with the larger gap.
                    // Example: a bug at (0,0) and a player at (1,3) give diffY -3 and diffX -1, so
                    // diffY < diffX and the bug moves down. On a tie the horizontal direction
                    // wins, so diffY -2 with diffX -2 moves left.
                    float diffY = (transform.position.y - GameManager.instance.player.transform.position.y);
                    float diffX = (transform.position.x - GameManager.instance.player.transform.position.x);

                    if (diffY < 0)
                    {
                        if (diffX < 0)
                        {
                            if (diffY < diffX)
                            {
                                AddForce(Vector2.down);
                            }
                            else
                            {
                                AddForce(Vector2.left);
                            }
                        }
                        else
                        {
                            if (Mathf.Abs(diffY) > diffX)
                            {
                                AddForce(Vector2.down);
                            }
                            else
                            {
                                AddForce(Vector2.right);
                            }
                        }
                    }
                    else
                    {
                        if (diffX > 0)
                        {
                            if (diffY > diffX)
                            {
                                AddForce(Vector2.up);
                            }
                            else
                            {
                                AddForce(Vector2.right);
                            }
                        }
                        else
                        {
                            if (diffY > Mathf.Abs(diffX))
                            {
                                AddForce(Vector2.up);
                            }
                            else
                            {
                                AddForce(Vector2.left);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// All four fix methods follow one pattern. A right fix applies the stored value, clears its
    /// flag and the player's selection, and runs CheckIfDone. Only the first fix of a kind across
    /// all bugs sets the GameManager flag and calls BugTypeDone, so each kind counts once toward
    /// powers. A wrong fix calls TakeDamage and leaves the selection in place.
    /// </summary>
    public void Rotate()
    {
        if (rotationProblem)
        {
            transform.localEulerAngles = rightRotation;
            rotationProblem = false;
            GameManager.instance.player.bugSelected = null;
            CheckIfDone();
            if (!GameManager.instance.rotateBug)
            {
                GameManager.instance.rotateBug = true;
                GameManager.instance.BugTypeDone();
            }
        }
        else
        {
            GameManager.instance.player.TakeDamage();
        }
    }

    public void Scale()
    {
        if (scaleProblem)
        {
            transform.localScale = rightScale;
            scaleProblem = false;
            GameManager.instance.player.bugSelected = null;
            CheckIfDone();
            if (!GameManager.instance.scaleBug)
            {
                GameManager.instance.scaleBug = true;
                GameManager.instance.BugTypeDone();
            }
        }
        else
        {
            GameManager.instance.player.TakeDamage();
        }
    }

    public void ApplyMaterial()
    {
        if (missingMaterialProblem)
        {
            renderer.material = rightMaterial;
            missingMaterialProblem = false;
            GameManager.instance.player.bugSelected = null;
            CheckIfDone();
            if (!GameManager.instance.materialBug)
            {
                GameManager.instance.materialBug = true;
                GameManager.instance.BugTypeDone();
            }
        }
        else
        {
            GameManager.instance.player.TakeDamage();
        }
    }

    /// <summary>
    /// Hides the object instead of removing it: both renderers and the polygon collider are turned
    /// off, while the trigger stays on until CheckIfDone finds every flag clear.
    /// </summary>
    public void Destroy()
    {
        if (toDestroy)
        {
            if (spriteRenderer != null)
            {
                spriteRenderer.enabled = false;
            }
            if (renderer != null)
            {
                renderer.enabled = false;
            }
            collider.enabled = false;
            toDestroy = false;
            GameManager.instance.player.bugSelected = null;
            CheckIfDone();
            if (!GameManager.instance.destroyBug)
            {
                GameManager.instance.destroyBug = true;
                GameManager.instance.BugTypeDone();
            }
        }
        else
        {
            GameManager.instance.player.TakeDamage();
        }

    }

    /// <summary>
    /// Moves the object exactly one unit in one of the four unit directions, unless RaycastAll
    /// finds a collider of another object within 1.5 units that way. Hits on the object's own
    /// colliders are skipped, since the ray starts inside the object. Any other direction does
    /// nothing.
    /// </summary>
    public void AddForce(Vector2 direction)
    {
        if (direction == Vector2.up)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y), direction, 1.5f);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject != this.gameObject)
                {
                    return;
                }
            }
            moving = false;
            transform.position = new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
            moving = true;
            return;
        }

        if (direction == Vector2.down)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y), direction, 1.5f);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject != this.gameObject)
                {
                    return;
                }
            }
            moving = false;
            transform.position = new Vector3(transform.position.x, transform.position.y - 1, transform.position.z);
            moving = true;
            return;
        }

        if (direction == Vector2.left)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y), direction, 1.5f);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject != this.gameObject)
                {
                    return;
                }
            }
            moving = false;
            transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
            moving = true;
            return;
        }

        if (direction == Vector2.right)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x, transform.position.y), direction, 1.5f);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.gameObject != this.gameObject)
                {
                    return;
                }
            }
            moving = false;
            transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
            moving = true;
            return;
        }
    }

    public void ChangeState()
    {
        if (boss)
        {
            StartCoroutine("FinalScene");
        }
        else
        {
            GameManager.instance.player.TakeDamage();
        }
    }

    /// <summary>
    /// Setting end stops movement and power input in PlayerController. Three seconds after the boss
    /// animation is triggered, CheckAllDone picks the ending: one branch sets goodEndGame and the
    /// other sets endGame. PlayerController acts on either flag once the queued lines have been
    /// read.
    /// </summary>
    public IEnumerator FinalScene()
    {
        GameManager.instance.player.end = true;
        bossAnim.speed = 1;
        bossAnim.SetTrigger("Alive");
        yield return new WaitForSeconds(3);

        if (GameManager.instance.CheckAllDone())
        {
            GameManager.instance.player.stringToSay.Add("I wouldn’t want to be the poor guy who’s gonna have to deal with this.");
            GameManager.instance.player.goodEndGame = true;
        }
        else
        {
            GameManager.instance.player.stringToSay.Add("I wouldn’t want to be the poor guy who’s gonna have to deal with this.");
            bossAnim.SetTrigger("Attack");
            GameManager.instance.player.stringToSay.Add("Hey hey hey hey you’re a good beast, I’m not the one you have to face");
            GameManager.instance.player.stringToSay.Add("no no no NO NO AAAAAAH!!!");
            GameManager.instance.player.endGame = true;
        }
    }

    /// <summary>
    /// Runs after any right fix and on reaching the pillar, and does nothing while any problem flag
    /// remains.
    /// </summary>
    public void CheckIfDone()
    {
        if (!scaleProblem && !rotationProblem && !missingMaterialProblem && !toDestroy && !changeStateProblem && !canAddForce)
        {
            done = true;
            // Turning off the trigger stops further interactions with a finished object. The
            // particle is placed at the object's x and y, at z -5.
            trigger.enabled = false;
            Instantiate(GameManager.instance.particle, new Vector3(transform.position.x, transform.position.y, -5), Quaternion.identity);

            // Only the first set flag in this else-if chain queues its lines. The water well also
            // stops the player and unlocks the next command through AddNewFix.
            if (firstWaterWell)
            {
                GameManager.instance.player.rb.velocity = Vector2.zero;
                GameManager.instance.player.AddNewFix();
                GameManager.instance.player.stringToSay.Add("Now that’s a well where you can fall in!");
                GameManager.instance.player.stringToSay.Add("What’s that thing in the bucket?");
                GameManager.instance.player.stringToSay.Add("ROTATE");
                GameManager.instance.player.stringToSay.Add("''You obtained the knowledge to rotate objects andset them in the right position''");
                GameManager.instance.player.stringToSay.Add("Another fixbook! This game doesn’t suck so much after all");
            }
            else
                if (firstTree)
            {
                GameManager.instance.player.stringToSay.Add("Now that’s a tree where you can hang yourself!...Ok, maybe i should stop with this black humor");
            }
            else if(firstMaterialHouse)
            {
                GameManager.instance.player.stringToSay.Add("In my opinion purple was prettier, but I don’t decide here!");
            }
            else if (marioTube)
            {
                GameManager.instance.player.stringToSay.Add("Mammamia");
            }
            else if (wakawaka)
            {
                GameManager.instance.player.stringToSay.Add("WAKKA WAKKA WAKKA. Damn...I always hated these things");
            }
        }
    }
}
