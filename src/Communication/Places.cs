/*
 * Wraps the places part of the remote API as static calls. Create posts a new place as form
 * fields, and Query builds a paged GET whose filter and sort arguments are optional. Each has a
 * blocking form that returns MakeRequest's response string and a callback form that returns
 * nothing. Neither method validates its arguments or logs, so every call reaches MakeRequest.
 */
using UnityEngine;
using System;
using Common.Log;
using System.Collections.Generic;

namespace Communication
{
	public class Places : WebObjectBase
	{
		public Places ()
		{
		}

		/* START SYNCH METHODS */

		public static string Create(string appKey, string name, List<string> tags=null, 
		                         Dictionary<string, string> customFields=null, string userID="")
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/places/create.json";
			endpointString += "?key=" + appKey;
			// The name is sent with a fixed country value, the tags, custom fields and userID;
			// the name itself is not checked for empty.
			return MakeRequest(endpointString, "POST","application/x-www-form-urlencoded","name",name,"country","Russia",
			                   "tags", GenerateCSVString(tags), "custom_fields", GenerateJsonQueryString(customFields), "user_id", userID);
		}
		
		/// <summary>
		/// Paging and depth are always sent; with the defaults the query starts
		/// ?key=K&amp;page=1&amp;per_page=10&amp;response_json_depth=3.
		/// </summary>
		public static string Query(string appKey, Dictionary<string, string> where=null, List<string> order=null, 
		                        int page=1, int perPage=10, int responseJsonDepth=3)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/places/query.json";
			endpointString += "?key=" + appKey;

			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			endpointString += "&response_json_depth=" + responseJsonDepth;

			// Both optional arguments are formatted first and are added to the address only when
			// their formatted text is non-empty.
			string whereStr = GenerateJsonQueryString(where);
			string orderStr = GenerateCSVString(order);

			if (!string.IsNullOrEmpty(whereStr))
			{
				// The filter text sits inside the address, so Uri.EscapeDataString percent-encodes
				// it; a filter such as {"name":"x"} is sent with { as %7B and " as %22.
				endpointString += "&where=" + Uri.EscapeDataString(whereStr);
			}
			
			if (!string.IsNullOrEmpty(orderStr))	
			{
				// The order text is appended as GenerateCSVString produced it, without the
				// escaping applied to where.
				endpointString += "&order=" + orderStr;
			}
			
			return MakeRequest(endpointString, "GET");
		}

		/* END SYNCH METHODS */
		
		/* START ASYNCH METHODS */
		
		public static void Create(AsyncCallback callback, string appKey, string name, List<string> tags=null, 
		                          Dictionary<string, string> customFields=null, string userID="")
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/places/create.json";
			endpointString += "?key=" + appKey;
			
			// This mirrors the blocking Create: the name, the same fixed country and the optional
			// arguments.
			MakeRequest(callback, endpointString, "POST","application/x-www-form-urlencoded","name",name,"country","Russia",
			            "tags", GenerateCSVString(tags), "custom_fields", GenerateJsonQueryString(customFields), "user_id", userID);
		}
		
		/// <summary>
		/// Builds the same address as the blocking Query, so parameter changes must be made in
		/// both.
		/// </summary>
		public static void Query(AsyncCallback callback, string appKey, Dictionary<string, string> where=null, List<string> order=null, 
		                         int page=1, int perPage=10, int responseJsonDepth=3)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/places/query.json";
			endpointString += "?key=" + appKey;
			
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			endpointString += "&response_json_depth=" + responseJsonDepth;
			
			string whereStr = GenerateJsonQueryString(where);
			string orderStr = GenerateCSVString(order);
			
			if (!string.IsNullOrEmpty(whereStr))
			{
				endpointString += "&where=" + Uri.EscapeDataString(whereStr);
			}
			
			if (!string.IsNullOrEmpty(orderStr))	
			{
				endpointString += "&order=" + orderStr;
			}
			MakeRequest(callback, endpointString, "GET");
		}
		
		/* END ASYNCH METHODS */
	}
}
