// Stand-in for the iTween tweening plugin: ValueTo only. It runs "from" to "to" evenly over "time"
// seconds and sends the "onupdate" message with each value to the target, once a frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInOutExpo
    }

    private object _from;
    private object _to;
    private float _time;
    private float _elapsed;
    private string _onUpdate;

    public static void ValueTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween._from = args["from"];
        tween._to = args["to"];
        tween._time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween._onUpdate = args["onupdate"] as string;
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        float t = _time <= 0 ? 1f : Mathf.Clamp01(_elapsed / _time);
        object value = _from is Color from
            ? (object)Color.Lerp(from, (Color)_to, t)
            : Mathf.Lerp(System.Convert.ToSingle(_from), System.Convert.ToSingle(_to), t);
        if (_onUpdate != null)
        {
            SendMessage(_onUpdate, value);
        }
        if (t >= 1f)
        {
            Destroy(this);
        }
    }
}
