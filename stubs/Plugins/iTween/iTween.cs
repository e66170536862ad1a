// Stand-in for the iTween tweening plugin: ValueTo only. It eases "from" to "to" over "time"
// seconds and sends the "onupdate" message with each value to the target, once a frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutExpo,
        easeInOutExpo
    }

    private object _from;
    private object _to;
    private float _time;
    private float _elapsed;
    private string _onUpdate;
    private EaseType _easeType;

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween._from = args["from"];
        tween._to = args["to"];
        tween._time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween._onUpdate = args["onupdate"] as string;
        tween._easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        float t = _time <= 0 ? 1f : Mathf.Clamp01(_elapsed / _time);
        float eased = Ease(t);
        object value = _from is Color from
            ? (object)Color.Lerp(from, (Color)_to, eased)
            : Mathf.Lerp(System.Convert.ToSingle(_from), System.Convert.ToSingle(_to), eased);
        if (_onUpdate != null)
        {
            SendMessage(_onUpdate, value);
        }
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    private float Ease(float t)
    {
        if (t <= 0f || t >= 1f) return t;
        if (_easeType == EaseType.easeOutExpo) return 1f - Mathf.Pow(2f, -10f * t);
        return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
    }
}
