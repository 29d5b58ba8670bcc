/*
 * Immutable description of a Facebook wall post. Properties are set once in the constructor, and
 * AsDictionary turns the post into a keyed map. ClickUrl and ImageUrl are read-only aliases for
 * Link and ImgURL.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace SelneTia.Framework.Mvp.Models.Facebook
{
    public class FacebookPost
    {
        public string Title { get; private set; }
        public string Caption { get; private set; }
        public string Message { get; private set; }
        public string Description { get; private set; }
        public string Link { get; private set; }
        public string ImgURL { get; private set; }

        /// <summary>
        /// The share dialog opens on the link and shows the image; the event type names the share
        /// in analytics.
        /// </summary>
        public string ClickUrl { get { return Link; } }
        public string ImageUrl { get { return ImgURL; } }
        public string EventType { get; private set; }

        /// <summary>
        /// The post's own list, filled from the constructor argument. Later changes to the caller's
        /// sequence do not affect it, but the dictionaries themselves are shared.
        /// </summary>
        private readonly List<Dictionary<string, object>> Actions = new List<Dictionary<string, object>>();

        /// <summary>
        /// actions is enumerated at construction and must not be null, or the foreach throws.
        /// eventType defaults to null.
        /// </summary>
        public FacebookPost(string title, string caption, string message, string description, string link, string imgUrl, IEnumerable<Dictionary<string, object>> actions, string eventType = null)
        {
            Title = title;
            Caption = caption;
            Message = message;
            Description = description;
            Link = link;
            ImgURL = imgUrl;
            EventType = eventType;
            foreach (var action in actions)
            {
                Actions.Add(action);
            }
        }

        /// <summary>
        /// Message and EventType are left out of the map. The "actions" entry is the internal list
        /// itself, not a copy.
        /// </summary>
        public Dictionary<string, object> AsDictionary()
        {
            var dictionary = new Dictionary<string, object>
            {
                {"name", Title},
                {"caption", Caption},
                {"link", Link},
                {"picture", ImgURL},
                {"description", Description},
                {"actions", Actions}
            };
            return dictionary;
        }
    }
}
