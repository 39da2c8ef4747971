/*
 * Delivers named notifications to registered components: AddObserver files a component under a
 * name, once per name, and PostNotification calls SendMessage with the notification's name and
 * data on each observer of that name, in the order they were added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    public class Notification
    {
        public Component sender;
        public string name;
        public object data;

        public Notification(Component sender, string name, object data)
        {
            this.sender = sender;
            this.name = name;
            this.data = data;
        }
    }

    /// <summary>
    /// Observers register for a name; a posted notification of that name is sent to each of them
    /// as SendMessage(name, data).
    /// </summary>
    public class NotificationCentre : MonoBehaviour
    {
        private readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

        public void AddObserver(Component observer, string name)
        {
            if (!observers.ContainsKey(name)) observers[name] = new List<Component>();
            if (!observers[name].Contains(observer)) observers[name].Add(observer);
        }

        public void PostNotification(Notification notification)
        {
            if (!observers.ContainsKey(notification.name)) return;
            // The list is copied first, so an observer added during the post waits for the next
            // one; destroyed observers are skipped.
            foreach (Component observer in observers[notification.name].ToArray())
            {
                if (observer) observer.SendMessage(notification.name, notification.data);
            }
        }
    }
}
