using Cylavel.Common;

namespace Cylavel.Library.Service
{
    /// <summary>
    /// Process-wide access to the platform and the tags.
    /// </summary>
    public class CylavelServiceLocator
    {
        private static readonly CylavelServiceLocator instance = new CylavelServiceLocator();

        private CylavelServiceLocator()
        {
        }

        public static CylavelServiceLocator Instance
        {
            get { return instance; }
        }

        public IPlatform Platform { get; set; }

        public ITagsManager Tags { get; set; }
    }
}
