using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Update calls members that are never assigned in the code shown, so this component expects them
/// to be set before it is enabled.
/// </summary>
public class Cavia : MonoBehaviour
{

    GameObject player;
    Vector3 newScale;
    Quaternion rotation;
    Rigidbody rigidbody;
    Vector3 direction;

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
