// Stand-in for the iTween tween library: ScaleTo moves an object's scale to the target over the
// given time on the frame loop; Stop ends the tweens of an object.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 from;
    private Vector3 to;
    private float duration;
    private float elapsed;

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.to = scale;
        tween.duration = time;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localScale = Vector3.Lerp(from, to, duration > 0 ? elapsed / duration : 1f);
        if (elapsed >= duration)
        {
            Destroy(this);
        }
    }
}
