using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
    /// <summary>
    /// iPhone/Android/UnityEditor unified ver     
    /// </summary>
    public class PsdkGameLevelDataService : IPsdkGameLevelData,IPsdkService 
    {
        private IPsdkGameLevelData _impl;
        private IPsdkServiceManager _sm;
		private Dictionary<string,object> _data = new Dictionary<string,object>();

        public PsdkGameLevelDataService(IPsdkServiceManager sm)
        {
            _sm = sm;
            // The platform is picked once at construction; any other runtime, including standalone
            // players, makes the constructor throw.
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    {
                        _impl = new IphonePsdkGameLevelData(sm.GetImplementation());
                        break;
                    }
                case RuntimePlatform.Android:
                    {
                        _impl = new AndroidPsdkGameLevelData(sm.GetImplementation());
                        break;
                    }
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.OSXEditor:
                    {
                        _impl = new UnityEditorPsdkGameLevelData(sm.GetImplementation());
                        break;
                    }
                default:
                    {
                        throw new Exception("Platform not supported for PsdkAppLifeCycleManager.");
                    }
            }
        }

        #region IPsdkGameLevelData implementation

        public bool SetupGameLevelData()
        {
            return _impl.SetupGameLevelData();
        }
        /// <summary>
        /// Gets the data file content. calling default ext which is "plist"
        /// </summary>
        /// <returns>The data file content.</returns>
        /// <param name="name">File Name to look for.</param>
        public string GetDataFileContent(string name)
        {
            return GetDataFileContent(name,"plist");
        }
        /// <summary>
        /// Gets the data file content.
        /// </summary>
        /// <returns>The data file content.</returns>
        /// <param name="name">File Name to look for.</param>
        /// <param name="ext">Extension for file name, e.g. "plist".</param>
        public string GetDataFileContent(string name,string ext)
        {
            string contents = _impl.GetDataFileContent(name, ext);
             // Only null falls back to bundled files; an empty string from the native layer is
             // returned as is.
             if (null != contents)
            {
             
                return contents;
            }
			return GetLocalDataFileContent(name,ext);	
        }
		
        public IDictionary<string, object> GetData(string name)
        {
			
			// Cached entries are never refreshed. A name whose plist root was not a Dictionary is
			// cached as null, while a file that was not found is not cached and is looked up again
			// on every call.
			if (_data.ContainsKey(name))
			{
				return _data[name] as IDictionary<string, object>;
			} 

            string contents = GetDataFileContent(name);
            if (null != contents)
            {
				_data.Add(name,	Plist.readPlistSource(contents) as Dictionary<string, object>);
				return _data[name] as IDictionary<string, object>;
            }
            return null;
        }
		
		/// <summary>
		/// Search order for "info", "plist":
		/// streamingAssets/&lt;store&gt;/&lt;bundleVersion&gt;/info.plist, then
		/// streamingAssets/&lt;bundleVersion&gt;/info.plist, then streamingAssets/info.plist. The
		/// first hit wins.
		/// </summary>
		private string GetLocalDataFileContent(string filename, string ext)
        {
            string resString = null;
            // try to find the file in the store's bundle version folder
            string file = Path.Combine(PsdkUtils.bundleVersion, filename + "." + ext);
            string filePath = Path.Combine(_sm.GetStore(), file);
            filePath = Path.Combine(Application.streamingAssetsPath, filePath);
            Debug.Log("trying to read " + filePath);
            resString = readingFileIntoString(filePath);
            if (null != resString)
                return resString;

			// if not, try the bundle version folder
            filePath = Path.Combine(Application.streamingAssetsPath, file);
            Debug.Log("trying to read " + filePath);
            resString = readingFileIntoString(filePath);
            if (null != resString)
                return resString;

			// if again not, try to find it in the streaming assets without the folders
            filePath = Path.Combine(Application.streamingAssetsPath, filename + "." + ext);
            Debug.Log("trying to read " + filePath);
            resString = readingFileIntoString(filePath);
            
			return resString;

        }

        #endregion

        #region IPsdkService implementation

        public IPsdkGameLevelData GetImplementation()
        {
            return _impl;
        }

		public void psdkStartedEvent ()
		{
			_impl.psdkStartedEvent();
		}


        #endregion

		private string readingFileIntoString(string filePath)
		{
			try {
				// if it is from the internet or  java lib
				if (filePath.Contains ("jar:file") || filePath.Contains ("://")) {
					const int timeout = 7; // we are insisting to give it some time , if it doesnt respond dont wait for it.
		
					DateTime loadingStart = DateTime.Now;
					using WWW www = new WWW (filePath);

					// Busy-waits, blocking the calling thread until the request finishes or the
					// timeout trips.
					while (!www.isDone) {
						TimeSpan delta = DateTime.Now - loadingStart;
						// TimeSpan.Seconds is only the seconds component, so this trips once 8
						// whole seconds have passed.
						if (delta.Seconds > timeout) {
							Debug.LogWarning ("Timout reading GLD file " + filePath);
							return null;
						}
					}

					if (!string.IsNullOrEmpty (www.error)) {
						Debug.Log ("PsdkGameLevelData::readingFileIntoString Error reading " + filePath + ":" + www.error);
						return null;
					}
					// Bytes are assumed to be UTF-8 text.
					return System.Text.Encoding.UTF8.GetString (www.bytes);
				} else // if it is from file system.
			    {
					// if file exists
					if (File.Exists (filePath)) {
						// A missing file returns null without a log; any I/O exception is logged
						// below and also yields null.
						return File.ReadAllText (filePath);
					}
				}
			} catch (System.Exception e) {
				Debug.LogException (e);
				
			}
			
			return null;
		}

    }
}
