/*
 * Builds HTTP requests for a cloud service's event endpoints and passes them to the inherited
 * MakeRequest. Every operation comes in two forms: a blocking form that returns MakeRequest's
 * string result, and a callback form that returns nothing and hands an AsyncCallback to
 * MakeRequest instead. The app key is always the first query parameter. Reads carry their filters
 * in the query string, while create and update send their fields as a form-encoded body. Methods
 * that need an event ID or a bounded JSON depth report bad input through the shared Logger, when
 * one is set, rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Common;
using Common.Log;

namespace Communication
{
	/// <summary>
	/// Inherits MakeRequest, which is called unqualified; the CSV, JSON, time and logging helpers
	/// are reached through the WebObjectBase name, and all members here are static.
	/// </summary>
	public class Events : WebObjectBase
    {
        #region - Blocking functions -
		/// <summary>
		/// Holds no state; instances add nothing because every operation is a static method.
		/// </summary>
		public Events() { }

		/// <summary>
		/// Sends a POST whose body carries every event field, given or not. Only name and startTime
		/// must be supplied; recurringCount defaults to 1 and is always sent, and optional values
		/// reach the body as empty or converted strings. The return value is whatever MakeRequest
		/// produces for the response.
		/// </summary>
		public static string Create(string appKey,
										string name,
										DateTime startTime,
										int? durationSeconds = null,
										string details = "",
										string recurring = "",
										int recurringCount = 1,
										DateTime? recurringUntil = null,
										string placeID = "",
										List<string> tags = null,
										Dictionary<string, string> customFields = null,
										string userID = "")
        {
			// Tags become one CSV string and custom fields one JSON string, because each travels
			// as a single form value.
			string tagsStr = WebObjectBase.GenerateCSVString(tags);
			string customFieldsStr = WebObjectBase.GenerateJsonQueryString(customFields);
            
			// Only the key goes in the URL; the event data travels in the body built below.
			string url = "https://api.cloud.appcelerator.com/v1/events/create.json";
            url += "?key=" + appKey;
			
			// The array lists a field name followed by its value, so additions must keep that
			// pairing. A duration of 3600 is sent as "3600", and a null duration as an empty
			// string, since the nullable is tested before ToString is called.
			return MakeRequest(url, "POST", "application/x-www-form-urlencoded", new string[] {
								"name", name,
								"start_time", ConvertTime(startTime),
								"duration", (durationSeconds == null ? string.Empty : durationSeconds.ToString()),
								"tags", tagsStr,
								"custom_fields", customFieldsStr,
								"recurring", recurring,
								"recurring_count", recurringCount.ToString(),
								"recurring_until", WebObjectBase.ConvertTime(recurringUntil),
								"details", details,
								"place_id", placeID,
								"user_id", userID });
        }
    
        /// <summary>
        /// Deletes one event by sending a DELETE with the ID and the photo flag in the query string
        /// and an empty body. Without an ID no request is made and an empty string is returned.
        /// </summary>
        public static string Delete(string appKey, string eventID, bool keepPhoto)
        {
            // Null and "" are both treated as a missing ID.
            if (!string.IsNullOrEmpty(eventID))
            {
                string url = "https://api.cloud.appcelerator.com/v1/events/delete.json";
                url += "?key=" + appKey;
				// The ID is appended as given, without escaping.
				url += "&event_id=" + eventID;
                // bool.ToString yields "True" or "False", so keepPhoto true is sent as
                // keep_photo=True.
                url += "&keep_photo=" + keepPhoto.ToString();

                // No content type is given and the body array is empty, so everything the server
                // needs is in the URL.
                return MakeRequest(url, "DELETE", null, new string[0]);
            }
            else
            {
                // The Logger is optional; with none set the failure is silent apart from the empty
                // return value.
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventID must be specified.", MessageType.Error);
			
				// An empty string is also the return value when nothing was sent, so callers
				// should check the ID before calling if they need to tell the two apart.
				return string.Empty;
            }
        }

        /// <summary>
        /// Offset-style query: limit and skip are always sent, for example limit 20 and skip 40
        /// yield "&amp;limit=20&amp;skip=40". A call with two ints after the key binds to this
        /// overload, while a call with only the key or with a where dictionary binds to the
        /// page-based one.
        /// </summary>
        public static string Query(string appKey,
									int limit,
									int skip,
									Dictionary<string, string> where = null,
									List<string> order = null,
									int responseJsonDepth = 3)
        {
			// The depth is appended as passed; this overload does not bring it into the 1 to 8
			// range used by Search and Show.
			string url = "https://api.cloud.appcelerator.com/v1/events/query.json";
            url += "?key=" + appKey;
            url += "&limit=" + limit;
            url += "&skip=" + skip;
            url += "&response_json_depth=" + responseJsonDepth;
			
			// The where dictionary becomes one JSON string and the order list becomes CSV. Both
			// come from base helpers and are evaluated before either is tested.
			string whereJsonString = WebObjectBase.GenerateJsonQueryString(where);
			string orderString = WebObjectBase.GenerateCSVString(order);
		
			// The JSON is escaped because braces, quotes and colons cannot appear raw in a query
			// value; an empty result leaves the parameter out entirely.
			if (!string.IsNullOrEmpty(whereJsonString))
				url += "&where=" + Uri.EscapeDataString(whereJsonString);
			// The order string is appended as built, without escaping, and is left out when empty.
			if (!string.IsNullOrEmpty(orderString))
				url += "&order=" + orderString;
		
			// A GET with no content type and an empty body; the result comes back from MakeRequest
			// unchanged.
			return MakeRequest(url, "GET", null, new string[0]);
		}
		
        /// <summary>
        /// Page-based query: page and per_page are always sent, defaulting to 1 and 10, so
        /// Query(appKey) asks for "&amp;page=1&amp;per_page=10". The where and order handling
        /// matches the limit/skip overload.
        /// </summary>
        public static string Query(string appKey,
									Dictionary<string, string> where = null,
									List<string> order = null,
									int page = 1,
									int perPage = 10,
									int responseJsonDepth = 3)
        {
			// Same endpoint as the limit/skip overload; only the paging parameters differ.
			string url = "https://api.cloud.appcelerator.com/v1/events/query.json";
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
		
        /// <summary>
        /// Same as the limit/skip Query, but against the occurrences endpoint, so results are
        /// occurrences of events rather than the events themselves.
        /// </summary>
        public static string QueryOccurrences(string appKey,
												int limit,
												int skip,
												Dictionary<string, string> where = null,
												List<string> order = null,
												int responseJsonDepth = 3)
        {
			// The occurrences path sits under the query path.
			string url = "https://api.cloud.appcelerator.com/v1/events/query/occurrences.json";
            url += "?key=" + appKey;
            url += "&limit=" + limit;
            url += "&skip=" + skip;
            url += "&response_json_depth=" + responseJsonDepth;
			
			// Filter and order are built exactly as in Query, so a change to one should usually be
			// made to all four query methods.
			string whereJsonString = WebObjectBase.GenerateJsonQueryString(where);
			string orderString = WebObjectBase.GenerateCSVString(order);
		
			if (!string.IsNullOrEmpty(whereJsonString))
				url += "&where=" + Uri.EscapeDataString(whereJsonString);
			if (!string.IsNullOrEmpty(orderString))
				url += "&order=" + orderString;
		
			return MakeRequest(url, "GET", null, new string[0]);
		}
		
        /// <summary>
        /// Page-based form of QueryOccurrences, with the same defaults of page 1 and 10 per page.
        /// </summary>
        public static string QueryOccurrences(string appKey,
												Dictionary<string, string> where = null,
												List<string> order = null,
												int page = 1,
												int perPage = 10,
												int responseJsonDepth = 3)
        {
			// Paging is sent before any filter, matching the other page-based methods.
			string url = "https://api.cloud.appcelerator.com/v1/events/query/occurrences.json";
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

        /// <summary>
        /// Search by free text, place, user, position and start time. A null latitude or
        /// longitude, or a negative distance, means "not given", because only given coordinates
        /// and distances of 0 or more are sent.
        /// </summary>
        public static string Search(string appKey,
									string query = "",
									string placeID = "",
									string userID = "",
									double? latitude = null,
									double? longitude = null,
									int distance = -1,
									DateTime? startTime = null,
									int page = 1,
									int perPage = 10,
									int responseJsonDepth = 3)
        {
            // Depths outside 1 to 8 are replaced by 3 after an optional log message. For example,
            // depth 0 or 9 logs and sends 3, while 8 is kept.
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

			// Page, per_page and depth are always present; every other parameter is appended only
			// when given.
			string url = "https://api.cloud.appcelerator.com/v1/events/search.json";
			url += "?key=" + appKey;
            url += "&page=" + page;
            url += "&per_page=" + perPage;
            url += "&response_json_depth=" + responseJsonDepth;
			
			// The text, place and user values are escaped for the address. Empty or null values
			// are left out.
			if (!string.IsNullOrEmpty(query))
				url += "&q=" + Uri.EscapeDataString(query);
			if (!string.IsNullOrEmpty(placeID))
				url += "&place_id=" + Uri.EscapeDataString(placeID);
			if (!string.IsNullOrEmpty(userID))
				url += "&user_id=" + Uri.EscapeDataString(userID);
			// Coordinates are formatted with the invariant culture so the decimal separator is
			// always a dot. A latitude of 52.5 is sent as "52.5" even where the current culture
			// would write "52,5".
			if (latitude != null)
				url += "&latitude=" + latitude.Value.ToString(CultureInfo.InvariantCulture);
			if (longitude != null)
				url += "&longitude=" + longitude.Value.ToString(CultureInfo.InvariantCulture);
			// A distance of 0 is sent; only negative values, such as the default -1, leave the
			// parameter out.
			if (distance >= 0)
				url += "&distance=" + distance;
			// The time is converted by the base helper and then escaped, because the converted
			// text goes into the query string.
			if (startTime != null)
				url += "&start_time=" + Uri.EscapeDataString(WebObjectBase.ConvertTime(startTime));
		
			return MakeRequest(url, "GET", null, new string[0]);
		}
		
        /// <summary>
        /// Same as Search, plus an optional end time, but it returns occurrences. The same rule
        /// applies here: a null coordinate or a negative distance is left out.
        /// </summary>
        public static string SearchOccurrences(string appKey,
											   string query = "",
											   string placeID = "",
											   string userID = "",
											   double? latitude = null,
											   double? longitude = null,
											   int distance = -1,
											   DateTime? startTime = null,
											   DateTime? endTime = null,
											   int page = 1,
											   int perPage = 10,
											   int responseJsonDepth = 3)
        {
            // Same depth rule as Search: values outside 1 to 8 become 3.
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

			// Apart from this endpoint and the extra end time, the URL is built exactly as in
			// Search.
			string url = "https://api.cloud.appcelerator.com/v1/events/search/occurrences.json";
			url += "?key=" + appKey;
            url += "&page=" + page;
            url += "&per_page=" + perPage;
            url += "&response_json_depth=" + responseJsonDepth;
			
			// Text, place and user values are escaped and left out when null or empty, as in
			// Search.
			if (!string.IsNullOrEmpty(query))
				url += "&q=" + Uri.EscapeDataString(query);
			if (!string.IsNullOrEmpty(placeID))
				url += "&place_id=" + Uri.EscapeDataString(placeID);
			if (!string.IsNullOrEmpty(userID))
				url += "&user_id=" + Uri.EscapeDataString(userID);
			if (latitude != null)
				url += "&latitude=" + latitude.Value.ToString(CultureInfo.InvariantCulture);
			if (longitude != null)
				url += "&longitude=" + longitude.Value.ToString(CultureInfo.InvariantCulture);
			if (distance >= 0)
				url += "&distance=" + distance;
			if (startTime != null)
				url += "&start_time=" + Uri.EscapeDataString(WebObjectBase.ConvertTime(startTime));
			// The end time is handled like the start time: converted, escaped, and left out when
			// null.
			if (endTime != null)
				url += "&end_time=" + Uri.EscapeDataString(WebObjectBase.ConvertTime(endTime));
		
			return MakeRequest(url, "GET", null, new string[0]);
		}

        /// <summary>
        /// Fetches one event by ID. The depth is checked before the ID, so a call with a bad depth
        /// and no ID logs twice and returns an empty string without a request.
        /// </summary>
        public static string Show(string appKey,
									string eventID,
									int responseJsonDepth = 3)
        {
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

            // Null or empty IDs stop here with an empty result and no request.
            if (!string.IsNullOrEmpty(eventID))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/show.json";
				url += "?key=" + appKey;
				// The ID is appended as given, without escaping.
				url += "&event_id=" + eventID;
				url += "&response_json_depth=" + responseJsonDepth;
			
				return MakeRequest(url, "GET", null, new string[0]);
			}
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventID must be specified.", MessageType.Error);
			
				return string.Empty;
			}
		}

        /// <summary>
        /// Fetches several events in one request by joining the IDs into a CSV value for event_ids.
        /// If the joined string is null or empty, nothing is sent and an empty string is returned.
        /// </summary>
        public static string Show(string appKey,
									List<string> eventIDs,
									int responseJsonDepth = 3)
        {
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

			// The joined string, not the list itself, decides whether a request is made.
			string eventIDsStr = WebObjectBase.GenerateCSVString(eventIDs);
			
			if (!string.IsNullOrEmpty(eventIDsStr))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/show.json";
				url += "?key=" + appKey;
				// The CSV is appended as built, without escaping.
				url += "&event_ids=" + eventIDsStr;
				url += "&response_json_depth=" + responseJsonDepth;
			
				return MakeRequest(url, "GET", null, new string[0]);
			}
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventIDs must be specified.", MessageType.Error);
			
				return string.Empty;
			}
		}

        /// <summary>
        /// Lists the occurrences of one event page by page, sending the ID, page and per_page along
        /// with the depth after it has been brought into the 1 to 8 range.
        /// </summary>
        public static string ShowOccurrences(string appKey,
												string eventID,
												int page = 1,
												int perPage = 10,
												int responseJsonDepth = 3)
        {
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

            // Null or empty IDs produce an error log and an empty return, with no request.
            if (!string.IsNullOrEmpty(eventID))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/show/occurrences.json";
				url += "?key=" + appKey;
				// Parameter order here is ID, then paging, then depth.
				url += "&event_id=" + eventID;
				url += "&page=" + page;
				url += "&per_page=" + perPage;
				url += "&response_json_depth=" + responseJsonDepth;
			
				return MakeRequest(url, "GET", null, new string[0]);
			}
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventIDs must be specified.", MessageType.Error);
			
				return string.Empty;
            }
        }

        /// <summary>
        /// Sends a PUT whose form body carries the event ID and every field. Fields left at their
        /// defaults still go out, as empty strings, as "1" for recurringCount, or as whatever the
        /// base helpers produce for null values. A missing ID returns an empty string with no
        /// request.
        /// </summary>
        public static string Update(string appKey,
									string eventID,
									string name = "",
									DateTime? startTime = null,
									int? durationSeconds = null,
									string details = "",
									string recurring = "",
									int recurringCount = 1,
									DateTime? recuringUntil = null,
									string placeID = "",
									List<string> tags = null,
									Dictionary<string, string> customFields = null)
        {
			// Tags and custom fields are converted before the ID check, so the helpers run even
			// when the call then fails.
			string tagsStr = WebObjectBase.GenerateCSVString(tags);
			string customFieldsStr = WebObjectBase.GenerateJsonQueryString(customFields);
            
            // Only the ID is checked; an empty name or start time is sent as is.
            if (!string.IsNullOrEmpty(eventID))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/update.json";
				url += "?key=" + appKey;
				
				// Unlike Delete and Show, the ID travels in the body rather than the URL, as the
				// first name/value pair.
				return MakeRequest(url, "PUT", "application/x-www-form-urlencoded", new string[] {
								"event_id", eventID,
								"name", name,
								"start_time", ConvertTime(startTime),
								"duration", (durationSeconds == null ? string.Empty : durationSeconds.ToString()),
								"tags", tagsStr,
								"custom_fields", customFieldsStr,
								"recurring", recurring,
								"recurring_count", recurringCount.ToString(),
								"recurring_until", WebObjectBase.ConvertTime(recuringUntil),
								"details", details,
								"place_id", placeID });
			}
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventID must be specified.", MessageType.Error);
			
				return string.Empty;
			}
		}
        #endregion


        #region - Non-blocking functions -
        /// <summary>
        /// Callback form of the blocking Create: it builds the same URL and body, and MakeRequest
        /// receives the callback instead of returning a result here.
        /// </summary>
        public static void Create(AsyncCallback callback, 
									string appKey,
									string name,
									DateTime startTime,
									int? durationSeconds = null,
									string details = "",
									string recurring = "",
									int recurringCount = 1,
									DateTime? recurringUntil = null,
									string placeID = "",
									List<string> tags = null,
									Dictionary<string, string> customFields = null,
									string userID = "")
        {
			// Conversions match the blocking Create, so the two bodies stay identical for the same
			// arguments.
			string tagsStr = WebObjectBase.GenerateCSVString(tags);
			string customFieldsStr = WebObjectBase.GenerateJsonQueryString(customFields);
            
			string url = "https://api.cloud.appcelerator.com/v1/events/create.json";
            url += "?key=" + appKey;
			
			// The array keeps the same name-then-value order as the blocking Create.
			MakeRequest(callback, url, "POST", "application/x-www-form-urlencoded", new string[] {
								"name", name,
								"start_time", ConvertTime(startTime),
								"duration", (durationSeconds == null ? string.Empty : durationSeconds.ToString()),
								"tags", tagsStr,
								"custom_fields", customFieldsStr,
								"recurring", recurring,
								"recurring_count", recurringCount.ToString(),
								"recurring_until", WebObjectBase.ConvertTime(recurringUntil),
								"details", details,
								"place_id", placeID,
								"user_id", userID });
        }
    
        /// <summary>
        /// Callback form of Delete. With a missing ID it only logs; the callback is never passed
        /// on, so the caller gets no notification from this method.
        /// </summary>
        public static void Delete(AsyncCallback callback, 
									string appKey,
									string eventID,
									bool keepPhoto)
        {
            // Null and "" are both rejected before any URL is built.
            if (!string.IsNullOrEmpty(eventID))
            {
                string url = "https://api.cloud.appcelerator.com/v1/events/delete.json";
                url += "?key=" + appKey;
				url += "&event_id=" + eventID;
                // keepPhoto is sent as "True" or "False", as in the blocking form.
                url += "&keep_photo=" + keepPhoto.ToString();

                MakeRequest(callback, url, "DELETE", null, new string[0]);
            }
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventID must be specified.", MessageType.Error);
			}
        }

        /// <summary>
        /// Callback form of the limit/skip Query, building the same URL.
        /// </summary>
        public static void Query(AsyncCallback callback, 
									string appKey,
									int limit,
									int skip,
									Dictionary<string, string> where = null,
									List<string> order = null,
									int responseJsonDepth = 3)
        {
			string url = "https://api.cloud.appcelerator.com/v1/events/query.json";
            url += "?key=" + appKey;
            url += "&limit=" + limit;
            url += "&skip=" + skip;
            url += "&response_json_depth=" + responseJsonDepth;
			
			// Filter and order handling matches the blocking form: escaped JSON for where, raw CSV
			// for order, each left out when empty.
			string whereJsonString = WebObjectBase.GenerateJsonQueryString(where);
			string orderString = WebObjectBase.GenerateCSVString(order);
		
			if (!string.IsNullOrEmpty(whereJsonString))
				url += "&where=" + Uri.EscapeDataString(whereJsonString);
			if (!string.IsNullOrEmpty(orderString))
				url += "&order=" + orderString;
		
			MakeRequest(callback, url, "GET", null, new string[0]);
		}
		
        /// <summary>
        /// Callback form of the page-based Query, with defaults of page 1 and 10 per page.
        /// </summary>
        public static void Query(AsyncCallback callback, 
									string appKey,
									Dictionary<string, string> where = null,
									List<string> order = null,
									int page = 1,
									int perPage = 10,
									int responseJsonDepth = 3)
        {
			string url = "https://api.cloud.appcelerator.com/v1/events/query.json";
			url += "?key=" + appKey;
            url += "&page=" + page;
            url += "&per_page=" + perPage;
            url += "&response_json_depth=" + responseJsonDepth;
			
			string whereJsonString = WebObjectBase.GenerateJsonQueryString(where);
			string orderString = WebObjectBase.GenerateCSVString(order);
		
			// An empty where or order string leaves that parameter out.
			if (!string.IsNullOrEmpty(whereJsonString))
				url += "&where=" + Uri.EscapeDataString(whereJsonString);
			if (!string.IsNullOrEmpty(orderString))
				url += "&order=" + orderString;
		
			MakeRequest(callback, url, "GET", null, new string[0]);
		}
		
        /// <summary>
        /// Callback form of the limit/skip QueryOccurrences.
        /// </summary>
        public static void QueryOccurrences(AsyncCallback callback, 
												string appKey,
												int limit,
												int skip,
												Dictionary<string, string> where = null,
												List<string> order = null,
												int responseJsonDepth = 3)
        {
			string url = "https://api.cloud.appcelerator.com/v1/events/query/occurrences.json";
            url += "?key=" + appKey;
            url += "&limit=" + limit;
            url += "&skip=" + skip;
            url += "&response_json_depth=" + responseJsonDepth;
			
			// Filter and order are built the same way as in every other query method.
			string whereJsonString = WebObjectBase.GenerateJsonQueryString(where);
			string orderString = WebObjectBase.GenerateCSVString(order);
		
			if (!string.IsNullOrEmpty(whereJsonString))
				url += "&where=" + Uri.EscapeDataString(whereJsonString);
			if (!string.IsNullOrEmpty(orderString))
				url += "&order=" + orderString;
		
			MakeRequest(callback, url, "GET", null, new string[0]);
		}
		
        /// <summary>
        /// Callback form of the page-based QueryOccurrences.
        /// </summary>
        public static void QueryOccurrences(AsyncCallback callback, 
												string appKey,
												Dictionary<string, string> where = null,
												List<string> order = null,
												int page = 1,
												int perPage = 10,
												int responseJsonDepth = 3)
        {
			string url = "https://api.cloud.appcelerator.com/v1/events/query/occurrences.json";
			url += "?key=" + appKey;
            url += "&page=" + page;
            url += "&per_page=" + perPage;
            url += "&response_json_depth=" + responseJsonDepth;
			
			string whereJsonString = WebObjectBase.GenerateJsonQueryString(where);
			string orderString = WebObjectBase.GenerateCSVString(order);
		
			// Empty filter or order strings are skipped, as elsewhere.
			if (!string.IsNullOrEmpty(whereJsonString))
				url += "&where=" + Uri.EscapeDataString(whereJsonString);
			if (!string.IsNullOrEmpty(orderString))
				url += "&order=" + orderString;
		
			MakeRequest(callback, url, "GET", null, new string[0]);
		}

        /// <summary>
        /// Callback form of Search. Null coordinates and negative distances are left out, and a
        /// depth outside 1 to 8 is replaced by 3.
        /// </summary>
        public static void Search(AsyncCallback callback, 
									string appKey,
									string query = "",
									string placeID = "",
									string userID = "",
									double? latitude = null,
									double? longitude = null,
									int distance = -1,
									DateTime? startTime = null,
									int page = 1,
									int perPage = 10,
									int responseJsonDepth = 3)
        {
            // The depth is corrected before the URL is built, so the request always carries a
            // value from 1 to 8.
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

			string url = "https://api.cloud.appcelerator.com/v1/events/search.json";
			url += "?key=" + appKey;
            url += "&page=" + page;
            url += "&per_page=" + perPage;
            url += "&response_json_depth=" + responseJsonDepth;
			
			if (!string.IsNullOrEmpty(query))
				url += "&q=" + Uri.EscapeDataString(query);
			if (!string.IsNullOrEmpty(placeID))
				url += "&place_id=" + Uri.EscapeDataString(placeID);
			if (!string.IsNullOrEmpty(userID))
				url += "&user_id=" + Uri.EscapeDataString(userID);
			// Coordinates use the invariant culture, so a latitude of 52.5 is sent as "52.5"
			// whatever the current culture.
			if (latitude != null)
				url += "&latitude=" + latitude.Value.ToString(CultureInfo.InvariantCulture);
			if (longitude != null)
				url += "&longitude=" + longitude.Value.ToString(CultureInfo.InvariantCulture);
			// Zero is a real distance and is sent; negative values leave the parameter out.
			if (distance >= 0)
				url += "&distance=" + distance;
			if (startTime != null)
				url += "&start_time=" + Uri.EscapeDataString(WebObjectBase.ConvertTime(startTime));
		
			MakeRequest(callback, url, "GET", null, new string[0]);
		}
		
        /// <summary>
        /// Callback form of SearchOccurrences. The URL matches the blocking form, including the
        /// optional end time and the depth correction to 3.
        /// </summary>
        public static void SearchOccurrences(AsyncCallback callback, 
											   string appKey,
											   string query = "",
											   string placeID = "",
											   string userID = "",
											   double? latitude = null,
											   double? longitude = null,
											   int distance = -1,
											   DateTime? startTime = null,
											   DateTime? endTime = null,
											   int page = 1,
											   int perPage = 10,
											   int responseJsonDepth = 3)
        {
            // An out-of-range depth is logged when a Logger is set and then replaced by 3.
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

			string url = "https://api.cloud.appcelerator.com/v1/events/search/occurrences.json";
			url += "?key=" + appKey;
            url += "&page=" + page;
            url += "&per_page=" + perPage;
            url += "&response_json_depth=" + responseJsonDepth;
			
			if (!string.IsNullOrEmpty(query))
				url += "&q=" + Uri.EscapeDataString(query);
			if (!string.IsNullOrEmpty(placeID))
				url += "&place_id=" + Uri.EscapeDataString(placeID);
			if (!string.IsNullOrEmpty(userID))
				url += "&user_id=" + Uri.EscapeDataString(userID);
			if (latitude != null)
				url += "&latitude=" + latitude.Value.ToString(CultureInfo.InvariantCulture);
			if (longitude != null)
				url += "&longitude=" + longitude.Value.ToString(CultureInfo.InvariantCulture);
			// Only negative distances are left out.
			if (distance >= 0)
				url += "&distance=" + distance;
			if (startTime != null)
				url += "&start_time=" + Uri.EscapeDataString(WebObjectBase.ConvertTime(startTime));
			// The end time is converted and escaped like the start time, and left out when null.
			if (endTime != null)
				url += "&end_time=" + Uri.EscapeDataString(WebObjectBase.ConvertTime(endTime));
		
			MakeRequest(callback, url, "GET", null, new string[0]);
		}

        /// <summary>
        /// Callback form of the single-ID Show. The depth is corrected first; a missing ID then
        /// only logs, and the callback is not passed on.
        /// </summary>
        public static void Show(AsyncCallback callback, 
									string appKey,
									string eventID,
									int responseJsonDepth = 3)
        {
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

            // Null or empty IDs stop the request.
            if (!string.IsNullOrEmpty(eventID))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/show.json";
				url += "?key=" + appKey;
				url += "&event_id=" + eventID;
				url += "&response_json_depth=" + responseJsonDepth;
			
				MakeRequest(callback, url, "GET", null, new string[0]);
			}
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventID must be specified.", MessageType.Error);
			}
		}

        /// <summary>
        /// Callback form of the multi-ID Show. If the joined CSV is null or empty it only logs and
        /// makes no request.
        /// </summary>
        public static void Show(AsyncCallback callback, 
									string appKey,
									List<string> eventIDs,
									int responseJsonDepth = 3)
        {
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

			// The list is joined before the check, so an empty list and a list that joins to an
			// empty string are treated alike.
			string eventIDsStr = WebObjectBase.GenerateCSVString(eventIDs);
			
			if (!string.IsNullOrEmpty(eventIDsStr))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/show.json";
				url += "?key=" + appKey;
				url += "&event_ids=" + eventIDsStr;
				url += "&response_json_depth=" + responseJsonDepth;
			
				MakeRequest(callback, url, "GET", null, new string[0]);
			}
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventIDs must be specified.", MessageType.Error);
			}
		}

        /// <summary>
        /// Callback form of ShowOccurrences, sending the ID with page, per_page and the corrected
        /// depth.
        /// </summary>
        public static void ShowOccurrences(AsyncCallback callback, 
												string appKey,
												string eventID,
												int page = 1,
												int perPage = 10,
												int responseJsonDepth = 3)
        {
            if (responseJsonDepth < 1 || responseJsonDepth > 8)
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("responseJsonDepth should be within 1..8 range.", MessageType.Error);

                responseJsonDepth = 3;
            }

            // A missing ID ends the call after an optional log, with no request and no callback.
            if (!string.IsNullOrEmpty(eventID))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/show/occurrences.json";
				url += "?key=" + appKey;
				url += "&event_id=" + eventID;
				url += "&page=" + page;
				url += "&per_page=" + perPage;
				url += "&response_json_depth=" + responseJsonDepth;
			
				MakeRequest(callback, url, "GET", null, new string[0]);
			}
            else
            {
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventIDs must be specified.", MessageType.Error);
			}
        }

        /// <summary>
        /// Callback form of Update, with the same body as the blocking form and the ID as the first
        /// pair in it.
        /// </summary>
        public static void Update(AsyncCallback callback, 
									string appKey,
									string eventID,
									string name = "",
									DateTime? startTime = null,
									int? durationSeconds = null,
									string details = "",
									string recurring = "",
									int recurringCount = 1,
									DateTime? recuringUntil = null,
									string placeID = "",
									List<string> tags = null,
									Dictionary<string, string> customFields = null)
        {
			// Conversions run before the ID check, as in the blocking Update.
			string tagsStr = WebObjectBase.GenerateCSVString(tags);
			string customFieldsStr = WebObjectBase.GenerateJsonQueryString(customFields);
            
            if (!string.IsNullOrEmpty(eventID))
            {
				string url = "https://api.cloud.appcelerator.com/v1/events/update.json";
				url += "?key=" + appKey;
				
				// A PUT with a form body; the key is the only query parameter.
				MakeRequest(callback, url, "PUT", "application/x-www-form-urlencoded", new string[] {
								"event_id", eventID,
								"name", name,
								"start_time", ConvertTime(startTime),
								"duration", (durationSeconds == null ? string.Empty : durationSeconds.ToString()),
								"tags", tagsStr,
								"custom_fields", customFieldsStr,
								"recurring", recurring,
								"recurring_count", recurringCount.ToString(),
								"recurring_until", WebObjectBase.ConvertTime(recuringUntil),
								"details", details,
								"place_id", placeID });
			}
            else
            {
                // With no ID the method only logs, so the callback is never invoked for this call.
                if (WebObjectBase.Logger != null)
                    WebObjectBase.Logger.NewMessage("eventID must be specified.", MessageType.Error);
			}
		}
        #endregion
    }
}
