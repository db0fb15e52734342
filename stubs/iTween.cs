// Stands in for iTween, the tweening library: MoveTo/ScaleTo over game time with an ease, then "oncomplete".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuart, easeOutBack, linear }

    class Tween
    {
        public Vector3 from, to;
        public float time, elapsed;
        public EaseType ease;
        public string oncomplete;
        public bool done;
    }

    // One slot per kind, so a new tween of a kind replaces the running one.
    Tween move, scale;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // A MoveTo without "position" does nothing here, while iTween also accepts separate x, y
        // and z values or a path.
        if (!args.ContainsKey("position")) return;
        on(target).move = make(target.transform.position, args["position"], args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        on(target).scale = make(target.transform.localScale, args["scale"], args);
    }

    static iTween on(GameObject target)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null) tween = target.AddComponent<iTween>();
        return tween;
    }

    static Tween make(Vector3 from, object to, Hashtable args)
    {
        // A missing easetype means linear here, while iTween defaults to easeOutExpo; beyond the
        // target, only "time", "easetype" and "oncomplete" are read.
        return new Tween
        {
            from = from,
            to = to is Vector2 ? (Vector3)(Vector2)to : (Vector3)to,
            time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f,
            ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear,
            oncomplete = args["oncomplete"] as string
        };
    }

    void Update()
    {
        Tween m = move, s = scale;
        if (m != null) transform.position = step(m, ref move);
        if (s != null) transform.localScale = step(s, ref scale);
        complete(m);
        complete(s);
    }

    static Vector3 step(Tween t, ref Tween slot)
    {
        t.elapsed += Time.deltaTime;
        float k = t.time <= 0 ? 1f : Mathf.Min(1f, t.elapsed / t.time);
        if (k < 1f) return t.from + (t.to - t.from) * ease(t.ease, k);
        slot = null;
        t.done = true;
        return t.to;
    }

    void complete(Tween t)
    {
        if (t != null && t.done && t.oncomplete != null) gameObject.SendMessage(t.oncomplete);
    }

    static float ease(EaseType type, float k)
    {
        switch (type)
        {
            case EaseType.easeInQuart: return k * k * k * k;
            case EaseType.easeOutBack: k -= 1f; return k * k * (2.70158f * k + 1.70158f) + 1f;
            default: return k;
        }
    }
}
