using UnityEngine;
using UnityEngine.UI;

public class InstanciateObjects : MonoBehaviour
{
    PlayerController player;
    public float position;
    // Start is called before the first frame update
    void Start()
    {
        player = GameManager.instance.player;
    }

    // Update is called once per frame
    void Update()
    {
        // Destroys itself on its first frame, so it only lives from Start to the first Update.
        Destroy(gameObject);
    }
}
