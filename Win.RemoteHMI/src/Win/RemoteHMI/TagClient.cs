/*
 * Wraps one remote tag connection to an instrument as a single process-wide instance. The first
 * GetInstance call sets the configuration path, registers the Win32 platform and creates the
 * remoting client. Connect must run before TagsManager is used, because Connect is what fills the
 * tags manager and registers it with the service locator.
 */
using System;
using System.Net;

using Cylavel.Tags.Remoting;
using Cylavel.Common;
using Cylavel.Library.Service;
using Cylavel.Platform;

namespace Win.RemoteHMI
{
    public class TagClient
    {
        private static TagClient _instance;
        private ITagsManager tagsManager;
        private RemoteTagClient client;

        public ITagsManager TagsManager
        {
            get { return tagsManager; }
        }

        /// <summary>
        /// The arguments are used only on the first call; e.g. a later call with another IP still
        /// returns the client bound to the first address.
        /// </summary>
        public static TagClient GetInstance(string IP, int controlPort, int updatePort)
        {
            if (_instance == null)
            {
                _instance = new TagClient(IP, controlPort, updatePort);
            }

            return _instance;
        }

        private TagClient(string IP, int controlPort, int updatePort)
        {
            // The configuration is the cylavel.xml that Program fetched from the instrument.
            Configuration.FilePath = System.IO.Path.Combine(MelsaRa.Utility.GetApplicationDataFilesPath(), "cylavel.xml");
            Configuration config = Configuration.Instance;

            CylavelServiceLocator.Instance.Platform = new Win32();
            // IPAddress.Parse accepts only a literal address and throws FormatException otherwise,
            // so a host name or URL cannot be passed here.
            client = new RemoteTagClient(IPAddress.Parse(IP), controlPort, updatePort);
        }

        public void Connect()
        {
            Connect(false);
        }

        /// <summary>
        /// getValues goes straight to the remoting client's Connect. On success the client's tags
        /// are registered with the service locator and stored here, and OnInitialize is called on
        /// them. Any failure is logged and rethrown unchanged.
        /// </summary>
        public void Connect(bool getValues)
        {
            if (client != null)
            {
                try
                {
                    Console.WriteLine("********** CONNECTING TAG CLIENT **************");
                    client.Connect(getValues);
                    CylavelServiceLocator.Instance.Tags = client.Tags;
                    tagsManager = client.Tags;
                    (tagsManager as Cylavel.Tags.TagsManager).OnInitialize();
                    Console.WriteLine(">> connected to Remoting Service:");
                    Console.WriteLine(">> retrieved {0} tags", client.Tags.Tags.Length);
                }
                catch
                {
                    Console.WriteLine(">> FAILED to connect!!!");
                    throw;
                }
            }
        }

        public void Close()
        {
            if (client != null)
            {
                client.Close();
                Console.WriteLine("********** CLOSING TAG CLIENT **************");
            }
        }
    }
}
