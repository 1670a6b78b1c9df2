// Stand-in for the iTween plug-in, which no registry serves: a small replacement written from
// the game's calls. MoveTo moves an object's local position linearly over a time, frame by frame,
// then sends the oncomplete message; a new move replaces the running one. Being a component of
// the moved object, a move advances only while that object is active.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
    }

    private string type;
    private Vector3 from;
    private Vector3 to;
    private float time;
    private float elapsed;
    private string onComplete;
    private GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Reads x, y, time, oncomplete and oncompletetarget; the game always moves with islocal and
    /// the linear ease, which is all this replacement does.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Stop(target, "move");
        var tween = target.AddComponent<iTween>();
        var position = target.transform.localPosition;
        tween.type = "move";
        tween.from = position;
        tween.to = new Vector3(
            args.ContainsKey("x") ? Convert.ToSingle(args["x"]) : position.x,
            args.ContainsKey("y") ? Convert.ToSingle(args["y"]) : position.y,
            position.z);
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
    }

    public static void Stop(GameObject target, string type)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            if (tween.type == type)
            {
                Destroy(tween);
            }
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Min(elapsed / time, 1f) : 1f;
        transform.localPosition = from + (to - from) * t;
        if (t >= 1f)
        {
            Destroy(this);
            if (onComplete != null)
            {
                onCompleteTarget.SendMessage(onComplete);
            }
        }
    }
}
