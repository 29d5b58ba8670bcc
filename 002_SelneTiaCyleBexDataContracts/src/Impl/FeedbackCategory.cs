/*
 * Reads a feedback category, its type and an optional list of items, each item being a single
 * string value.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class FeedbackCategory : IFeedbackCategory
    {
        /// <summary>
        /// Items are appended on each Read and never cleared, so reading twice into one instance
        /// repeats the list; List exposes this same list.
        /// </summary>
        private readonly List<IFeedbackCategoryListItem> _list = new List<IFeedbackCategoryListItem>();  

        public string Category { get; private set; }
        public string Type { get; private set; }
        public IEnumerable<IFeedbackCategoryListItem> List { get { return _list; } }
        
        public void Read(IJSonObject input)
        {
            // category and type are read without a Contains check, unlike the optional list.
            Category = input["category"].StringValue;
            Type = input["type"].StringValue;
            
            if (input.Contains("list"))
            {
                foreach (var item in input["list"].ArrayItems)
                {
                    var listItem = new FeedbackCategoryListItem();
                    listItem.Read(item);
                    _list.Add(listItem);
                }
            }
        }
    }

    internal class FeedbackCategoryListItem : IFeedbackCategoryListItem
    {
        public string Value { get; private set; }
        
        public void Read(IJSonObject input)
        {
            Value = input["value"].StringValue;
        }
    }
}
