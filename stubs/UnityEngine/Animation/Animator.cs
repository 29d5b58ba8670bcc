// Stands in for UnityEngine Animator, AnimatorStateInfo, AnimatorControllerParameter(Type), RuntimeAnimatorController and StateMachineBehaviour: an animator keeps its controller, parameters, layer weights and the state it was told to play; nothing is animated, but a trigger that names a clip of the controller sends the clip's events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A controller that no one can load is a blank one: it has no clips. A prefab's controller
    /// lists its clips, each named after the trigger that plays it.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        private AnimationClip[] _clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return _clips; }
            set { _clips = value ?? new AnimationClip[0]; }
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int _nameHash;

        internal AnimatorStateInfo(int nameHash)
        {
            _nameHash = nameHash;
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == _nameHash;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _layerStates = new Dictionary<int, int>();
        private float _speed = 1f;
        private readonly Dictionary<int, AnimatorControllerParameter> _parameters = new Dictionary<int, AnimatorControllerParameter>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool isInitialized
        {
            get { return runtimeAnimatorController != null; }
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        /// <summary>
        /// The same string always gives the same hash (FNV-1a over its characters).
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (var c in name ?? string.Empty)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        /// <summary>
        /// The parameters named so far, with the type they were set as (the controller's list).
        /// </summary>
        public AnimatorControllerParameter[] parameters
        {
            get { return new List<AnimatorControllerParameter>(_parameters.Values).ToArray(); }
        }

        private void Name(string name, AnimatorControllerParameterType type)
        {
            _parameters[StringToHash(name)] = new AnimatorControllerParameter { name = name, type = type };
        }

        public void SetTrigger(string name)
        {
            Name(name, AnimatorControllerParameterType.Trigger);
            SetTrigger(StringToHash(name));
            PlayClip(name);
        }

        // The controller's clip named after the trigger plays in no time: its events reach the
        // object's scripts on the next frame, as Unity sends them when the clip passes them.
        private void PlayClip(string name)
        {
            if (runtimeAnimatorController == null)
            {
                return;
            }
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip.name != name)
                {
                    continue;
                }
                foreach (AnimationEvent animationEvent in clip.events)
                {
                    foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
                    {
                        if (Core.Messages.Find(script.GetType(), animationEvent.functionName, 0) != null)
                        {
                            script.Invoke(animationEvent.functionName, 0f);
                        }
                    }
                }
            }
        }

        public void SetTrigger(int id)
        {
            _triggers.Add(id);
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            _triggers.Remove(id);
        }

        public void SetBool(string name, bool value)
        {
            Name(name, AnimatorControllerParameterType.Bool);
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            _bools[id] = value;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, float.NegativeInfinity);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _layerStates[Math.Max(layer, 0)] = StringToHash(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int state;
            _layerStates.TryGetValue(layerIndex, out state);
            return new AnimatorStateInfo(state);
        }

        /// <summary>
        /// A blank controller has no layers beyond the base one, so a named layer is not found.
        /// </summary>
        public int GetLayerIndex(string layerName)
        {
            return -1;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            _layerWeights[layerIndex] = weight;
        }

        /// <summary>
        /// Back to the controller's defaults: parameters, triggers and states are cleared.
        /// </summary>
        public void Rebind()
        {
            _bools.Clear();
            _triggers.Clear();
            _layerStates.Clear();
        }

        public void StopPlayback()
        {
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return null;
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;

        public int nameHash
        {
            get { return Animator.StringToHash(name); }
        }
    }
}
