/*
 * Unity property attribute that holds a fixed list of string choices for a popup field, with a
 * subclass that fills the list from the project's sorting layer names.
 */
using System;
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Core.Extensions
{
    public class PopupAttribute : PropertyAttribute
    {
        private readonly string[] _options;

        public PopupAttribute(string[] options)
        {
            _options = options;
        }

        public string[] Options
        {
            get { return _options; }
        }
        
        public int CurrentIndex(string value)
        {
            // Array.IndexOf returns -1 for a value not in the list, and Max turns that into 0, so
            // unknown values select the first option.
            return Mathf.Max(0, Array.IndexOf(_options, value));
        }
    }
    public class SortingLayerPopupAttribute : PopupAttribute
    {
        private readonly string[] _options;

        public SortingLayerPopupAttribute()
            : base(SortingLayer.layers.Select(layer => layer.name).ToArray())
        {
        } 
    }
}
