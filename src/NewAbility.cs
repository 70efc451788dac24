using System.Collections.Generic;
using UnityEngine;

public class NewAbility : MonoBehaviour
{
    public List<string> message;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// A pickup: stops the player, unlocks the next fix command, queues its lines, then removes
    /// itself so it fires once.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            GameManager.instance.player.rb.velocity = Vector2.zero;
            GameManager.instance.player.AddNewFix();
            for(int i = 0; i < message.Count; i++) {
                GameManager.instance.player.stringToSay.Add(message[i]);
            }
            Destroy(gameObject);
        }
    }
}
