// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): an event whose persistent calls (set by a scene or prefab file) and then runtime listeners are called in order on Invoke.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // The calls set in the editor, as the scene or prefab file holds them: target and method.
        private List<Object> _persistentTargets = new List<Object>();
        private List<string> _persistentMethods = new List<string>();

        public int GetPersistentEventCount()
        {
            return _persistentTargets.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return _persistentTargets[index];
        }

        public string GetPersistentMethodName(int index)
        {
            return _persistentMethods[index];
        }

        /// <summary>
        /// Not Unity's at run time (the editor's UnityEventTools): a call the scene file sets, a
        /// method of the target taking no argument.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            _persistentTargets.Add(target);
            _persistentMethods.Add(methodName);
        }

        protected void InvokePersistent()
        {
            for (int i = 0; i < _persistentTargets.Count; i++)
            {
                Object target = _persistentTargets[i];
                if (target != null)
                {
                    target.GetType().GetMethod(_persistentMethods[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                        .Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
        }

        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> _calls = new List<UnityAction>();

        private List<UnityAction> Calls
        {
            get { return _calls ?? (_calls = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        private List<UnityAction<T0>> Calls
        {
            get { return _calls ?? (_calls = new List<UnityAction<T0>>()); }
        }

        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Calls.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
