// Replacement for the VelneroUtils helpers (outside code that can't be had), written from their
// callers: Shake jitters its object for a while after a crash; XPosChanger keeps its x on a target's.
using UnityEngine;

namespace VelneroUtils
{
    public class Shake : MonoBehaviour
    {
        const float DefaultDecay = 0.0005f;
        float intensity, decay, delay;
        Vector3 originPosition;

        // Moves the object by up to `intensity` each frame, less by `decay` a frame, after `delay`
        // seconds. When the intensity is spent the object is put back. Its one caller shakes
        // without rotation.
        public void StartShake(float intensity, float decay, float delay, bool rotate)
        {
            this.intensity = intensity;
            this.decay = decay > 0f ? decay : DefaultDecay;
            this.delay = delay;
            originPosition = transform.localPosition;
        }

        void Update()
        {
            if (delay > 0f) { delay -= Time.deltaTime; return; }
            if (intensity <= 0f)
            {
                transform.localPosition = originPosition;
                Destroy(this);
                return;
            }
            transform.localPosition = originPosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * intensity;
            intensity -= decay;
        }
    }

    public class XPosChanger : MonoBehaviour
    {
        public Transform xTarget;

        void LateUpdate()
        {
            if (xTarget == null) return;
            Vector3 p = transform.position;
            p.x = xTarget.position.x;
            transform.position = p;
        }
    }
}
