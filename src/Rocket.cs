/*
 * Sways a rocket's body every frame. Its z rotation follows a sine and its x offset a cosine of an
 * advancing angle, with a random starting phase per instance.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {
    public GameObject explode, flame, body;
    public float animationSpeed = 512;
    public float swayOffset = 10;
    public float turnOffset = 0.2f;
    Vector3 bodyEuler, bodyPos;

    float t;

    void Awake() {
        // A random phase keeps multiple rockets from swaying in step.
        t = Random.value * 360;
        bodyEuler = new Vector3(0, 0, 0);
        bodyPos = new Vector3(0, 0, 0);
    }
    
    void LateUpdate () {
        // The angle advances in degrees; the default 512 per second gives about 1.4 sway cycles
        // per second.
        t += Time.deltaTime * animationSpeed;
        bodyEuler.z = Mathf.Sin(Mathf.Deg2Rad * t) * swayOffset;
        bodyPos.x = Mathf.Cos(Mathf.Deg2Rad * t) * turnOffset;
        body.transform.localPosition = bodyPos;
        body.transform.localEulerAngles = bodyEuler;
	}
}
