/*
 * Trigger zone that fires once, when an object tagged Player enters. It stops the player's
 * rigidbody and queues text in the player's stringToSay list, then destroys itself. With finalText
 * set, it queues a single fixed line instead of messages.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds a BoxCollider2D if it is missing; the trigger callback needs a collider.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class TextArea : MonoBehaviour
{
    public bool finalText;
    public List<string> messages;
    // Start is called before the first frame update
    void Start() {}

    // Update is called once per frame
    void Update() {}

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Player") {
            if (finalText) {
                GameManager.instance.player.rb.velocity = Vector2.zero;
                // Fewer than five active commands selects the first line; otherwise the other one
                // is queued.
                if (UIManager.uIInstance.activeCommands.Count < 5) {
                    GameManager.instance.player.stringToSay.Add("A dead boss? I don’t have the knowledge to fix this, I don’t even want to do it but… let’s see if I find something behind");
                }
                else if (!GameManager.instance.CheckAllDone()) GameManager.instance.player.stringToSay.Add("A dead boss is the most useless thing in this whole game, and it is FULL of useless things!");
                else GameManager.instance.player.stringToSay.Add("A dead boss is the most useless thing in this whole game, and it is FULL of useless things!");
                Destroy(gameObject);
                // Skips the messages loop, so messages is ignored for a final text.
                return;
            }
            GameManager.instance.player.rb.velocity = Vector2.zero;
            // Lines are queued in list order; an empty list queues nothing, but the zone is still
            // destroyed.
            for(int x = 0; x < messages.Count; x++) {
                GameManager.instance.player.stringToSay.Add(messages[x]);
            }
            Destroy(gameObject);
        }
    }
}
