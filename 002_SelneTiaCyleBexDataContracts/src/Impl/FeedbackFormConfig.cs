/*
 * Reads the categories array into FeedbackCategory objects, keeping the array order.
 */
namespace SelneTia.CyleBex.DataContracts.Impl {
    using System.Collections.Generic;
    using CodeTitans.JSon;

    internal class FeedbackFormConfig : IFeedbackFormConfig, IJSonReadable {
        private readonly List<IFeedbackCategory> _categories = new List<IFeedbackCategory>();

        public IEnumerable<IFeedbackCategory> Categories {
            get {
                return _categories;
            }
        }

        /// <summary>
        /// Read appends without clearing the list, and the categories key is read without a
        /// presence check.
        /// </summary>
        public void Read(IJSonObject input) {
            foreach (var item in input["categories"].ArrayItems) {
                var category = new FeedbackCategory();

                category.Read(item);
                _categories.Add(category);
            }
        }
    }
}
