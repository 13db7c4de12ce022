/*
 * Wraps a remote messaging API as static calls that each build a request address from a fixed
 * endpoint plus the app key, check the required arguments, and hand off to the inherited
 * MakeRequest. Every operation exists twice. The blocking form returns MakeRequest's response
 * string, or string.Empty when validation fails. The callback form returns nothing and passes the
 * callback through. Create and Reply send their data as url-encoded form fields, while reads and
 * deletes carry their arguments in the query string; rejected input is only reported through the
 * shared Logger when one is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Log;

namespace Communication
{
	/// <summary>
	/// Relies on WebObjectBase for MakeRequest, the list and dictionary formatters and Logger;
	/// every method here is static, so no instance is needed to call them.
	/// </summary>
	public class Messages : WebObjectBase
	{
		public Messages ()
		{
		}

		/* START SYNCH METHODS */

		public static string Create(string appKey, List<string> toIDs, string body, string subject="",
									Dictionary<string, string> customFields=null,
									string userID="")
		{
			// The list is formatted before validation, so the emptiness check below judges the
			// generated CSV text rather than the list; any list whose formatted text is empty is
			// rejected.
			string toIDsString = GenerateCSVString(toIDs);
			// customFields defaults to null and is passed straight to the helper; whatever string
			// it returns is sent as the single custom_fields form field.
			string customFieldsString = GenerateJsonQueryString(customFields);
			
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/create.json";
			// Only the app key travels in the query string here; every other value for this call
			// goes in the form body.
			endpointString += "?key=" + appKey;
			// Recipients and body are required; subject, custom fields and user ID are optional
			// and are sent even when empty.
			if (!string.IsNullOrEmpty(toIDsString) && !(string.IsNullOrEmpty(body)))
			{
				// After the method and content type, MakeRequest takes alternating field names and
				// values, so each name must stay directly before its value; dropping one entry
				// would shift every later pair.
				return MakeRequest(endpointString, "POST","application/x-www-form-urlencoded",
				                   "to_ids", toIDsString,
				                   "body", body,
				                   "subject", subject,
				                   "custom_fields", customFieldsString,
				                   "user_id", userID);
			}
			else	
			{
				if (Logger != null)
				{	
					Logger.NewMessage("message body and ids must be specified.", MessageType.Error, 0);
				}
				// string.Empty is the rejection result; the reason is recorded only in the log,
				// and only if a Logger is set.
				return string.Empty;
			}
		}

		/// <summary>
		/// Sends a DELETE with the ID in the query string, for example ?key=K&amp;message_id=M; an
		/// empty or null ID skips the request and returns string.Empty.
		/// </summary>
		public static string Delete(string appKey, string messageID)
		{
			if (!string.IsNullOrEmpty(messageID))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/delete.json";
				endpointString += "?key=" + appKey;
				endpointString += "&message_id=" + messageID;
				return MakeRequest(endpointString, "DELETE");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("messageID must be specified.", MessageType.Error, 0);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Same pattern as Delete, but the target is a whole thread, identified by thread_id on the
		/// thread delete endpoint.
		/// </summary>
		public static string DeleteThread(string appKey, string threadID)
		{
			if (!string.IsNullOrEmpty(threadID))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/delete/thread.json";
				endpointString += "?key=" + appKey;
				endpointString += "&thread_id=" + threadID;
				return MakeRequest(endpointString, "DELETE");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("threadID must be specified.", MessageType.Error, 0);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Reply needs both the original message ID and a body; unlike Create it sends no
		/// recipients, and both values go in the form body.
		/// </summary>
		public static string Reply(string appKey, string messageID, string body)
		{
			if (!string.IsNullOrEmpty(messageID) && !string.IsNullOrEmpty(body))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/reply.json";
				endpointString += "?key=" + appKey;
				return MakeRequest(endpointString, "POST", "application/x-www-form-urlencoded",
				                   "message_id", messageID,
				                   "body", body);
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("messageID and body must be specified.", MessageType.Error, 0);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Fetches one message with a GET; messageID is the only argument checked before the
		/// request.
		/// </summary>
		public static string Show(string appKey, string messageID)
		{
			if (!string.IsNullOrEmpty(messageID))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show.json";
				endpointString += "?key=" + appKey;
				endpointString += "&message_id=" + messageID;
				return MakeRequest(endpointString, "GET");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("messageID and body must be specified.", MessageType.Error, 0);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Paging values are appended as plain integers with no range check: the defaults end the
		/// query in &amp;page=1&amp;per_page=10, and ShowInbox(K, 3, 25) ends it in
		/// &amp;page=3&amp;per_page=25.
		/// </summary>
		public static string ShowInbox(string appKey, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/inbox.json";
			endpointString += "?key=" + appKey;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			return MakeRequest(endpointString, "GET");
		}

		public static string ShowSent(string appKey, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/sent.json";
			endpointString += "?key=" + appKey;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			return MakeRequest(endpointString, "GET");
		}

		/// <summary>
		/// threadID is appended as given without an emptiness check; a null or empty value yields
		/// &amp;thread_id= with nothing after it.
		/// </summary>
		public static string ShowThread(string appKey, string threadID, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/thread.json";
			endpointString += "?key=" + appKey;
			endpointString += "&thread_id=" + threadID;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			return MakeRequest(endpointString, "GET");
		}

		public static string ShowThreads(string appKey, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/threads.json";
			endpointString += "?key=" + appKey;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			return MakeRequest(endpointString, "GET");
		}

		/* END SYNCH METHODS */

		/* START ASYNCH METHODS */

		public static void Create(AsyncCallback callback, string appKey, List<string> toIDs, string body, string subject="",
		                          Dictionary<string, string> customFields=null,
		                          string userID="")
		{
			// Validation and field layout match the blocking Create exactly, so a change to field
			// names or checks belongs in both.
			string toIDsString = GenerateCSVString(toIDs);
			string customFieldsString = GenerateJsonQueryString(customFields);
			
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/create.json";
			endpointString += "?key=" + appKey;
			if (!string.IsNullOrEmpty(toIDsString) && !(string.IsNullOrEmpty(body)))
			{
				// The response goes to callback instead of being returned; on the rejected path
				// below, MakeRequest is never called, so the callback does not run.
				MakeRequest(callback, endpointString, "POST","application/x-www-form-urlencoded",
				                   "to_ids", toIDsString,
				                   "body", body,
				                   "subject", subject,
				                   "custom_fields", customFieldsString,
				                   "user_id", userID);
			}
			else	
			{
				if (Logger != null)
				{	
					Logger.NewMessage("message body and ids must be specified.", MessageType.Error, 0);
				}
			}
		}
		
		/// <summary>
		/// Same query string as the blocking Delete, with the result delivered through callback.
		/// </summary>
		public static void Delete(AsyncCallback callback, string appKey, string messageID)
		{
			if (!string.IsNullOrEmpty(messageID))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/delete.json";
				endpointString += "?key=" + appKey;
				endpointString += "&message_id=" + messageID;
				MakeRequest(callback, endpointString, "DELETE");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("messageID must be specified.", MessageType.Error, 0);
				}
			}
		}
		
		/// <summary>
		/// Thread counterpart of the callback Delete, keyed by thread_id.
		/// </summary>
		public static void DeleteThread(AsyncCallback callback, string appKey, string threadID)
		{
			if (!string.IsNullOrEmpty(threadID))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/delete/thread.json";
				endpointString += "?key=" + appKey;
				endpointString += "&thread_id=" + threadID;
				MakeRequest(callback, endpointString, "DELETE");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("threadID must be specified.", MessageType.Error, 0);
				}
			}
		}
		
		/// <summary>
		/// Same checks and form fields as the blocking Reply.
		/// </summary>
		public static void Reply(AsyncCallback callback, string appKey, string messageID, string body)
		{
			if (!string.IsNullOrEmpty(messageID) && !string.IsNullOrEmpty(body))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/reply.json";
				endpointString += "?key=" + appKey;
				MakeRequest(callback, endpointString, "POST", "application/x-www-form-urlencoded",
				                   "message_id", messageID,
				                   "body", body);
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("messageID and body must be specified.", MessageType.Error, 0);
				}
			}
		}
		
		/// <summary>
		/// Callback form of Show; only messageID is checked.
		/// </summary>
		public static void Show(AsyncCallback callback, string appKey, string messageID)
		{
			if (!string.IsNullOrEmpty(messageID))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show.json";
				endpointString += "?key=" + appKey;
				endpointString += "&message_id=" + messageID;
				MakeRequest(callback, endpointString, "GET");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("messageID and body must be specified.", MessageType.Error, 0);
				}
			}
		}
		
		/// <summary>
		/// Builds the same paged query as the blocking ShowInbox.
		/// </summary>
		public static void ShowInbox(AsyncCallback callback, string appKey, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/inbox.json";
			endpointString += "?key=" + appKey;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			MakeRequest(callback, endpointString, "GET");
		}
		
		public static void ShowSent(AsyncCallback callback, string appKey, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/sent.json";
			endpointString += "?key=" + appKey;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			MakeRequest(callback, endpointString, "GET");
		}
		
		/// <summary>
		/// Like the blocking ShowThread, threadID is appended without a check.
		/// </summary>
		public static void ShowThread(AsyncCallback callback, string appKey, string threadID, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/thread.json";
			endpointString += "?key=" + appKey;
			endpointString += "&thread_id=" + threadID;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			MakeRequest(callback, endpointString, "GET");
		}
		
		public static void ShowThreads(AsyncCallback callback, string appKey, int page=1, int perPage=10)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/messages/show/threads.json";
			endpointString += "?key=" + appKey;
			endpointString += "&page=" + page;
			endpointString += "&per_page=" + perPage;
			MakeRequest(callback, endpointString, "GET");
		}
		
		/* END ASYNCH METHODS */
	}
}
