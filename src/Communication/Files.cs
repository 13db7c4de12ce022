/*
 * Runs a paged query against a cloud service's file endpoint, with an optional JSON filter and CSV
 * sort order, and returns the blocking response string from the inherited MakeRequest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Common.Log;

namespace Communication
{
	public class Files : WebObjectBase
    {
        #region - Blocking functions -
		public Files() { }

        /// <summary>
        /// Sends page and per_page (defaults 1 and 10) and the depth as passed; the where JSON is
        /// escaped, while the order CSV is appended as built, and each is left out when empty.
        /// </summary>
        public static string Query(string appKey,
									Dictionary<string, string> where = null,
									List<string> order = null,
									int page = 1,
									int perPage = 10,
									int responseJsonDepth = 3)
        {
			string url = "https://api.cloud.appcelerator.com/v1/files/query.json";
			url += "?key=" + appKey;
            url += "&page=" + page;
            url += "&per_page=" + perPage;
            url += "&response_json_depth=" + responseJsonDepth;
			
			string whereJsonString = WebObjectBase.GenerateJsonQueryString(where);
			string orderString = WebObjectBase.GenerateCSVString(order);
		
			if (!string.IsNullOrEmpty(whereJsonString))
				url += "&where=" + Uri.EscapeDataString(whereJsonString);
			if (!string.IsNullOrEmpty(orderString))
				url += "&order=" + orderString;
		
			return MakeRequest(url, "GET", null, new string[0]);
		}
		#endregion
    }
}
