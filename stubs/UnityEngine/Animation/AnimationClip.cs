// Stands in for UnityEngine AnimationClip and AnimationEvent: a clip with its events; nothing is played.
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName { get; set; }

        public string stringParameter { get; set; }

        public float time { get; set; }

        public Object objectReferenceParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        private AnimationEvent[] _events = new AnimationEvent[0];

        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])_events.Clone(); }
            set { _events = value ?? new AnimationEvent[0]; }
        }
    }
}
