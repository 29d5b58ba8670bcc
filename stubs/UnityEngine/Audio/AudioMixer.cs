// Stands in for UnityEngine.Audio AudioMixer and AudioMixerGroup: a mixer keeps its exposed parameters and hands out its groups by name.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return _parameters.TryGetValue(name, out value);
        }

        /// <summary>
        /// The mixer has whatever groups are asked for: each path names one group, made the first
        /// time it is asked for.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup group;
            if (!_groups.TryGetValue(subPath, out group))
            {
                group = new AudioMixerGroup();
                group.name = subPath;
                _groups[subPath] = group;
            }
            return new[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
