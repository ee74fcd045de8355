/*
 * Routes named events to subscribers through static dictionaries that map each event name to a
 * combined delegate. Each arity and each closed generic type keeps its own table. So
 * EventManager<string>.Trigger reaches only handlers added through
 * EventManager<string>.StartListening under the same name. StartListening seeds a missing name
 * before combining, StopListening drops a name once its last handler is gone, and Trigger on an
 * unknown name does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRMLImporter.Core
{
    /// <summary>
    /// This script represents an event bus based system. Supports subscribing, unsubscribing and triggering events with up to three arguments.
    /// </summary>
    public static class EventManager
    {
        /// <summary>
        /// Maps each event name to the multicast delegate built from its handlers. Registration and
        /// removal lock this dictionary while changing it.
        /// </summary>
        private static Dictionary<string, Action> _eventTable = new Dictionary<string, Action>();

        public static void StartListening(string eventName, Action handler)
        {
            lock (_eventTable)
            {
                if (!_eventTable.ContainsKey(eventName))
                    _eventTable.Add(eventName, null);
                // Adding the same handler twice makes Trigger call it twice; each StopListening
                // call removes one of those copies.
                _eventTable[eventName] += handler;
            }
        }

        public static void StopListening (string eventName, Action handler)
        {
            lock (_eventTable)
            {
                if (_eventTable.ContainsKey(eventName))
                {
                    _eventTable[eventName] -= handler;
                    // Subtracting the last handler leaves null, and the name is then removed from
                    // the table.
                    if (_eventTable[eventName] == null)
                        _eventTable.Remove(eventName);
                }
            }
        }

        public static void Trigger(string eventName)
        {
            if (_eventTable.TryGetValue(eventName, out Action action))
                action?.Invoke();
        }
    }
    
    /// <summary>
    /// Static fields of a generic class are separate per type argument, so EventManager&lt;int&gt;
    /// and EventManager&lt;string&gt; never share subscribers, even for the same event name.
    /// </summary>
    public static class EventManager<T>
    {
        private static string _consoleColor = "#00ffffff";

        private static Dictionary<string, Action<T>> _eventTable = new Dictionary<string, Action<T>>();

        public static void StartListening (string eventName, Action<T> handler)
        {
            lock (_eventTable)
            {
                if (!_eventTable.ContainsKey (eventName)) 
                    _eventTable.Add(eventName, null);
                _eventTable [eventName] += handler;
            }
        }

        public static void StopListening (string eventName, Action<T> handler)
        {
            lock (_eventTable)
            {
                if (_eventTable.ContainsKey (eventName)) {

                    _eventTable [eventName] -= handler;
                    if (_eventTable [eventName] == null)
                        _eventTable.Remove (eventName);
                }
            }
        }

        public static void Trigger(string eventName, T arg)
        {
            if (_eventTable.TryGetValue(eventName, out Action<T> action))
                action?.Invoke(arg);
        }
    }
    
    /// <summary>
    /// Follows the same rules as the one-argument version, passing both arguments on to each
    /// handler in order.
    /// </summary>
    public static class EventManager<T,U>
    {
        private static string _consoleColor = "#00ffffff";

        private static Dictionary<string, Action<T,U>> _eventTable = new Dictionary<string, Action<T,U>>();

        public static void StartListening(string eventName, Action<T,U> handler)
        {
            lock(_eventTable)
            {
                if (!_eventTable.ContainsKey (eventName)) 
                    _eventTable.Add(eventName, null);
                _eventTable [eventName] += handler;
            }

        }

        public static void StopListening (string eventName, Action<T,U> handler)
        {
            lock (_eventTable)
            {
                if (_eventTable.ContainsKey (eventName))
                {
                    _eventTable [eventName] -= handler;
                    if (_eventTable [eventName] == null)
                        _eventTable.Remove (eventName);
                }
            }
        }

        public static void Trigger(string eventName, T arg0, U arg1)
        {
            if (_eventTable.TryGetValue(eventName, out Action<T,U> action))
                action?.Invoke(arg0,arg1);
        }
    }
    
    /// <summary>
    /// Follows the same rules again, for three arguments.
    /// </summary>
    public static class EventManager<T,U,L>
    {
        private static string _consoleColor = "#00ffffff";

        private static Dictionary<string, Action<T,U,L>> _eventTable = new Dictionary<string, Action<T,U,L>>();

        public static void StartListening(string eventName, Action<T,U,L> handler)
        {
            lock(_eventTable)
            {
                if (!_eventTable.ContainsKey (eventName)) 
                    _eventTable.Add(eventName, null);
                _eventTable [eventName] += handler;
            }

        }

        public static void StopListening (string eventName, Action<T,U,L> handler)
        {
            lock (_eventTable)
            {
                if (_eventTable.ContainsKey (eventName)) {

                    _eventTable [eventName] -= handler;
                    if (_eventTable [eventName] == null)
                        _eventTable.Remove (eventName);
                }
            }
        }

        public static void Trigger(string eventName, T arg0, U arg1, L arg2)
        {
            if (_eventTable.TryGetValue(eventName, out Action<T,U,L> action))
                action?.Invoke(arg0,arg1,arg2);
        }
    }
}
