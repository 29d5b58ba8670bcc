/*
 * Caches the components of one jackpot tier: a value text, a label text and a ticker root
 * transform. Each one is found through a hash of a tag name built from a tier number or a label.
 * The constructors set the base tag, and Setup then derives tags with "Value", "Label" and "Frame"
 * suffixes and hashes them with Animator.StringToHash. Each getter passes its hash and
 * MaxReferenceRetry to CachedComponent.GetValue on the given ComponentsReference. Each setter
 * stores a component directly, with no lookup.
 */
using SelneTia.JalraTo.Core.Util;
using SelneTia.JalraTo.Views;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class DynamicTierPrefabReference<T> where T : Component
    {
        private const string TierTag = "Tier";
        private const int MaxReferenceRetry = 10;
        private readonly CachedComponent<T> _valueText = new CachedComponent<T>();
        private readonly CachedComponent<T> _labelText = new CachedComponent<T>();
        private readonly CachedComponent<Transform> _tickerRootTransform = new CachedComponent<Transform>();

        private int _valueTagID = -1;
        private int _labelTagID = -1;
        private int _frameTagID = -1;

        private int _number;
        private string _tag;
        private string _valueTag;
        private string _labelTag;
        private string _frameTag;

        /// <summary>
        /// No base tag is set here, so _tag stays null and the derived tags are just "Value",
        /// "Label" and "Frame", because C# concatenates null as an empty string.
        /// </summary>
        public DynamicTierPrefabReference()
        {
            Setup();
        }

        public DynamicTierPrefabReference(int number)
        {
            _number = number;
            // For number 3 the tag is "Tier3", which gives the tags "Tier3Value", "Tier3Label" and
            // "Tier3Frame".
            _tag = TierTag + _number;
            Setup();
        }

        public DynamicTierPrefabReference(string label)
        {
            _tag = label;
            Setup();
        }

        private void Setup()
        {
            _valueTag = _tag + "Value";
            _labelTag = _tag + "Label";
            _frameTag = _tag + "Frame";
            _valueTagID = Animator.StringToHash(_valueTag);
            _labelTagID = Animator.StringToHash(_labelTag);
            _frameTagID = Animator.StringToHash(_frameTag);
        }

        public void SetValue(T component)
        {
            _valueText.SetValue(component);
        }

        public T GetValue(ComponentsReference componentReference)
        {
            return _valueText.GetValue(componentReference, _valueTagID, MaxReferenceRetry);
        }

        public void SetLabel(T component)
        {
            _labelText.SetValue(component);
        }

        public T GetLabel(ComponentsReference componentReference)
        {
            return _labelText.GetValue(componentReference, _labelTagID, MaxReferenceRetry);
        }

        public void SetTickerRootTransform(Transform frameTransform)
        {
            _tickerRootTransform.SetValue(frameTransform);
        }

        public Transform GetTickerRootTransform(ComponentsReference componentsReference)
        {
            return _tickerRootTransform.GetValue(componentsReference, _frameTagID, MaxReferenceRetry);
        }

        /// <summary>
        /// Only the value and label caches are cleared, so the ticker root transform stays cached.
        /// </summary>
        public void Reset()
        {
            _valueText.Reset();
            _labelText.Reset();
        }
    }
}
