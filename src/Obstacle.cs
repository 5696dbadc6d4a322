/*
 * A coloured obstacle that dies on its first activation. When it dies, its child pieces are
 * detached and thrown as short-lived physics debris.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class Obstacle : CandyObject {
    ColorKind color;

    public void ManualStart(Cell cell, ColorKind color) {
        // The colour must be set before the base ManualStart, which builds the name from GetColor.
        this.color = color;
        ManualStart(cell);
    }
    
    public override ItemKind GetKind() {
        return ItemKind.Obstacle;
    }

    public override ColorKind GetColor() {
        return color;
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        Kill(false);
        yield break;
    }

    protected override void KillEffect() {
        // ToList takes a snapshot because reparenting children changes the collection being
        // iterated.
        foreach (Transform t in transform.Cast<Transform>().ToList()) {
            if (t) {
                t.gameObject.SetActive(true);
                t.parent = null;
                // Horizontal speed falls between -2.5 and 2.5 and vertical speed between 1 and 2.
                // Each piece is destroyed after 2 s.
                var velocity = new Vector3(-2.5f + Random.value * 5f, 1f + Random.value * 1f, 0f);
                var av = Random.insideUnitSphere * 10;
                var rb = t.GetComponent<Rigidbody>();
                rb.velocity = velocity;
                rb.angularVelocity = av;
                Destroy(t.gameObject, 2f);
            }
        }
        SoundUtils.PlaySound(SoundFxManager.instance.DestroyObstacle, 1f);
        base.KillEffect();
    }

    public override bool CanBeKilledWithKiller() {
        return true;
    }
}
