using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
	/// <summary>
	/// Android plugin for GLD  
	/// </summary>
	public class AndroidPsdkGameLevelData : IPsdkGameLevelData,IPsdkService,IPsdkAndroidService 
	{
		private AndroidPsdkServiceMgr _psdkServiceMgr;
        private AndroidJavaObject _gameLevelDataJavaObject;

        public AndroidPsdkGameLevelData(IPsdkServiceManager serviceMgr)
        {
            // Cast with as: a manager of another type leaves this null, and GetUnityJavaObject
            // then throws inside its own try, logs it and returns null.
            _psdkServiceMgr = serviceMgr as AndroidPsdkServiceMgr;
        }

        #region IPsdkGameLevelData implementation

        public bool SetupGameLevelData()
        {
            // Nothing to prepare here; the Java object is created lazily on first use.
            return true;
        }

        public IDictionary<string, object> GetData(string name)
        {

            // Forces the Java object into existence; a failure leaves the field null and
            // GetDataFileContent tries once more before giving up.
            _gameLevelDataJavaObject = GetUnityJavaObject();
            // use the file name to get the content of it from android lib
            string contents = GetDataFileContent(name);
            if (null == contents)
            {
                return null;
            }
            // A plist whose root is not a dictionary yields null through the as cast.
            return Plist.readPlistSource(contents) as IDictionary<string, object>;
        }
        /// <summary>
        /// Gets the data file content. calling default ext which is "plist"
        /// </summary>
        /// <returns>The data file content.</returns>
        /// <param name="file">File Name to look for</param>
        public string GetDataFileContent(string file)
        {
            return GetDataFileContent(file,"plist");
        }
        /// <summary>
        /// Gets the data file content.
        /// </summary>
        /// <returns>The data file content.</returns>
        /// <param name="file">File Name to look for.</param>
        /// <param name="ext">Extension for file name, e.g. "plist".</param>
        public string GetDataFileContent(string file, string ext)
        {
            // If object is null, so try to initialize it 
            if (null == _gameLevelDataJavaObject)
            {
                _gameLevelDataJavaObject = GetUnityJavaObject();
            }
            if (null == _gameLevelDataJavaObject)
            {
                return null;
            }

            // Exceptions from the Java call are not caught here; a null Java string comes back as
            // null.
            return _gameLevelDataJavaObject.Call<string>("getData",file,ext);
        }

        #endregion



        #region IPsdkService implementation

        public IPsdkGameLevelData GetImplementation()
        {
            return this;
        }

        #endregion

        #region IPsdkAndroidService implementation

        /// <summary>
        /// Caches the Java object after the first successful lookup; a failed lookup returns null
        /// and is retried on the next call.
        /// </summary>
        public AndroidJavaObject GetUnityJavaObject()
        {
            try
            {
                if (null == _gameLevelDataJavaObject)
                {
                    _gameLevelDataJavaObject = _psdkServiceMgr.GetUnityJavaObject().Call<AndroidJavaObject>("getGameLevelData");

                }
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
                return null;
            }
            return _gameLevelDataJavaObject;
        }


        #endregion

		public void psdkStartedEvent ()
		{
			// Makes sure the java GLD object is initialized once the PSDK has started.
			GetUnityJavaObject();
		}
    }
}
