using UnityEngine;

/// <summary>
/// Despawns after lifeTime seconds, counted from Start.
/// </summary>
public class PlayerCopy : MonoBehaviour
{
    public float lifeTime = 10;

    float timer;
    // Start is called before the first frame update
    void Start()
    {
        timer = lifeTime;
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if(timer <= 0)
        {
            Destroy(gameObject);
        }
    }
}
