using UnityEngine;

public class CameraRig : MonoBehaviour
{
    public Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame and puts the camera at z -10 so it sits in front of the 2D scene.
        cam.gameObject.transform.position = new Vector3(GameManager.instance.player.transform.position.x, GameManager.instance.player.transform.position.y, -10);
    }
}
