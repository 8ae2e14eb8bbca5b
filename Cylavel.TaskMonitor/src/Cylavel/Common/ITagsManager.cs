using Cylavel.Tags;

namespace Cylavel.Common
{
    public interface ITagsManager
    {
        Tag[] Tags { get; }
        Tag FindByName(string name);
    }
}
