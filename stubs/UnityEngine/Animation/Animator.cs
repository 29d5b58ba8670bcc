// Stands in for UnityEngine Animator, AnimatorStateInfo, AnimatorControllerParameter(Type), RuntimeAnimatorController and StateMachineBehaviour: an animator keeps its controller, parameters, layers and their weights and the state it was told to play; nothing is animated, but the events of the clips its controller holds reach the object's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A controller that no one can load is a blank one: it has no clips. One that a scene file
    /// holds has the clip of each state a trigger (or a bool set true) leads to (AddState); the
    /// state under "" is the entry state, played when the animator first runs. A state may sit in
    /// a named layer (the base layer is 0), whose clip plays beside those of the other layers.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        private readonly Dictionary<string, AnimationClip> _states = new Dictionary<string, AnimationClip>();
        private readonly Dictionary<string, int> _stateLayers = new Dictionary<string, int>();
        private readonly List<string> _layers = new List<string> { "Base Layer" };

        public AnimationClip[] animationClips
        {
            get { return new List<AnimationClip>(_states.Values).ToArray(); }
        }

        /// <summary>
        /// Not Unity's: what the controller's file holds, the clip of the state that a trigger or bool leads to.
        /// </summary>
        public void AddState(string trigger, AnimationClip clip)
        {
            _states[trigger] = clip;
        }

        /// <summary>
        /// Not Unity's: a state of the layer of that name.
        /// </summary>
        public void AddState(string layer, string trigger, AnimationClip clip)
        {
            if (!_layers.Contains(layer))
            {
                _layers.Add(layer);
            }
            _stateLayers[trigger] = _layers.IndexOf(layer);
            AddState(trigger, clip);
        }

        internal int LayerIndex(string layer)
        {
            return _layers.IndexOf(layer);
        }

        internal int LayerOf(string trigger)
        {
            int layer;
            _stateLayers.TryGetValue(trigger, out layer);
            return layer;
        }

        internal AnimationClip StateFor(string trigger)
        {
            AnimationClip clip;
            _states.TryGetValue(trigger, out clip);
            return clip;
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
        // Every animator made, until it is destroyed: the clock plays their states' events.
        private static readonly List<Animator> _made = new List<Animator>();
        // The events of the clip playing in each layer, by the time they fall due.
        private readonly Dictionary<int, List<KeyValuePair<float, AnimationEvent>>> _dueEvents = new Dictionary<int, List<KeyValuePair<float, AnimationEvent>>>();
        private bool _entered;
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _layerStates = new Dictionary<int, int>();
        private float _speed = 1f;
        private readonly Dictionary<int, AnimatorControllerParameter> _parameters = new Dictionary<int, AnimatorControllerParameter>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public Animator()
        {
            _made.Add(this);
            AnimatorClock.Create();
        }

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

        /// <summary>
        /// A trigger that leads to a state of the controller plays that state's clip at once.
        /// </summary>
        public void SetTrigger(string name)
        {
            Name(name, AnimatorControllerParameterType.Trigger);
            SetTrigger(StringToHash(name));
            if (PlayState(name))
            {
                _triggers.Remove(StringToHash(name));
            }
        }

        // The state's clip replaces what was playing in its layer: its events fall due at their times from now.
        private bool PlayState(string trigger)
        {
            AnimationClip clip = runtimeAnimatorController == null ? null : runtimeAnimatorController.StateFor(trigger);
            if (clip == null)
            {
                return false;
            }
            int layer = runtimeAnimatorController.LayerOf(trigger);
            if (!_dueEvents.ContainsKey(layer))
            {
                _dueEvents[layer] = new List<KeyValuePair<float, AnimationEvent>>();
            }
            _dueEvents[layer].Clear();
            foreach (AnimationEvent animationEvent in clip.events)
            {
                _dueEvents[layer].Add(new KeyValuePair<float, AnimationEvent>(Time.time + animationEvent.time, animationEvent));
            }
            return true;
        }

        /// <summary>
        /// Once a frame: an animator that runs for the first time enters its entry state; the
        /// events due go, as Unity sends them, to every script on the animator's object that has
        /// the function. A disabled animator or inactive object holds its events.
        /// </summary>
        internal static void Advance()
        {
            _made.RemoveAll(animator => !IsAlive(animator));
            foreach (Animator animator in _made.ToArray())
            {
                if (!animator.isActiveAndEnabled)
                {
                    continue;
                }
                if (!animator._entered)
                {
                    animator._entered = true;
                    animator.PlayState("");
                }
                foreach (List<KeyValuePair<float, AnimationEvent>> layer in new List<List<KeyValuePair<float, AnimationEvent>>>(animator._dueEvents.Values))
                {
                    while (layer.Count > 0 && layer[0].Key <= Time.time && animator.isActiveAndEnabled)
                    {
                        AnimationEvent due = layer[0].Value;
                        layer.RemoveAt(0);
                        foreach (MonoBehaviour script in animator.GetComponents<MonoBehaviour>())
                        {
                            // An event with a parameter calls the function taking one, an enum's by its name.
                            System.Reflection.MethodInfo method = due.stringParameter == null ? null : Core.Messages.Find(script.GetType(), due.functionName, 1);
                            if (method == null)
                            {
                                Core.Messages.Call(script, due.functionName);
                            }
                            else
                            {
                                System.Type type = method.GetParameters()[0].ParameterType;
                                Core.Messages.Call(script, due.functionName, type.IsEnum ? System.Enum.Parse(type, due.stringParameter) : due.stringParameter);
                            }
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

        /// <summary>
        /// A bool set true that leads to a state of the controller plays that state's clip at once.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            Name(name, AnimatorControllerParameterType.Bool);
            SetBool(StringToHash(name), value);
            if (value)
            {
                PlayState(name);
            }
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
            return runtimeAnimatorController == null ? -1 : runtimeAnimatorController.LayerIndex(layerName);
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
            _dueEvents.Clear();
        }

        public void StopPlayback()
        {
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return null;
        }
    }

    /// <summary>
    /// On a hidden object that outlives scene loads: advances the animators every frame.
    /// </summary>
    internal class AnimatorClock : MonoBehaviour
    {
        private static AnimatorClock _instance;

        internal static void Create()
        {
            if (_instance != null)
            {
                return;
            }
            GameObject holder = new GameObject("[Animator]");
            DontDestroyOnLoad(holder);
            _instance = holder.AddComponent<AnimatorClock>();
        }

        private void Update()
        {
            Animator.Advance();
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
