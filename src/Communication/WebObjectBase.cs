using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Log;

namespace Communication
{
	/// <summary>
	/// Define a base class for all web inherited objects.
	/// </summary>
	public class WebObjectBase
	{
		#region Class variables

		/// <summary>
		/// Web server connection cookies.
		/// </summary>
		protected static CookieContainer _cookies = new CookieContainer();

        /// <summary>
        /// Logger instance for this class.
        /// </summary>
        public static Logger Logger { get; set; }
		#endregion
		
		#region Web Server Calls Helper Methods.

		/// <summary>
		/// Converts the common system DateTime to universal unified format that can be used with web server.
		/// </summary>
		/// <param name='startTime'>
		/// Start time.
		/// </param>
		protected static string ConvertTime(DateTime? startTime)
		{
			// A null time gives an empty string, which FormEncode would drop from a form body.
			string time = string.Empty;
			
			if(startTime != null)
                time = startTime.Value.ToUniversalTime().ToString("s") + "+0000";

			return time;
		}
		
		/// <summary>
		/// Generates string representation of the specified dictionary.
		/// </summary>
		/// <param name='where'>
		/// Dictionary which should be converted to the proper string representation.
		/// </param>
		protected static string GenerateJsonQueryString(Dictionary<string, string> where)
		{
			string json = string.Empty;
			
			if(where != null)
			{
				// Backslashes and quotes in keys and quoted values are escaped for JSON; a null
				// value is written as null.
				json += '{';
				
				foreach(KeyValuePair<string, string> keyValue in where)
				{
					json += '"' + keyValue.Key.Replace("\\", "\\\\").Replace("\"", "\\\"") + '"' + ':';
					if(keyValue.Value == null)
						json += "null,";
					else if(!keyValue.Value.StartsWith("["))
						json += '"' + keyValue.Value.Replace("\\", "\\\\").Replace("\"", "\\\"") + '"' + ',';
					else
						json += keyValue.Value + ',';
				}
				
				// Removes the trailing comma after the last pair; an empty dictionary gives "{}".
				json = json.TrimEnd(',');
				
				json += '}';
			}
			
			return json;
		}
		
		/// <summary>
		/// Generates string representation of the specified list.
		/// </summary>
		/// <param name='order'>
		/// List which should be converted to the proper string representation.
		/// </param>
		protected static string GenerateCSVString(List<string> order)
		{
			string result = string.Empty;
			
			if(order != null)
				order.ForEach(s => result += s + ',');
			
			return result.TrimEnd(',');
		}

		/// <summary>
		/// Makes a synchronous request to the web server with the specified parameters.
        /// Returns web server response.
		/// </summary>
		/// <param name='url'>
		/// Web server url.
		/// </param>
		/// <param name='requestMethod'>
		/// Http request method(GET, POST, PUT, DELETE).
		/// </param>
		/// <param name='contentType'>
		/// Request body content type if needed.
		/// </param>
		/// <param name='parameters'>
		/// Request parameters if needed.
		/// </param>
		protected static string MakeRequest(string url, string requestMethod, string contentType = null, params string[] parameters)
		{
			HttpWebResponse response = null;
			string json = string.Empty;
			
			try
			{
				HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
				// Every request shares one static cookie container, which keeps the login session
				// across calls and threads.
				request.CookieContainer = _cookies;
				request.Method = requestMethod;

				if (!string.IsNullOrEmpty(contentType))
				{
					request.ContentType = contentType;
				}
				
				// Fewer than two strings means there is no name and value pair, so no body is
				// written.
				if (parameters.Length > 1)
				{
					using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
					{
						// The body is written before GetResponse, as HttpWebRequest needs the
						// request stream closed first.
						writer.Write(FormEncode(parameters));
					}
				}
				
				response = request.GetResponse() as HttpWebResponse;
				
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
				{
					json = reader.ReadToEnd();
				}
			}
			catch (Exception ex)
			{
                // Any failure, HTTP errors included, is logged and leaves the empty string, so
                // callers cannot read error response bodies.
                if (Logger != null)
                    Logger.WriteException(ex);
			}
			
			return json;
		}

