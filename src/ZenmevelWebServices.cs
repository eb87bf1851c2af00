/*
 * Posts a form to a game web service from a coroutine and passes the response text to the caller's
 * delegate. InvokeWebService starts the coroutine on MainCameraLogic.Instance, so the request runs
 * across frames without blocking the caller. While a request is pending, its WWW object is kept in
 * Game.Instance.inProgressWWWs. Transport errors and exceptions thrown while handling the response
 * both end in an internal popup, and exceptions are also appended to a log file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

public class ZenmevelWebServices {
    private ZenmevelWebServices() { }
    public static ZenmevelWebServices Instance = new ZenmevelWebServices();

    private const string LOCAL_WEBSERVICE_TARGET = "http://localhost:53231/MainTarget.aspx";
    private const string DEPLOYED_WEBSERVICE_TARGET = "http://master.gameservices.example/WebServices/MainTarget.aspx";
    private const bool USE_LOCAL_WEBSERVICE_TARGET = false;

    /// <summary>
    /// This is fixed at compile time and gives the deployed target while
    /// USE_LOCAL_WEBSERVICE_TARGET is false.
    /// </summary>
    private const string ACTUAL_WEBSERVICE_TARGET = (USE_LOCAL_WEBSERVICE_TARGET == true) ? LOCAL_WEBSERVICE_TARGET : DEPLOYED_WEBSERVICE_TARGET;

    //This doesn't wait for thread completion, which is a useful thing for calling from the main thread, which probably doesn't want to block on a WebRequest
    public void InvokeWebService(string ServiceName, List<Pair<string, string>> FormData, ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate)
    {
        MainCameraLogic.Instance.StartCoroutine(this.InvokeWebServiceResultInner(ServiceName, FormData, ResultHandlingDelegate));
    }
    IEnumerator InvokeWebServiceResultInner(string ServiceName, List<Pair<string, string>> FormData, ZenmevelHandleWebServiceResultDelegate ResultHandlingDelegate)
    {
        WWWForm form = new WWWForm();
        // Every request sends ServiceName and GameVersion before the caller's fields, so a null
        // FormData sends only these two.
        form.AddField("ServiceName", ServiceName);
        form.AddField("GameVersion", Game.GameVersion.ToString());
        if (FormData != null)
        {
            foreach (Pair<string, string> formDataEntry in FormData)
            {
                form.AddField(formDataEntry.LeftItem, formDataEntry.RightItem);
            }
        }

        using (WWW wwwInstance = new WWW(ACTUAL_WEBSERVICE_TARGET, form))
        {
            Game.Instance.inProgressWWWs.Add(wwwInstance);

            // Yielding the WWW suspends the coroutine until the request finishes.
            yield return wwwInstance;

            bool operationSuccessful = true;
            string errorMessage = null;
            try
            {
                // With a null delegate the response is ignored, and so is any error, and no popup
                // appears.
                if (ResultHandlingDelegate != null)
                {
                    if (wwwInstance.error != null && wwwInstance.error != string.Empty)
                    {
                        operationSuccessful = false;
                        errorMessage = wwwInstance.error;
                    }
                    else
                    {
                        ResultHandlingDelegate.Invoke(wwwInstance.text);
                    }                    
                }
            }
            catch (System.Exception e)
            {
                operationSuccessful = false;
                errorMessage = e.ToString();

                // Only exceptions are written to WebServiceErrors.txt; a transport error reaches
                // just the popup.
                System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "WebServiceErrors.txt", System.DateTime.Now + "\n-----------------------------------Web Service Error-----------------------------------" + errorMessage + "\n");
            }

            if(operationSuccessful == false)
            {
                Game.Instance.ShowInternalPopup(Language.Current.GetValue("GenericInternetWebServiceErrorHeader"), Language.Current.GetValue("GenericInternetWebServiceErrorText") + "\n\n" + errorMessage);
            }

			// The WWW is removed here, before the using block disposes it.
			Game.Instance.inProgressWWWs.Remove(wwwInstance);
		}
    }

}
