/*
 * Sends a templated email request as a Unity coroutine. The template name, joined recipient list
 * and non-empty dynamic fields go into a form posted with the app key in the URL. When the request
 * finishes, the matching optional callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Common.Log;

namespace Communication
{
    public class Emails : WebObjectBase
    {
        #region Methods
        #region Asynchronous
        /// <summary>
        /// Nothing is sent until the enumerator is first advanced, and the yield suspends it until
        /// the request completes. Return values of the callbacks are ignored.
        /// </summary>
        public static IEnumerator Create(string appKey, string templateName, List<string> recipients, 
                                         Func<object> onSucceful = null, Func<object> onError = null, 
                                         Dictionary<string, string> dynamic_fields = null)
        {
            string url = "https://api.cloud.appcelerator.com/v1/custom_mailer/email_from_template.json";
            url += "?key=" + appKey;

            string tagsStr = GenerateCSVString(recipients);

			WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("template", templateName);
            wwwForm.AddField("recipients", tagsStr);

            if (dynamic_fields != null)
            {
                foreach(var p in dynamic_fields)
                {
                    // Pairs with an empty key or an empty value are left out, not sent blank.
                    if (!string.IsNullOrEmpty(p.Key) && !string.IsNullOrEmpty(p.Value))
                    {
                        wwwForm.AddField(p.Key, p.Value);
                    }
                }
            }

            var response = new WWW(Uri.EscapeUriString(url), wwwForm);
            yield return response;

            // An error string wins; success additionally needs isDone and a non-null callback.
            if (!string.IsNullOrEmpty(response.error))
            {
                Debug.LogWarning(response.error);
                if (onError != null)
                {
                    onError();
                }
            }
            else if (response.isDone && (onSucceful != null))
            {
                onSucceful();
            }
            // Runs on both paths, so the response cannot be used after the coroutine ends.
            response.Dispose();
        }
        #endregion
#endregion
    }
}
