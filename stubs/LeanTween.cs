// Small working replacement for LeanTween, the tweening library (outside code): a tween brings the object
// to its target when its time has passed on the engine clock, then runs its completion action.
using System;
using UnityEngine;

public class LTDescr {
    Action onComplete;
    public LTDescr setOnComplete(Action action) {
        onComplete = action;
        return this;
    }
    internal void Complete() => onComplete?.Invoke();
}

public static class LeanTween {
    public static LTDescr move(GameObject gameObject, Vector3 to, float time) {
        return Tween(gameObject, time, () => gameObject.transform.position = to);
    }
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) {
        return Tween(gameObject, time, () => gameObject.transform.eulerAngles = to);
    }
    static LTDescr Tween(GameObject gameObject, float time, Action arrive) {
        LTDescr tween = new LTDescr();
        Engine.Schedule(time, gameObject, "LeanTween", () => {
            arrive();
            tween.Complete();
        });
        return tween;
    }
}
