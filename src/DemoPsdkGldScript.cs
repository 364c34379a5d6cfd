/*
 * When PSDKMgr setup succeeds, Awake gets the game level data service and logs the content it
 * returns for file "info" with extension "plist". A null service or null content is logged as an
 * error instead, and if setup fails nothing is logged.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

public class DemoPsdkGldScript : MonoBehaviour
{
    private IPsdkGameLevelData _gldController;
	
	void Awake ()
    {
        if (PSDKMgr.Instance.Setup())
        { 
            try
            {
                _gldController = PSDKMgr.Instance.GetGameLevelDataService();
                if (_gldController == null)
                {
                    Debug.LogError("GLD implementation is null.");
                    return;
                }

                string resString = _gldController.GetDataFileContent("info","plist");
                if (resString == null)
                {
                    Debug.LogError("GLD plist is null.");
                    return;
                }

                Debug.Log("GLD File Contents:");
                Debug.Log(resString);
            }
            catch (System.Exception exc)
            {
                // Exceptions from the service lookup or the file read are logged here, so Awake
                // returns normally.
                Debug.LogException(exc);

            }
        }	
	}
}
