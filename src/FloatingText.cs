/*
 * Floating text effect that rises at speed, hides while paused, fades over the second half of
 * timeLife and destroys itself when time runs out.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour
{
    public float speed;
    public float timeLife;
    public TextMesh textMesh;

    private float time;
    private Renderer[] renderers;
    private Color _Color = Color.white;

    void Start() {
        time = timeLife;
        renderers = GetComponentsInChildren<Renderer> ();
        foreach (var renderer in renderers) {
            // The colour is applied only here, so SetColor has to be called before Start to take
            // effect.
            renderer.material.color = _Color;
        }
    }

    public void SetColor(Color color) {
        _Color = color;
    }

    void Update() 
    {
        // Hidden and held while the game is paused.
        foreach (var renderer in renderers) renderer.enabled = !GameController.instance.isPaused;
        if (GameController.instance.isPaused) return;
        transform.position = new Vector3 (transform.position.x, transform.position.y + speed * Time.deltaTime, transform.position.z);
        time -= Time.deltaTime;
        if (time <= 0) {
            Destroy(gameObject);
        }

        // Alpha falls linearly: with timeLife 2, it is 1 at time 1 and 0.5 at time 0.5.
        if (time <= timeLife / 2) {
            for (int i = 0; i < renderers.Length; i++) {
                Color color = renderers [i].material.color;
                color.a = time / timeLife * 2;
                renderers [i].material.color = color;
            }
        }
    }
}
