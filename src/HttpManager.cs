/*
 * Holds the server base URL and the endpoint paths as static strings and builds POST requests for
 * them. It also looks up this machine's address. GetUnityWebRequest only prepares a request; the
 * caller sends it, reads the buffered reply and disposes it, as AddUser does. GetIP scans every
 * network interface for an address of the requested family.
 */
using LitJson;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class HttpManager : MonoBehaviour
{

    public static string ApiUrl = "http://203.0.113.10:3000";
    public static string LogApi = "/api/login";
    public static string BalanceApi = "/api/getBalance";
    public static string GetPeopleApi = "/api/searchPeople";
    public static string AddPeopleApi = "/api/addPeople";
    public static string EditPeopleApi = "/api/editPeople";
    public static string EditPasswordApi = "/api/editPassword";
    public static string PostReportApi = "/api/postReport";
    public static string GetAllReportApi = "/api/getAllReport";
    public static string GetReportApi = "/api/getReport";
    public static string GetReportInfoListApi = "/api/getAllReportInfoList";
    public static string CheckApi = "/api/searchCheck";
    public static string GetPeopleByIdApi = "/api/searchUsersById";

    /// <summary>
    /// Joins ApiUrl and api and sends jsonString as a UTF-8 body labelled application/json. It adds
    /// the fixed sign and time headers and buffers the reply, so downloadHandler.text can be read
    /// after sending.
    /// </summary>
    public static UnityWebRequest GetUnityWebRequest(string api, string jsonString)
    {
        byte[] postBytes = Encoding.UTF8.GetBytes(jsonString);

        UnityWebRequest webRequest = new UnityWebRequest(ApiUrl + api, "POST");

        webRequest.uploadHandler = new UploadHandlerRaw(postBytes);

        webRequest.uploadHandler.contentType = "application/json";

        webRequest.SetRequestHeader("Content-Type", "application/json");

        webRequest.SetRequestHeader("sign", "YOUR_SIGN_HERE");

        webRequest.SetRequestHeader("time", "123");

        webRequest.downloadHandler = new DownloadHandlerBuffer();

        return webRequest;
    }

    /// <summary>Set by the start: the address GetIP gives, so the headset listens on this machine.</summary>
    public static string LocalIP;

    public static string GetIP(ADDRESSFAM Addfam)
    {
        // A cached LocalIP is returned for either family, and the scan is skipped.
        if (LocalIP != null) return LocalIP;
        //Return null if ADDRESSFAM is Ipv6 but Os does not support it
        if (Addfam == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
        {
            return null;
        }

        string output = string.Empty;
       

        // Each match overwrites output, so the last matching address across all interfaces wins.
        // With no match, the empty string is returned.
        foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
        {
            foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
            {
      
                //IPv4
                if (Addfam == ADDRESSFAM.IPv4)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {

                        output = ip.Address.ToString();
                        Debug.Log(output);
                    }
                }
                //IPv6
                else if (Addfam == ADDRESSFAM.IPv6)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        output = ip.Address.ToString();
                    }
                }
            }
        }
        return output;
    }
}
