/*
 * Pressure plates that open a gate while the player stands on them. Each plate follows the player
 * through its trigger and swaps its material to show whether it is pressed. The plate that holds
 * all five other references checks two groups of three and opens the gate, which closes again five
 * seconds after neither group is fully pressed.
 */
using UnityEngine;

public class InstantiatePillar : MonoBehaviour
{
    public bool triggered;
    public MeshRenderer renderer;
    public InstantiatePillar pillar2;
    public InstantiatePillar pillar3;
    public InstantiatePillar pillar4;
    public InstantiatePillar pillar5;
    public InstantiatePillar pillar6;
    public GameObject gate;
    public Material open;
    public Material closed;
    public float timer;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces the inspector renderer, so plates without a mesh skip the material changes.
        TryGetComponent<MeshRenderer>(out renderer);
        if (renderer)
        {
            renderer.material = closed;
        }
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        // The timer is reset to 5 on every frame that a group is pressed, so it only runs down
        // after the group breaks.
        if(pillar2 != null && pillar3 != null && pillar4 != null && pillar5 != null && pillar6 != null)
        {
            if(triggered && pillar2.triggered && pillar3.triggered)
            {
                gate.SetActive(false);
                timer = 5;
            }
            else
                if(pillar4.triggered && pillar5.triggered && pillar6.triggered)
            {
                gate.SetActive(false);
                timer = 5;
            }
        }
        if(timer <= 0 && gate != null)
        {
            gate.SetActive(true);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            triggered = true;            
            if (renderer)
            {
                renderer.material = open;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            triggered = false;
            if (renderer)
            {
                renderer.material = closed;
            }
            
        }
    }
}
