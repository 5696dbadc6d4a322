/*
 * Component holding only an explosion transform reference; it has no behaviour.
 */
using UnityEngine;

public class Dynamite : MonoBehaviour {
    public Transform explosion;
}
