using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Update uses members that no code assigns, so this component expects them to be set in the
/// inspector before it is enabled.
/// </summary>
public class Cavia : MonoBehaviour
{

    public GameObject player;
    public Vector3 newScale;
    Quaternion rotation;
    public Rigidbody rigidbody;
    public Vector3 direction;

    bool isAlive;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        ChangeBossState(BossState.Guard);
        transform.localScale = newScale;
        Instantiate(player, transform.position, Quaternion.identity);
        rigidbody.AddForce(direction);
    }

    private void ChangeBossState(BossState newState)
    {

    }
}
