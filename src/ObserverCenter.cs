using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes game events to observers registered by method name; the method is reached by SendMessage.
/// </summary>
public class ObserverCenter
{
    static ObserverCenter instance;

    readonly List<KeyValuePair<string, KeyValuePair<string, GameObject>>> observers = new List<KeyValuePair<string, KeyValuePair<string, GameObject>>>();

    public static ObserverCenter GetInstance()
    {
        if (instance == null)
        {
            instance = new ObserverCenter();
        }
        return instance;
    }

    public void AddObserver(string notification, string methodName, GameObject observer)
    {
        observers.Add(new KeyValuePair<string, KeyValuePair<string, GameObject>>(notification, new KeyValuePair<string, GameObject>(methodName, observer)));
    }

    /// <summary>
    /// Observers whose objects were destroyed are dropped.
    /// </summary>
    public void PostNotification(string notification, object info)
    {
        observers.RemoveAll(o => o.Value.Value == null);
        foreach (var observer in observers.ToArray())
        {
            if (observer.Key == notification)
            {
                observer.Value.Value.SendMessage(observer.Value.Key, info);
            }
        }
    }
}
