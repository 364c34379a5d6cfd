using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
	/// <summary>
	/// iPhone plugin for GLD  
	/// </summary>
	internal class IphonePsdkGameLevelData : IPsdkGameLevelData,IPsdkService 
	{

		 #region dll imports

        [DllImport("__Internal", EntryPoint = "setupUnityGameLevelData")]
        private static extern void setupUnityGameLevelData();

        /// <summary>
        /// Runs code linked into the iOS player binary via "__Internal", so this only resolves in
        /// device builds.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "getFileContent")]
        private static extern string getFileContent(string file, string ext);


        #endregion


        #region IPsdkGameLevelData implementation

        /// <summary>
        /// The service manager is not needed on iOS and is ignored.
        /// </summary>
        public IphonePsdkGameLevelData(IPsdkServiceManager sm)
        {

        }

        public bool SetupGameLevelData()
        {
            // The native call returns nothing, so success is always reported.
            setupUnityGameLevelData();
            return true;
        }

        public IDictionary<string, object> GetData(string name)
        {
            // The extension is fixed to "plist" here, unlike GetDataFileContent(file, ext).
            string contents = getFileContent(name, "plist");
            if (null == contents)
            {
                return null;
            }
            // A non-dictionary plist root yields null through the as cast.
            return Plist.readPlistSource(contents) as IDictionary<string, object>;
        }
        /// <summary>
        /// Gets the data file content. calling default ext which is "plist"
        /// </summary>
        /// <returns>The data file content.</returns>
        /// <param name="file">File Name to look for</param>
        public string GetDataFileContent(string file)
        {
            return getFileContent(file, "plist");
        }
        /// <summary>
        /// Gets the data file content.
        /// </summary>
        /// <returns>The data file content.</returns>
        /// <param name="file">File Name to look for.</param>
        /// <param name="ext">Extension for file name, e.g. "plist".</param>
        public string GetDataFileContent(string file, string ext)
        {
            return getFileContent(file, ext);
        }

        #endregion

        #region IPsdkService implementation

        public IPsdkGameLevelData GetImplementation()
        {
            return this;
        }

		public void psdkStartedEvent ()
		{

		}

        #endregion

	}
}
