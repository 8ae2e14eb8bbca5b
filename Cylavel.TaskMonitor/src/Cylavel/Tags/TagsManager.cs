using System.Collections.Generic;
using Cylavel.Common;

namespace Cylavel.Tags
{
    /// <summary>
    /// Holds an instrument's tags. OnInitialize builds the name index that FindByName uses.
    /// </summary>
    public class TagsManager : ITagsManager
    {
        private readonly Tag[] tags;
        private Dictionary<string, Tag> byName;

        public TagsManager(Tag[] tags)
        {
            this.tags = tags;
        }

        public Tag[] Tags
        {
            get { return tags; }
        }

        public void OnInitialize()
        {
            Dictionary<string, Tag> index = new Dictionary<string, Tag>();
            foreach (Tag tag in tags)
                index[tag.Name] = tag;
            byName = index;
        }

        /// <summary>
        /// Returns null for an unknown name, and for every name before OnInitialize.
        /// </summary>
        public Tag FindByName(string name)
        {
            Tag tag = null;
            if (byName != null)
                byName.TryGetValue(name, out tag);
            return tag;
        }
    }
}
