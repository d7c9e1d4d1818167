/*
 * Routes named messages to handlers through the shared Instance, which keeps one delegate list per
 * message name. Every Add and Remove overload goes to AddHandler or RemoveHandler, and every
 * Dispatcher overload walks Handlers<D>, which passes on only delegates of exactly the dispatched
 * type. For example, a handler added with Add<int, int, int> receives Dispatcher<int, int, int>,
 * but a call whose type arguments infer as long is skipped with no error. Handlers stay registered
 * until removed, so an object that adds in Awake removes in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace MiniFramework
{
    /// <summary>
    /// Message bus: a message reaches the handlers added for its name with exactly the same
    /// argument types. Handlers may add or remove handlers while a message is being sent.
    /// </summary>
    public class MsgHandle
    {
        /// <summary>
        /// One bus shared by the whole game; there is no reset, so handlers outlive scene changes
        /// unless removed.
        /// </summary>
        public static MsgHandle Instance = new MsgHandle();

        /// <summary>
        /// Duplicates are allowed: a handler added twice is called twice, and each Remove drops one
        /// copy. Lists stay in the dictionary after they are emptied.
        /// </summary>
        private readonly Dictionary<string, List<Delegate>> handlers = new Dictionary<string, List<Delegate>>();

        public void Add(string msg, UnityAction handler)
        {
            AddHandler(msg, handler);
        }

        public void Add<T>(string msg, UnityAction<T> handler)
        {
            AddHandler(msg, handler);
        }

        public void Add<T1, T2>(string msg, UnityAction<T1, T2> handler)
        {
            AddHandler(msg, handler);
        }

        public void Add<T1, T2, T3>(string msg, UnityAction<T1, T2, T3> handler)
        {
            AddHandler(msg, handler);
        }

        public void Remove(string msg, UnityAction handler)
        {
            RemoveHandler(msg, handler);
        }

        public void Remove<T>(string msg, UnityAction<T> handler)
        {
            RemoveHandler(msg, handler);
        }

        public void Remove<T1, T2>(string msg, UnityAction<T1, T2> handler)
        {
            RemoveHandler(msg, handler);
        }

        public void Remove<T1, T2, T3>(string msg, UnityAction<T1, T2, T3> handler)
        {
            RemoveHandler(msg, handler);
        }

        public void Dispatcher(string msg)
        {
            // The iterator is lazy, so each handler is checked just before its own call, after the
            // earlier handlers have run.
            foreach (UnityAction h in Handlers<UnityAction>(msg))
            {
                h();
            }
        }

        public void Dispatcher<T>(string msg, T a)
        {
            foreach (UnityAction<T> h in Handlers<UnityAction<T>>(msg))
            {
                h(a);
            }
        }

        public void Dispatcher<T1, T2>(string msg, T1 a, T2 b)
        {
            foreach (UnityAction<T1, T2> h in Handlers<UnityAction<T1, T2>>(msg))
            {
                h(a, b);
            }
        }

        public void Dispatcher<T1, T2, T3>(string msg, T1 a, T2 b, T3 c)
        {
            foreach (UnityAction<T1, T2, T3> h in Handlers<UnityAction<T1, T2, T3>>(msg))
            {
                h(a, b, c);
            }
        }

        private void AddHandler(string msg, Delegate handler)
        {
            List<Delegate> list;
            // The list for a name is created on its first Add.
            if (!handlers.TryGetValue(msg, out list))
            {
                list = new List<Delegate>();
                handlers[msg] = list;
            }
            list.Add(handler);
        }

        private void RemoveHandler(string msg, Delegate handler)
        {
            List<Delegate> list;
            // Removing from an unknown name, or a handler that was never added, does nothing.
            if (handlers.TryGetValue(msg, out list)) list.Remove(handler);
        }

        /// <summary>
        /// The handlers of msg of delegate type D, each checked again just before its call, so one
        /// removed meanwhile is skipped.
        /// </summary>
        private IEnumerable<D> Handlers<D>(string msg) where D : Delegate
        {
            List<Delegate> list;
            if (!handlers.TryGetValue(msg, out list)) yield break;
            // Iterates over a copy, so handlers that add or remove during a dispatch do not break
            // the loop; ones added now are first called on the next dispatch.
            foreach (Delegate d in list.ToArray())
            {
                // The comparison is exact, with no variance. Contains skips a handler that an
                // earlier handler in this dispatch removed.
                if (d.GetType() != typeof(D) || !list.Contains(d)) continue;
                yield return (D)d;
            }
        }
    }
}
