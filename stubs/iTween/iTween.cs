// Stand-in for iTween: MoveTo moves the target's position linearly to "position" over "time" seconds
// (scaled time unless "ignoretimescale"), as a component on the target; Stop removes its tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;
    bool ignoreTimeScale;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Stop(target);
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = args["position"] is Transform t ? t.position : (Vector3)args["position"];
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    void Update()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        transform.position = Vector3.Lerp(from, to, k);
        if (k >= 1f) Destroy(this);
    }
}
