/*
 * Downloads a comma-separated list of strings from a fixed endpoint and stores its non-empty
 * entries in a shared static list. IRequestWWW runs as a Unity coroutine: it resets IsError, sends
 * the request, and only on status 200 with a non-empty body hands the text to StringShaping, which
 * rebuilds the list. Every failure path sets IsError instead and leaves the previous list contents
 * untouched. Callers should read IsError and Data only after the coroutine completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdExtension;
using UnityEngine;
using UnityEngine.Networking;

public class JsonCheck
{
    //JSON読み込んだ時に配置する変数
    private static List<string> jsonreads = new List<string>();
    /// <summary>
    /// Returns the live list itself, so readers see it cleared and refilled by later requests.
    /// </summary>
    public static List<string> Data
    {
        get { return jsonreads; }
    }

    public static bool IsError
    {
        get; private set;
    }

    /// <summary>
    /// JSON読み込み。
    /// </summary>
    public static IEnumerator IRequestWWW()
    {
        // Reset on each call so the flag reflects only this request.
        IsError = false;

        string adcheck_url = AdExtensions.StringBuild(
            "https://game-studio.example/",
            "beastfruit",
            "/json/jsoncheck.php?version="
            , "100"
            , "&os="
            , "android"
        );

        using (var request = UnityWebRequest.Get(adcheck_url))
        {
            yield return request.Send();

            if (request.isError)
            {
                IsError = true;

                string debug_log =
                    AdExtensions.StringBuild(adcheck_url, "\n", request.responseCode, " :", request.error);

                AdDebug.LogWarning(debug_log);
            }
            else if (request.responseCode == 200)
            {
                string body = request.downloadHandler.text;

                if (!string.IsNullOrEmpty(body))
                {
                    try
                    {
                        AdDebug.LogFormat("CheckAds: {0}", body);

                        StringShaping(body);
                    }
                    catch (Exception e)
                    {
                        IsError = true;

                        AdDebug.LogException(e);
                    }
                }
                else
                {
                    IsError = true;

                    string debug_log =
                        AdExtensions.StringBuild(adcheck_url, ": File To Empty!!");

                    AdDebug.LogError(debug_log);
                }
            }
            else
            {
                IsError = true;

                string debug_log =
                    AdExtensions.StringBuild(adcheck_url, "----->", request.responseCode);

                AdDebug.LogError(debug_log);
            }
        }

        // Waits one further frame before the coroutine ends.
        yield return null;
    }

    //URL分割リスト追加
    private static void StringShaping(string value)
    {
        List<string> bannerList = new List<string>();

        // For example "a,,b," splits into a, empty, b, empty; the empty pieces are dropped,
        // leaving a and b.
        string[] urls = value.Split(',');
        for (int i = 0; i < urls.Length; i++)
        {
            if (!string.IsNullOrEmpty(urls[i]))
            {
                bannerList.Add(urls[i]);
            }
        }

        // Clearing only after filtering means the old entries are replaced wholesale, never merged
        // with new ones.
        jsonreads.Clear();

        for (int i = 0; i < bannerList.Count; i++)
        {
            jsonreads.Add(bannerList[i]);

            AdDebug.LogFormat("JsonCheck Ads: {0}", jsonreads[i]);
        }
    }
}
