/*
 * Wraps the push notification part of the remote API with callback-based calls only, none of which
 * return a value. Notify, NotifyTokens and both subscribe calls post form fields. Query and the
 * two unsubscribe calls build escaped query strings and use GET or DELETE. Each call that checks
 * arguments writes an error to the shared Logger, if one is set, when a required value is missing,
 * and then never calls MakeRequest, so the callback does not run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common.Log;

namespace Communication
{
	public class PushNotifications : WebObjectBase
	{
		public PushNotifications ()
		{
		}

		/* START ASYNC METHODS */

		public static void Notify(AsyncCallback callback, string appKey, string channel, List<string> toIDs, string message)
		{
			// The recipient list is flattened into one CSV string, and the emptiness check below
			// is made on that string, not on the list.
			string toIDsString = GenerateCSVString(toIDs);
			
			string endpointString = "https://api.cloud.appcelerator.com/v1/push_notification/notify.json";
			endpointString += "?key=" + appKey;
			// Recipients and message are required; channel is sent as given without a check.
			if (!string.IsNullOrEmpty(toIDsString) && !(string.IsNullOrEmpty(message)))
			{
				// The message text travels as the payload field, alongside the channel and the
				// recipient list.
				MakeRequest(callback, endpointString, "POST", "application/x-www-form-urlencoded",
				                   "channel", channel,
				                   "to_ids", toIDsString,
				                   "payload", message);
			}
			else	
			{
				if (Logger != null)
				{	
					Logger.NewMessage("message body and ids must be specified.", MessageType.Error, 0);
				}
			}
		}

		public static void NotifyTokens(AsyncCallback callback, string appKey, string channel, List<string> toTokens, string message)
		{
			// Mirrors Notify but targets device tokens, sent as to_tokens, instead of user IDs.
			string toTokensString = GenerateCSVString(toTokens);
			
			string endpointString = "https://api.cloud.appcelerator.com/v1/push_notification/notify_tokens.json";
			endpointString += "?key=" + appKey;
			if (!string.IsNullOrEmpty(toTokensString) && !(string.IsNullOrEmpty(message)))
			{
				MakeRequest(callback, endpointString, "POST", "application/x-www-form-urlencoded",
				                   "channel", channel,
				                   "to_tokens", toTokensString,
				                   "payload", message);
			}
			else	
			{
				if (Logger != null)
				{	
					Logger.NewMessage("message body and tokens must be specified.", MessageType.Error, 0);
				}
			}
		}

		public static void Query(AsyncCallback callback, string appKey, string userID, string channel, string deviceToken, string type, 
		                                    int page=1, int perPage=10)
		{
			// Only userID is required. Channel, device token and type narrow the query only when
			// non-empty, and each is escaped for the address.
			if (!String.IsNullOrEmpty(userID))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/push_notification/query.json";
				endpointString += "?key=" + appKey;
				endpointString += "&user_id=" + Uri.EscapeDataString(userID);
				if (!String.IsNullOrEmpty(channel))
				{
					endpointString += "&channel=" + Uri.EscapeDataString(channel);
				}
				if (!String.IsNullOrEmpty(deviceToken))
				{
					endpointString += "&device_token=" + Uri.EscapeDataString(deviceToken);
				}
				if (!String.IsNullOrEmpty(type))
				{
					endpointString += "&type=" + Uri.EscapeDataString(type);
				}
				// Paging comes last and is always sent; Query(cb, K, "u1", null, null, null) ends
				// with ?key=K&user_id=u1&page=1&per_page=10.
				endpointString += "&page=" + page;
				endpointString += "&per_page=" + perPage;
				
				MakeRequest(callback, endpointString, "GET");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("userID must be specified.", MessageType.Error, 0);
				}
			}
		}

		/// <summary>
		/// Registers a device token on a channel. The OS value is sent as its enum name through
		/// ToString, so renaming an OS member changes the type value that is sent.
		/// </summary>
		public static void Subscribe(AsyncCallback callback, string appKey, string channel, OS type, string deviceToken)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/push_notification/subscribe.json";
			endpointString += "?key=" + appKey;
			if (!String.IsNullOrEmpty(deviceToken) && !string.IsNullOrEmpty(channel))
			{
				MakeRequest(callback, endpointString, "POST", "application/x-www-form-urlencoded",
				                   "channel", channel, 
				                   "type", type.ToString(), 
				                   "device_token", deviceToken);
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("deviceToken and channel must be specified.", MessageType.Error, 0);
				}
			}
		}

		/// <summary>
		/// Same fields and checks as Subscribe, sent to the token-based subscribe endpoint.
		/// </summary>
		public static void SubscribeToken(AsyncCallback callback, string appKey, string channel, OS type, string deviceToken)
		{
			string endpointString = "https://api.cloud.appcelerator.com/v1/push_notification/subscribe_token.json";
			endpointString += "?key=" + appKey;
			if (!String.IsNullOrEmpty(deviceToken) && !string.IsNullOrEmpty(channel))
			{
				MakeRequest(callback, endpointString, "POST", "application/x-www-form-urlencoded",
				                   "channel", channel, 
				                   "type", type.ToString(), 
				                   "device_token", deviceToken);
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("deviceToken and channel must be specified.", MessageType.Error, 0);
				}
			}
		}

		/// <summary>
		/// Removes a subscription with DELETE, carrying every value escaped in the query string;
		/// userID is optional and appended only when non-empty.
		/// </summary>
		public static void Unsubscribe(AsyncCallback callback, string appKey, string channel, string deviceToken, string userID="")
		{
			if (!String.IsNullOrEmpty(deviceToken) && !String.IsNullOrEmpty(channel))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/push_notification/unsubscribe.json";
				endpointString += "?key=" + appKey;
				endpointString += "&channel=" + Uri.EscapeDataString(channel);
				endpointString += "&device_token=" + Uri.EscapeDataString(deviceToken);
				if (!String.IsNullOrEmpty(userID))
				{
					endpointString += "&user_id=" + Uri.EscapeDataString(userID);
				}
				MakeRequest(callback, endpointString, "DELETE");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("deviceToken and channel must be specified.", MessageType.Error, 0);
				}
			}
		}

		/// <summary>
		/// Token-based counterpart of Unsubscribe, with the same required channel and device token
		/// but no userID.
		/// </summary>
		public static void UnsubscribeToken(AsyncCallback callback, string appKey, string channel, string deviceToken)
		{
			if (!String.IsNullOrEmpty(deviceToken) && !String.IsNullOrEmpty(channel))
			{
				string endpointString = "https://api.cloud.appcelerator.com/v1/push_notification/unsubscribe_token.json";
				endpointString += "?key=" + appKey;
				endpointString += "&channel=" + Uri.EscapeDataString(channel);
				endpointString += "&device_token=" + Uri.EscapeDataString(deviceToken);
				
				MakeRequest(callback, endpointString, "DELETE");
			}
			else
			{
				if (Logger != null)
				{
					Logger.NewMessage("deviceToken and channel must be specified.", MessageType.Error, 0);
				}
			}
		}
		
		/* END ASYNC METHODS */
	}
}
