/*
 * Provides game level data inside the editor: SetupGameLevelData takes the store and domain from
 * the service manager's config JSON, and later reads build URLs from them. Each read fetches a
 * gld.json descriptor for the current bundle version and merges its keys into a static dictionary
 * shared by every instance. If that version's folder is missing under persistentDataPath, the read
 * downloads and extracts the zip the descriptor points to, then returns the requested file as
 * text. GetData parses plist content into that same shared dictionary. Setup should run first,
 * since otherwise _store and _domain keep their initial values.
 */
namespace TabTale.Plugins.PSDK
{
	using System.IO;
	using System.Text; // payload[s] conversions and utf8 encoding
	using System.Collections.Generic ;
	
	using UnityEngine ;

	public class UnityEditorPsdkGameLevelData : IPsdkGameLevelData, IPsdkService
	{	
		private const string GLD_VERSION_KEY = "gldVersion";
		private const string GLD_BUNDLE_LOCATION_KEY = "gldBundleLocation";

		private string _domain = "http://psdk-services.example";
		private string _store = "google";
		private IPsdkServiceManager _psdkServiceManager;
		/// <summary>
		/// Shared by all instances; it holds merged gld.json keys and parsed plist dictionaries
		/// stored under their file names.
		/// </summary>
		private static Dictionary<string, object> _data;
		/// <summary>
		/// Set to "gld_" plus the descriptor version on each read; GetData compares the requested
		/// name against it.
		/// </summary>
		private static string _gldName = string.Empty;		
		
		public UnityEditorPsdkGameLevelData(IPsdkServiceManager sm)
		{	
			_psdkServiceManager = sm;
		}
		
		public IDictionary<string, object> GetData(string name)
		{
			// When the name equals the last version folder name, the whole shared dictionary is
			// returned rather than one entry.
			if(_data != null && _gldName == name)
			    return _data;
			
			// Getting content merges the descriptor into _data, so _data is non-null at the Add
			// below whenever content came back.
			string content = GetDataFileContent(name);
			if(content != null)
			{
				_data.Add(name, Plist.readPlistSource(content) as IDictionary<string, object>);
				return _data[name] as Dictionary<string, object>;
			}
			return null;
		}
	
		public string GetDataFileContent(string filename, string ext)
		{
			return DownloadAndReadEditorFile(filename, ext);
		}			
		
		public string GetDataFileContent(string filename)
		{
			return DownloadAndReadEditorFile(filename, "plist");	
		}
		
		/// <summary>
		/// Reads &lt;domain&gt;/&lt;store&gt;/&lt;bundleVersion&gt;/gld.json, downloads and unzips its bundle under
		/// persistentDataPath unless that version is already there, and returns the file's text;
		/// null when any step fails.
		/// </summary>
		private string DownloadAndReadEditorFile(string filename, string ext)
		{
			try {
				// With store google and bundle version 1.2, this fetches
				// <domain>/google/1.2/gld.json. The returned dictionary also carries keys merged
				// by earlier reads.
				Dictionary<string,object> gld = UpdateDataFromJsonString (readingRemoteConfigIntoString (_domain + "/" + _store + "/" + PsdkUtils.bundleVersion + "/gld.json"));
				if (gld == null || !gld.ContainsKey (GLD_VERSION_KEY) || !gld.ContainsKey (GLD_BUNDLE_LOCATION_KEY))
					return null;

				_gldName = "gld_" + gld[GLD_VERSION_KEY];
				string folder = Path.Combine (Application.persistentDataPath, _gldName);
				// If this version is already extracted, the download is skipped. Only the parent
				// folder is created here, because extraction creates the version folder itself.
				if (!Directory.Exists (folder)) {
					Directory.CreateDirectory (Application.persistentDataPath);
					if (!DownloadAndStoreZipAtLocal (gld[GLD_BUNDLE_LOCATION_KEY] as string, folder + ".zip"))
						return null;
					UnzipGLD (folder + ".zip", folder);
				}
				// For filename "levels" and ext "plist", this reads <folder>/levels.plist.
				return ReadGldFromFile (Path.Combine (folder, filename + "." + ext));
			}
			catch (System.Exception e) {
				Debug.LogException (e);
				return null;
			}
		}

