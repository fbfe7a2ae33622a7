// Stand-in for iTween: each tween is an iTween component added to its target object; it runs each
// frame on scaled time from its launch (value, position or rotation, eased) and destroys itself when done.
// Hash keys match without case; "time" defaults to 1 second.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutSine }

    enum Kind { Value, Move, Rotate }

    Kind kind;
    string tweenName;
    float time;
    double startedAt;
    EaseType ease;
    float from, to;
    bool intValue;
    string onUpdate;
    Vector3 startPosition, endPosition;
    Quaternion startRotation, endRotation;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Sends the eased value from "from" to "to" to the target's "onupdate" method each frame.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Value);
        object a = Arg(args, "from"), b = Arg(args, "to");
        tween.intValue = a is int && b is int;
        tween.from = Convert.ToSingle(a);
        tween.to = Convert.ToSingle(b);
        tween.onUpdate = (string)Arg(args, "onupdate");
    }

    /// <summary>Moves the target to "position" (world).</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Move);
        tween.startPosition = target.transform.position;
        tween.endPosition = (Vector3)Arg(args, "position");
    }

    /// <summary>Turns the target to "rotation", given as world Euler angles.</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, Kind.Rotate);
        tween.startRotation = target.transform.rotation;
        tween.endRotation = Quaternion.Euler((Vector3)Arg(args, "rotation"));
    }

    /// <summary>Ends the target's tweens of that name where they are.</summary>
    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.tweenName == name) tween.Finish();
        }
    }

    static iTween Launch(GameObject target, Hashtable args, Kind kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.startedAt = Time.timeExact;
        tween.tweenName = Arg(args, "name") as string;
        tween.time = Arg(args, "time") is object t ? Convert.ToSingle(t) : 1f;
        tween.ease = Arg(args, "easetype") is EaseType e ? e : EaseType.linear;
        return tween;
    }

    static object Arg(Hashtable args, string key)
    {
        foreach (DictionaryEntry entry in args)
        {
            if (string.Equals(entry.Key as string, key, StringComparison.OrdinalIgnoreCase)) return entry.Value;
        }
        return null;
    }

    void Finish()
    {
        enabled = false;
        Destroy(this);
    }

    internal override void HostUpdate()
    {
        float p = time > 0f ? Mathf.Clamp01((float)((Time.timeExact - startedAt + 1e-5) / time)) : 1f;
        float k = ease == EaseType.easeInOutSine ? (1f - Mathf.Cos(p * Mathf.PI)) / 2f : p;
        switch (kind)
        {
            case Kind.Value:
                float value = from + (to - from) * k;
                if (onUpdate is not null) gameObject.SendMessage(onUpdate, intValue ? (object)Mathf.RoundToInt(value) : value);
                break;
            case Kind.Move:
                transform.position = Vector3.Lerp(startPosition, endPosition, k);
                break;
            case Kind.Rotate:
                transform.rotation = Quaternion.Slerp(startRotation, endRotation, k);
                break;
        }
        if (p >= 1f) Finish();
    }
}
