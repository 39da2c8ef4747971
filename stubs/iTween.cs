// Stand-in for iTween: a small working replacement of the tweens that the project starts. A tween
// is a component on its target that runs over its time in the stand-in's frames (unscaled with
// ignoretimescale), after its delay, ends exactly on the target value and then sends oncomplete
// to oncompletetarget. Keys are read without regard to case; easing is linear.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeInExpo, easeOutExpo }

    private string kind;
    private Hashtable args;
    private float elapsed;
    private Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLower()] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punch", args); }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.components.OfType<iTween>().ToList()) Destroy(tween);
    }

    // A new tween replaces one of the same kind on that object.
    private static void Launch(GameObject target, string kind, Hashtable args)
    {
        foreach (iTween tween in target.components.OfType<iTween>().Where(t => t.kind == kind).ToList()) Destroy(tween);
        iTween added = target.AddComponent<iTween>();
        added.kind = kind;
        added.args = args;
        added.elapsed = -Number("delay", 0, args);
    }

    private static float Number(string key, float fallback, Hashtable args)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private Vector3 Axes(Vector3 start)
    {
        return new Vector3(Number("x", start.x, args), Number("y", start.y, args), Number("z", start.z, args));
    }

    private void Start()
    {
        switch (kind)
        {
            case "move": from = transform.position; to = Axes(from); break;
            case "scale": from = transform.localScale; to = Axes(from); break;
            case "rotate": from = transform.localEulerAngles; to = Axes(from); break;
            // Only this object's own renderer fades, while iTween's FadeTo by default also fades
            // the object's children.
            case "fade": from.x = GetComponent<Renderer>().material.color.a; to.x = Number("alpha", Number("a", 0, args), args); break;
            case "value": from.x = Number("from", 0, args); to.x = Number("to", 0, args); break;
            case "punch": from = transform.localScale; to = (Vector3)args["amount"]; break;
        }
    }

    private void Update()
    {
        elapsed += args["ignoretimescale"] is bool unscaled && unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < 0) return;
        float time = Number("time", 1, args), progress = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
        // A punch here is one sine arch from the start scale out by amount and back, while
        // iTween's punch swings back and forth with shrinking amplitude.
        Vector3 value = kind == "punch" ? (progress < 1 ? from + to * Mathf.Sin(Mathf.PI * progress) : from) : progress < 1 ? Vector3.Lerp(from, to, progress) : to;
        switch (kind)
        {
            case "move": transform.position = value; break;
            case "scale": case "punch": transform.localScale = value; break;
            case "rotate": transform.localEulerAngles = value; break;
            case "fade":
                Material material = GetComponent<Renderer>().material;
                material.color = new Color(material.color.r, material.color.g, material.color.b, value.x);
                break;
            // onupdate goes only to the tween's own object, and no onupdatetarget key is read,
            // while iTween honours one.
            case "value": SendMessage((string)args["onupdate"], value.x); break;
        }
        if (progress < 1) return;
        Destroy(this);
        if (args.ContainsKey("oncomplete")) ((GameObject)(args["oncompletetarget"] ?? gameObject)).SendMessage((string)args["oncomplete"]);
    }
}