		public bool SetupGameLevelData()
		{
			// Returns false only when the config does not parse to a JSON object; missing nodes
			// leave the defaults in place.
			Dictionary<string ,object> psdkConfigJsonDictionary = Json.Deserialize(_psdkServiceManager.ConfigJson) as Dictionary<string,object>;
			if(psdkConfigJsonDictionary == null)
				return false;

			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				_store = "apple";
			}
			
			// A global store entry overrides both the default and the iPhone choice.
			if(psdkConfigJsonDictionary.ContainsKey("global"))
			{
				Dictionary<string,object> globals = psdkConfigJsonDictionary["global"] as Dictionary<string,object>;
				if(globals.ContainsKey ("store")){
					_store = globals["store"] as string;
				}
			}
			
			if(psdkConfigJsonDictionary.ContainsKey("gameLevelData"))
			{
				Dictionary<string,object> glDataNode = psdkConfigJsonDictionary["gameLevelData"] as Dictionary<string,object>;
				if(glDataNode.ContainsKey("domain")){
					string domain = glDataNode["domain"] as string;
					if(domain != null)
					{
						_domain = domain;
					}
				}
			}
			
			if( _domain != null &&  _domain.Length > 4 && _domain.Substring(0,4) != "http")
			{
				_domain = "http://" + _domain;
			}				
			
			Debug.Log ("UnityEditorGameLevelData::Initialize done " + Application.persistentDataPath);
			
			return true;
		}
	
		private string readingRemoteConfigIntoString(string url)
		{
			// The loop spins until the request ends, so the caller is blocked for the whole
			// download. An error yields null.
			WWW www = new WWW (url);
			while (!www.isDone) ;
			
			if (false == string.IsNullOrEmpty (www.error)) {
				Debug.Log ("UnityEditorGameLevelData::readingRemoteConfigIntoString Error downloading " + url + ":" + www.error);
				return null;
			}
			return Encoding.UTF8.GetString(www.bytes);
		}
	
		private Dictionary<string,object> UpdateDataFromJsonString (string json)
		{
			if (json == null) {
				Debug.LogWarning ("UnityEditorGameLevelData::UpdateDataFromJsonString json string null " + json);
				return null;
			}
			
			Dictionary<string, object> parsedData = Json.Deserialize (json) as Dictionary<string, object>;
			if (parsedData == null) {
				Debug.LogWarning ("UnityEditorGameLevelData::UpdateDataFromJsonString json parsing error :\n" + json);
				return null;
			}
			
			if (_data == null) {
				_data = new Dictionary<string, object> ();
			}
			
			// For a key already present, the newly parsed value replaces the earlier one.
			foreach (var kvp in parsedData) {
				if(_data.ContainsKey(kvp.Key)) {
					_data[kvp.Key] = kvp.Value;
				}
				else {
					_data.Add(kvp.Key, kvp.Value);
				}
			}
			
			return _data;
		}

		private bool DownloadAndStoreZipAtLocal (string zippedGldUrl, string localZipFileName)
		{
			WWW www = new WWW (zippedGldUrl);
			while (!www.isDone) ;
			
			if (false == string.IsNullOrEmpty (www.error)) {
				Debug.Log ("UnityEditorGameLevelData::DownloadAndStoreZipAtLocal Error downloading " + zippedGldUrl + ":" + www.error);
				return false;
			}

			// Any zip already at this path is overwritten.
			System.IO.File.WriteAllBytes (localZipFileName, www.bytes);
			return true;
		}
		private void UnzipGLD (string localZippedFilePath, string destinationFolder)
		{
			ZipUtil.Unzip (localZippedFilePath, destinationFolder);
		}

		private string ReadGldFromFile (string gldFilePath) 
		{
			string plist = null;
			try {
				plist = System.IO.File.ReadAllText (gldFilePath);
			} 
			catch (System.IO.IOException e) {
				Debug.LogException(e);
			}

			return plist;
		}
		
		public IPsdkGameLevelData GetImplementation(){

			return this;
		}
		
		public void psdkStartedEvent(){
		}
	}
}
