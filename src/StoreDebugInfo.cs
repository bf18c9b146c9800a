/*
 * Uploads the current inventory to the debug server, using the same MD5 data and token scheme as
 * the debug panel's fetch. The user name takes the "tester" pref and adds the unlocked stage count
 * padded to three digits, so 7 becomes "-Level-007". The inventory text is Base64 encoded and
 * posted as the "inv" field. SendInventory logs the parsed reply as a warning.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MBS;

public class StoreDebugInfo : MonoBehaviour
{

    public static string security_string = "YOUR_SECURITY_STRING";
    public static string USERNAME
    {
        get
        {
            return PlayerPrefs.GetString("tester", Environment.UserName);
        }
    }

    void PrintResults(CML data)
    {
        Debug.LogWarning(data.ToString(true));
    }

    public void SendInventory()
    {
        StartCoroutine(SendInventoryToServer("SaveState", this.PrintResults));
    }

    /// <summary>
    /// Send this user inventory to the debug server
    /// </summary>
    public static IEnumerator SendInventoryToServer(string action, Action<CML> response)
    {
        string server_params = String.Format("action={0}", action);
        string data = Encoder.MD5(server_params);
        string token = Encoder.MD5(security_string) + data;

        string device_type = "Android";
        string system_version = "1";

        string username = USERNAME + "-Level-" + Inventory.StagesUnlocked.ToString("000");
        string Inv = Encoder.Base64Encode(Inventory.inventory.ToString(true));

        string URL = DB.GAMEDATA[0].DebugURL + "?" + server_params + "&uname=" + Uri.EscapeDataString(username) + "&data=" + data + "&token=" + token + "&device=" + device_type + "&os=" + system_version;

        WWWForm f = new WWWForm();
        f.AddField("inv", Inv);

        using WWW w = new WWW(URL, f);

        yield return w;

        // On a WWW error, only the error is logged and the callback is not called.
        if (w.error != null)
        {
            Debug.Log(w.error);
            yield break;
        }

        Debug.Log(w.text);

        //check if test is down for maintenance
        string reply = w.text;
        // Anything from the first "<br />" onward is logged separately, and only the text before
        // it is parsed into CML.
        int error_index = w.text.IndexOf("<br />");
        if (error_index >= 0)
        {
            string error_content = w.text.Substring(error_index);
            reply = w.text.Remove(error_index);
            Debug.Log(error_content);
        }

        if (response != null)
        {
            CML server_response = new CML(string.Empty);
            server_response.ParseFile(reply);
            response(server_response);
        }
    }
}
