/*
 * Builds requests for a cloud custom-object REST service and hands them to MakeRequest. Each
 * method puts the class name into the endpoint path, adds the app key and other values as query
 * parameters, and passes the result to MakeRequest. The asynchronous overloads pass a callback and
 * return nothing. The synchronous ones return MakeRequest's string, or string.Empty when
 * validation fails. Create and Update send fields, tags and ACL values as form pairs, while
 * Delete, Query and Show put every value in the URL. No state is kept between calls, and a failed
 * check only writes to Logger when one is set.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Common.Log;

namespace Communication
{
    /// <summary>
    /// Has static members only; the string helpers, MakeRequest and Logger it calls are not defined
    /// in this class.
    /// </summary>
    public class CustomObjects : WebObjectBase
    {
        #region Methods

        #region Asynchronous
        /// <summary>
        /// Sends a POST to the class's create endpoint with the key in the URL and the object data
        /// in a form-encoded body. When className is empty it only logs an error, and the callback
        /// is never handed on, so the caller hears nothing back.
        /// </summary>
        public static void Create(AsyncCallback callback, string appKey, 
                                  string className,
                                  Dictionary<string, string> fields = null, List<string> tags = null, 
                                  string aclName = "", string aclID = "",
                                  string userID = "")
        {
            // Both conversions run before the className check, so they also run for a call that is
            // then rejected. The fields dictionary becomes one text sent as the single "fields"
            // value, and tags become one "tags" value.
            string tagsStr = GenerateCSVString(tags);
            string queryStr = GenerateJsonQueryString(fields);

            if (!string.IsNullOrEmpty(className))
            {
				string url;

                // className goes into the path as given, without escaping; "car", for example,
                // gives objects/car/create.json.
                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/create.json", className);
                
                // The key stays in the query string even for POST; the body carries only the pairs
                // below.
                url += "?key=" + appKey;
                

				// The arguments after the content type are alternating name and value pairs, so
				// adding a parameter means adding both. Empty userID, aclName and aclID are passed
				// on as empty strings.
				WebObjectBase.MakeRequest(callback, url, "POST", "application/x-www-form-urlencoded", 
				                          "fields", queryStr, 
				                          "tags", tagsStr, 
				                          "user_id", userID, 
				                          "acl_name", aclName,
				                          "acl_id", aclID);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("className must be specified.", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Deletes one object by id. id and className must both be non-empty, otherwise it only
        /// logs.
        /// </summary>
        public static void Delete(AsyncCallback callback, string appKey, string className, string id, bool keepPhoto)
        {
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/delete.json", className);

                url += "?key=" + appKey;
                url += "&id=" + id;
                // bool.ToString gives "True" or "False", so keepPhoto = true appends
                // &keep_photo=True.
                url += "&keep_photo=" + keepPhoto.ToString();

                // A null content type and no pairs, because every value is already in the URL.
                WebObjectBase.MakeRequest(callback, url, "DELETE", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("id and className must be specified.", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Bulk variant that sends all ids as one "ids" parameter.
        /// </summary>
        public static void Delete(AsyncCallback callback, string appKey, string className, List<string> ids, 
                                  bool keepPhoto)
        {
            string idsStr = GenerateCSVString(ids);

            // Emptiness is judged on the joined string, not on the list, so whatever
            // GenerateCSVString returns for a null or empty list decides whether anything is sent.
            if (!string.IsNullOrEmpty(idsStr) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/delete.json", className);

                url += "?key=" + appKey;
                url += "&ids=" + idsStr;
                url += "&keep_photo=" + keepPhoto.ToString();

                WebObjectBase.MakeRequest(callback, url, "DELETE", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("at least one object id and className must be specified.", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Offset-style query that sends limit, skip and depth as given, with no range checks; only
        /// the Show overloads clamp the depth.
        /// </summary>
        public static void Query(AsyncCallback callback, string appKey, string className, int limit, int skip, 
                                 Dictionary<string, string> where = null, List<string> order = null,
                                 int responseJsonDepth = 3)
        {
            if (!string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/query.json", className);

                url += "?key=" + appKey;
                url += "&limit=" + limit;
                url += "&skip=" + skip;
                url += "&response_json_depth=" + responseJsonDepth;

				// where and order are converted only after className passes, so a rejected call
				// skips these conversions.
				string whereQueryStr = GenerateJsonQueryString(where);
				string orderStr = GenerateCSVString(order);

				// An empty filter or order adds no key at all, so the URL never carries an empty
				// where= or order=.
				if (!string.IsNullOrEmpty(whereQueryStr))
				{
					// Only the where value is escaped, because its JSON holds braces, quotes and
					// colons; {"x":"1"}, for example, is sent as %7B%22x%22%3A%221%22%7D.
					url += "&where=" + Uri.EscapeDataString(whereQueryStr);
				}

				if (!string.IsNullOrEmpty(orderStr))
				{
					// order is appended exactly as joined.
					url += "&order=" + orderStr;
				}

                WebObjectBase.MakeRequest(callback, url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("className must be specified.", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Page-style query in which page and perPage (defaults 1 and 10) take the place of limit
        /// and skip. A call that gives only callback, key and class name binds here, because the
        /// other overload requires limit and skip.
        /// </summary>
        public static void Query(AsyncCallback callback, string appKey, string className,
						         Dictionary<string, string> where = null, List<string> order = null,
						         int page = 1, int perPage = 10, int responseJsonDepth = 3)
        {
            if (!string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/query.json", className);

                url += "?key=" + appKey;
                url += "&page=" + page;
                url += "&per_page=" + perPage;
                url += "&response_json_depth=" + responseJsonDepth;

				string whereQueryStr = GenerateJsonQueryString(where);
				string orderStr = GenerateCSVString(order);

				if (!string.IsNullOrEmpty(whereQueryStr))
				{
					url += "&where=" + Uri.EscapeDataString(whereQueryStr);
				}

				if (!string.IsNullOrEmpty(orderStr))
				{
					url += "&order=" + orderStr;
				}

                WebObjectBase.MakeRequest(callback, url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("className must be specified.", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Fetches one object by id at a given response depth.
        /// </summary>
        public static void Show(AsyncCallback callback, string appKey, string className, string id, 
                                int responseJsonDepth = 3)
        {
            // An out-of-range depth is logged and then replaced with 3 rather than rejected. With
            // 0 or 9 the request still goes out with depth 3; 5 is kept.
            if ((responseJsonDepth < 1) || (responseJsonDepth > 8))
            {
                if (Logger != null)
                {
                    Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);
                }

                responseJsonDepth = 3;
            }

            // This check comes after the depth correction, so a call with a bad depth and no id
            // logs twice and sends nothing.
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/show.json", className);

                url += "?key=" + appKey;
                url += "&id=" + id;
                url += "&response_json_depth=" + responseJsonDepth;

                WebObjectBase.MakeRequest(callback, url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("id and className must be specified.", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Bulk Show, which clamps the depth the same way and then requires a non-empty joined id
        /// string.
        /// </summary>
        public static void Show(AsyncCallback callback, string appKey, string className, List<string> ids, 
                                int responseJsonDepth = 3)
        {
            if ((responseJsonDepth < 1) || (responseJsonDepth > 8))
            {
                if (Logger != null)
                {
                    Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);
                }

                responseJsonDepth = 3;
            }

            // The ids are joined only after the depth fix, and the check below uses the joined
            // result.
            string idsStr = GenerateCSVString(ids);

            if (!string.IsNullOrEmpty(idsStr) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/show.json", className);

                url += "?key=" + appKey;
                url += "&ids=" + idsStr;
                url += "&response_json_depth=" + responseJsonDepth;

                WebObjectBase.MakeRequest(callback, url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("at least one object id and className must be specified.", MessageType.Error);
                }
            }
        }

        /// <summary>
        /// Sends a PUT to the update endpoint. Unlike Delete and Show, the id goes into the form
        /// body as the first pair, and only the key stays in the URL.
        /// </summary>
        public static void Update(AsyncCallback callback, string appKey, string className, string id, 
                                  Dictionary<string, string> fields = null, List<string> tags = null, 
                                  string aclName = "", string aclID = "")
        {
			// Like Create, it converts tags and fields before validating, so both are built even
			// when id or className is missing.
			string tagsStr = GenerateCSVString(tags);
			string queryStr = GenerateJsonQueryString(fields);

            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/update.json", className);

                url += "?key=" + appKey;

				// The id, fields, tags and ACL values travel as name/value pairs, so a new
				// parameter needs both its name and its value here.
				WebObjectBase.MakeRequest(callback, url, "PUT", "application/x-www-form-urlencoded",
				                          "id", id,
				                          "fields", queryStr, 
				                          "tags", tagsStr, 
				                          "acl_name", aclName,
				                          "acl_id", aclID);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("eventID must be specified.", MessageType.Error);
                }
            }
        }
        #endregion

        #region Synchronous
        /// <summary>
        /// Sends the same request as the asynchronous Create but returns MakeRequest's string.
        /// string.Empty also comes back when className is empty, so an empty result may mean the
        /// call was rejected here.
        /// </summary>
        public static string Create(string appKey, 
                                    string className,
                                    Dictionary<string, string> fields = null, List<string> tags = null, 
                                    string aclName = "", string aclID = "",
                                    string userID = "")
        {
            string tagsStr = GenerateCSVString(tags);
            string queryStr = GenerateJsonQueryString(fields);

            if (!string.IsNullOrEmpty(className))
            {
				string url;
                
                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/create.json", className);
                
                url += "?key=" + appKey;
                

				// MakeRequest's result is returned unchanged.
				return WebObjectBase.MakeRequest(url, "POST", "application/x-www-form-urlencoded", 
				                          "fields", queryStr, 
				                          "tags", tagsStr, 
				                          "user_id", userID, 
				                          "acl_name", aclName,
				                          "acl_id", aclID);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("className must be specified.", MessageType.Error);
                }
            }

			// Reached only after the error branch, since the success branch returns inside the if.
			return string.Empty;
        }

        /// <summary>
        /// Synchronous single-id Delete. The URL is built as in the callback version, e.g.
        /// ...?key=K&amp;id=7&amp;keep_photo=False.
        /// </summary>
        public static string Delete(string appKey, string className, string id, bool keepPhoto)
        {
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/delete.json", className);

                url += "?key=" + appKey;
                url += "&id=" + id;
                url += "&keep_photo=" + keepPhoto.ToString();

                return WebObjectBase.MakeRequest(url, "DELETE", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("id and className must be specified.", MessageType.Error);
                }
            }

			return string.Empty;
        }

        /// <summary>
        /// Synchronous bulk Delete, which returns string.Empty without a request when the joined
        /// ids or className are empty.
        /// </summary>
        public static string Delete(string appKey, string className, List<string> ids, 
                                    bool keepPhoto)
        {
            string idsStr = GenerateCSVString(ids);

            if (!string.IsNullOrEmpty(idsStr) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/delete.json", className);

                url += "?key=" + appKey;
                url += "&ids=" + idsStr;
                url += "&keep_photo=" + keepPhoto.ToString();

                return WebObjectBase.MakeRequest(url, "DELETE", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("at least one object id and className must be specified.", MessageType.Error);
                }
            }

			return string.Empty;
        }

        /// <summary>
        /// Synchronous offset-style Query, built exactly like its callback counterpart; where is
        /// escaped and order is not.
        /// </summary>
        public static string Query(string appKey, string className, int limit, int skip, 
                                   Dictionary<string, string> where = null, List<string> order = null,
                                   int responseJsonDepth = 3)
        {
            if (!string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/query.json", className);

                url += "?key=" + appKey;
                url += "&limit=" + limit;
                url += "&skip=" + skip;
                url += "&response_json_depth=" + responseJsonDepth;

				string whereQueryStr = GenerateJsonQueryString(where);
				string orderStr = GenerateCSVString(order);

				// Without a filter the URL simply lacks where, and the server then sees only
				// limit, skip and depth.
				if (!string.IsNullOrEmpty(whereQueryStr))
				{
					url += "&where=" + Uri.EscapeDataString(whereQueryStr);
				}

				if (!string.IsNullOrEmpty(orderStr))
				{
					url += "&order=" + orderStr;
				}

                return WebObjectBase.MakeRequest(url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("className must be specified.", MessageType.Error);
                }
            }

			return string.Empty;
        }

        /// <summary>
        /// Synchronous page-style Query. With the defaults the URL ends
        /// &amp;page=1&amp;per_page=10&amp;response_json_depth=3 before any where or order.
        /// </summary>
        public static string Query(string appKey, string className,
						         Dictionary<string, string> where = null, List<string> order = null,
						         int page = 1, int perPage = 10, int responseJsonDepth = 3)
        {
            if (!string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/query.json", className);

                url += "?key=" + appKey;
                url += "&page=" + page;
                url += "&per_page=" + perPage;
                url += "&response_json_depth=" + responseJsonDepth;

				string whereQueryStr = GenerateJsonQueryString(where);
				string orderStr = GenerateCSVString(order);

				if (!string.IsNullOrEmpty(whereQueryStr))
				{
					url += "&where=" + Uri.EscapeDataString(whereQueryStr);
				}

				if (!string.IsNullOrEmpty(orderStr))
				{
					url += "&order=" + orderStr;
				}

                return WebObjectBase.MakeRequest(url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("className must be specified.", MessageType.Error);
                }
            }

			return string.Empty;
        }

        /// <summary>
        /// Synchronous Show. The depth is clamped to 3 if outside 1..8 before the id check, and
        /// string.Empty means the id or className was missing.
        /// </summary>
        public static string Show(string appKey, string className, string id, 
                                  int responseJsonDepth = 3)
        {
            if ((responseJsonDepth < 1) || (responseJsonDepth > 8))
            {
                if (Logger != null)
                {
                    Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);
                }

                responseJsonDepth = 3;
            }

            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/show.json", className);

                url += "?key=" + appKey;
                url += "&id=" + id;
                url += "&response_json_depth=" + responseJsonDepth;

                return WebObjectBase.MakeRequest(url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("id and className must be specified.", MessageType.Error);
                }
            }

			return string.Empty;
        }

        /// <summary>
        /// Synchronous bulk Show, which applies the same depth correction first and then requires a
        /// non-empty joined id string.
        /// </summary>
        public static string Show(string appKey, string className, List<string> ids, 
                                  int responseJsonDepth = 3)
        {
            if ((responseJsonDepth < 1) || (responseJsonDepth > 8))
            {
                if (Logger != null)
                {
                    Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);
                }

                responseJsonDepth = 3;
            }

            string idsStr = GenerateCSVString(ids);
            if (!string.IsNullOrEmpty(idsStr) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/show.json", className);

                url += "?key=" + appKey;
                url += "&ids=" + idsStr;
                url += "&response_json_depth=" + responseJsonDepth;

                return WebObjectBase.MakeRequest(url, "GET", null);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("at least one object id and className must be specified.", MessageType.Error);
                }
            }

			return string.Empty;
        }

        /// <summary>
        /// Synchronous Update, sending id and data as form pairs in a PUT; it returns string.Empty
        /// without sending when id or className is empty.
        /// </summary>
        public static string Update(string appKey, string className, string id, 
                                    Dictionary<string, string> fields = null, List<string> tags = null, 
                                    string aclName = "", string aclID = "")
        {
			string tagsStr = GenerateCSVString(tags);
			string queryStr = GenerateJsonQueryString(fields);

            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(className))
            {
                string url;

                url = string.Format("https://api.cloud.appcelerator.com/v1/objects/{0}/update.json", className);

                url += "?key=" + appKey;

				// The pairs are in the same order as the callback version, so both overloads send
				// identical bodies.
				return WebObjectBase.MakeRequest(url, "PUT", "application/x-www-form-urlencoded",
				                          "id", id,
				                          "fields", queryStr, 
				                          "tags", tagsStr, 
				                          "acl_name", aclName,
				                          "acl_id", aclID);
            }
            else
            {
                if (Logger != null)
                {
                    Logger.NewMessage("eventID must be specified.", MessageType.Error);
                }
            }

			return string.Empty;
        }
        #endregion
        #endregion
    }
}
