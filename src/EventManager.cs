/*
 * Exposes two static events and instance methods that raise them. Each method skips the call when
 * no handler is subscribed.
 */
using UnityEngine;

public class EventManager : Singleton<EventManager> {
    protected EventManager() { }

    public delegate void SceneAction();
    public static event SceneAction RefreshScene;
    public static event SceneAction GameEnd;

    public void TriggerRefreshScene()
    {
        // A null event has no subscribers, and invoking it would throw.
        if (RefreshScene != null)
        {
            RefreshScene();
        }
    }

    public void TriggerGameEnd()
    {
        if (GameEnd != null)
        {
            GameEnd();
        }
    }
}