		/// <summary>
		/// Makes an asynchronous request to the web server with the specified parameters.
		/// </summary>
		/// <param name='requestCallback'>
		/// Function to which program flow will be directed after call has finished.
		/// </param>
		/// <param name='url'>
		/// Web server url.
		/// </param>
		/// <param name='requestMethod'>
		/// Http request method(GET, POST, PUT, DELETE).
		/// </param>
		/// <param name='contentType'>
		/// Request body content type if needed.
		/// </param>
		/// <param name='parameters'>
		/// Request parameters if needed.
		/// </param>
		protected static void MakeRequest(AsyncCallback requestCallback, string url, string requestMethod, string contentType = null, params string[] parameters)
		{
			try
			{	
				HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
				
				request.CookieContainer = _cookies;
				request.Method = requestMethod;
				
				if (!string.IsNullOrEmpty(contentType))
				{
					request.ContentType = contentType;
				}
				
				// The body is written synchronously even on the async path, so this part blocks
				// the caller.
				if (parameters.Length > 1)
				{
					using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
					{
						writer.Write(FormEncode(parameters));
					}
				}
				
				// The request itself is the state object so that ExtractAnswer can call
				// EndGetResponse on it.
				request.BeginGetResponse(requestCallback, request);
			}
			catch (Exception ex)
			{
                if (Logger != null)
                    Logger.WriteException(ex);

                // The callback still gets a finished result; it holds no request, so ExtractAnswer
                // gives an empty string, as the blocking form does.
                if (requestCallback != null)
                    requestCallback(Task.FromException(ex));
			}	
		}

		/// <summary>
		/// Reads the web server response of a finished asynchronous request.
		/// </summary>
		/// <param name='ar'>
		/// Result of the asynchronous request.
		/// </param>
		public static string ExtractAnswer(IAsyncResult ar)
		{
			string json = string.Empty;
			try
			{
				// Throws if AsyncState is not the HttpWebRequest passed by MakeRequest; that is
				// caught and returns an empty string.
				var response = (ar.AsyncState as HttpWebRequest).EndGetResponse(ar);
				if (response != null)
				{
					using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					{
						json = reader.ReadToEnd();
					}
				}
			}
			catch (Exception ex)
			{
                // Unlike MakeRequest, only the message is logged here, not the full exception.
                if (Logger != null)
                    Logger.NewMessage("Error: " + ex.Message + "\n", MessageType.Error);
			}
			
			return json;
		}

		/// <summary>
		/// Constructs web server client request for the specified parameters.
		/// </summary>
		/// <param name='nameAndValuePairs'>
		/// Name and value parameters.
		/// </param>
		protected static string FormEncode(params string[] nameAndValuePairs)
		{
			// An odd count means a name has no value, so this throws rather than pair the wrong
			// items.
			if (nameAndValuePairs.Length % 2 != 0)
			{
				throw new ArgumentException("Pairs please.");
			}
		
			StringBuilder result = new StringBuilder();
			// Starts at the first value; pairs with a null or empty value are skipped, name and
			// all.
			for (int i = 1; i < nameAndValuePairs.Length; i += 2)
			{
				// Check for empty or null arguments to reduce count.
				if (string.IsNullOrEmpty(nameAndValuePairs[i]))
					continue;
				
				ValidateParameters(nameAndValuePairs[i - 1]);
				ValidateParameters(nameAndValuePairs[i]);
				// Values are percent-escaped but names are inserted raw, so names must already be
				// safe in a form body.
				result.AppendFormat("{0}={1}&", nameAndValuePairs[i - 1], Uri.EscapeDataString(nameAndValuePairs[i]));
			}
		
			if (result.Length > 0)
			{
				// Removes the trailing '&'; if every value was empty the result is an empty
				// string.
				--result.Length;
			}
			
			return result.ToString();
		}

		/// <summary>
		/// Validates the query parameters.
		/// </summary>
		/// <param name='txt'>
		/// Text to validate.
		/// </param>
		protected static void ValidateParameters(string txt)
		{
		}
		#endregion
	}
}
