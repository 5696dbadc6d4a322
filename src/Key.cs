/*
 * A key item that starts inside a box. The first activation destroys the box and leaves the key
 * activatable again. The next activation kills every visible Lock candy and then the key itself.
 * The key activates on its own on reaching the bottom row or resting on a Lock.
 */
using System.Collections;
using UnityEngine;


public class Key : CandyObject {
    public GameObject box;

    public override ItemKind GetKind() {
        return ItemKind.Key;
    }

    public override ColorKind GetColor() {
        return ColorKind.Random;
    }

    protected override IEnumerator ActivateCoroutine(bool scores, BurnKind burnKind, int pathLength, int index, int x2count) {
        SoundUtils.PlaySound(SoundFxManager.instance.FreeKey, 1f);
        Destroy(box);
        // Freeing the key is not its one activation: the next one opens the locks.
        activatedThis = false;
        yield break;
    }

    public override bool CanBeActivatedInternal() {
        // Once the box is gone, Activate takes the ActivateOne path.
        return box == null;
    }

    public override void ActivateOne() {
        if (box == null) {
            SoundUtils.PlaySound(SoundFxManager.instance.UseKey, 1f);
            UnlockAllLocks();
        }
        // The key is killed even if the box was still present.
        Kill(false);
    }

    /// <summary>
    /// Returns how many visible Lock candies were killed.
    /// </summary>
    public static int UnlockAllLocks() {
        var count = 0;
        foreach (var candy in The.gameLogic.GetVisibleCandies()) {
            if (candy is Lock) {
                candy.Kill(false);
                count ++;
            }
        }
        return count;
    }

    public static void UnlockAllKeys() {
        foreach (var candy in The.gameLogic.GetVisibleCandies()) {
            if (candy is Key) {
                candy.Kill(false);
            }
        }
    }

    protected override void CheckHarvest() {
        // Replaces the target-harvest check: a key with no cell below, or with a Lock below,
        // activates itself.
        if (Cell.Down == null || Cell.Down.candy is Lock) {
            Activate(1, BurnKind.Splash, 0, 0);
        }
    }

    public override bool CanBeKilledWithKiller() {
        // Killer effects can remove the key only while it is still boxed.
        return box != null;
    }
}
