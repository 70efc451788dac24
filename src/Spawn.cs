/*
 * Plays a timed screen sequence once the scene starts. A black panel fades out, then fades back in
 * after a pause. The credits object is hidden and a white promo image fades in and out. The panel
 * fades out again, and a particle is spawned before the player object is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spawn : MonoBehaviour
{
    public Image panel;
    public Image promo;
    public GameObject credits;
    // Start is called before the first frame update
    void Start() {
        // Started by name, so StopCoroutine with the same string can stop it.
        StartCoroutine("BackFromBlack");
    }

    // Update is called once per frame
    void Update()
    {}

    public IEnumerator BackFromBlack() {
        yield return new WaitForSeconds(.5f);
        // Alpha steps from 100/100 to 0/100 in 101 steps with at least 0.01 s between them, so
        // each fade takes about a second or longer, depending on frame rate.
        for (float i = 100; i >= 0; i--) {
            Color color = Color.black;
            color.a = i / 100;
            panel.color = color;
            yield return new WaitForSeconds(.01f);
        }
        // Together with the next wait, this holds the cleared screen for 5.5 s.
        yield return new WaitForSeconds(5);
        yield return new WaitForSeconds(.5f);

        for (float i = 0; i <= 100; i++) {
            Color color = Color.black;
            color.a = i / 100;
            panel.color = color;
            yield return new WaitForSeconds(0.01f);
        }
        // The panel is fully black here, so the credits vanish unseen.
        credits.SetActive(false);
        yield return new WaitForSeconds(1f);
        for (float i = 0; i <= 100; i++) {
            Color color = Color.white;
            color.a = i / 100;
            promo.color = color;
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(3);

        for (float i = 100; i >= 0; i--) {
            Color color = Color.white;
            color.a = i / 100;
            promo.color = color;
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(.5f);

        for (float i = 100; i >= 0; i--) {
            Color color = Color.black;
            color.a = i / 100;
            panel.color = color;
            yield return new WaitForSeconds(0.01f);
        }


        yield return new WaitForSeconds(1);
        // The particle appears 0.15 s before the player is activated at the same position.
        Instantiate(GameManager.instance.particle, GameManager.instance.player.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(.15f);
        GameManager.instance.player.gameObject.SetActive(true);
    }
}
