using System;
using System.Collections.Generic;
using Communication;
using UnityEngine;

namespace Communication
{
	/// <summary>
	/// Single class to store users data and working methods.
	/// </summary>
	public class Users : WebObjectBase
	{
		#region Constructors

		public Users ()
		{	
		}	

		#endregion
		
		#region Web Server Calls Common Methods

		/// <summary>
		/// Creates a new user account.
		/// </summary>
		/// <returns>
		/// If the user has been created - the information about the new user. Otherwise wrong or missing parameters information.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="email">User's email address[required].</param>
		/// <param name="password">User's password[required].</param>
		/// <param name="password_confirmation">Password confirmation[required].</param>
		/// <param name="username">User's screen name.</param>
		/// <param name="first_name">User's first name.</param>
		/// <param name="last_name">User's last name.</param>
		/// <param name="tags">Optional tags for easy reference.</param>
		/// <param name="custom_fields">Optional custom fields for user data. custom_fields[custom_field_name]=value</param>
		/// <param name="acl_name">ACL name to assign to the user.</param>
		/// <param name="acl_id">ACL ID to assign to the user.</param>
		/// <param name="role">User role.</param>
		/// <param name="template">One of Cloud's email templates to use for confirming user activation.</param>
		/// <param name="confirmation_template">Special values activation, salesforce_registration, and salesforce_activation control whether an activation email is automatically sent to the user. The activation email includes a link to an activation page where a new user can enter a password, answer a security question, and confirm their eMail address.
		///	Overrides template parameter.
		/// </param>
		public static string Create(string appKey, string email, string password, string password_confirmation, string username = "", string first_name = "", string last_name = "",
		                            List<string> tags = null, Dictionary<string, string> custom_fields = null, 
		                            string acl_name = "", string acl_id = "", string role = "", string template = "", string confirmation_template = "")
		{
			// A null tags list gives an empty string, which FormEncode then drops from the body,
			// so the field is not sent at all.
			string stringTags = GenerateCSVString(tags);
			// A null dictionary also gives an empty string; values starting with "[" are inserted
			// as raw JSON arrays, all others are quoted.
			string stringCustom_fields = GenerateJsonQueryString(custom_fields);
			
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/create.json";
			// The app key is appended unescaped, so it must already be safe to place in a query
			// string.
			urlAdress += "?key=" + appKey;
				
			// Parameters go as alternating name and value strings; the count must stay even or
			// FormEncode throws, and MakeRequest catches that and returns an empty string.
			return MakeRequest(urlAdress, "POST", "application/x-www-form-urlencoded", "email", email, "password", password, "password_confirmation", password_confirmation,
			                   "username", username, "first_name", first_name, "last_name", last_name, "tags", stringTags, "custom_fields", stringCustom_fields,
			                   "acl_name", acl_name, "acl_id", acl_id, "role", role, "template", template, "confirmation_template", confirmation_template);
		}

		/// <summary>
		/// Deletes a user account. The account can only be deleted by the verified application user.
		/// </summary>
		/// <returns>
		/// If the user has been deleted - information about the deleted user. Otherwise wrong or missing parameters information.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="keepPhoto">Keeps the user's photo if true, otherwise deletes it.</param>
		public static string Delete(string appKey, bool keepPhoto = false)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/delete.json";
			urlAdress += "?key=" + appKey;
			
			// bool.ToString gives "True" or "False" with a capital letter.
			urlAdress += "&keep_photo=" + keepPhoto.ToString();
				
			// With no parameters the array is empty, so no request body is written.
			return MakeRequest(urlAdress, "DELETE", null);
		}

		/// <summary>
		/// Updates an existing user account. Account can only be updated by the verified application user.
		/// To update a user's password, you need to supply at least three required fields: email, password and password_confirmation. 
		/// If you do not reassign a value for any other fields, those fields will be set to empty.
		/// </summary>
		/// <returns>
		/// If the user has been updated - the information about the updated user. Otherwise wrong or missing parameters information.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="email">User's email address (required for password update).</param>
		/// <param name="username">User's screen name.</param>
		/// <param name="first_name">User's first name.</param>
		/// <param name="last_name">User's last name.</param>
		/// <param name="tags">Optional tags for easy reference.</param>
		/// <param name="custom_fields">Optional fields for user data. custom_fields[custom_field_name]=value</param>
		/// <param name="acl_name">ACL name to assign to the user.</param>
		/// <param name="acl_id">ACL ID to assign to the user.</param>
		/// <param name="role">User role.</param>
		/// <param name="template">One of Cloud's email templates to use for confirming user activation.</param>
		/// <param name="confirmation_template">Special values activation, salesforce_registration, and salesforce_activation control whether an activation email is automatically sent to the user. The activation email includes a link to an activation page where a new user can enter a password, answer a security question, and confirm their eMail address.
		///	Overrides template parameter.
		/// </param>
		public static string Update(string appKey, string email, string username = "", string first_name = "", string last_name = "",
		                            List<string> tags = null, Dictionary<string, string> custom_fields = null, 
		                            string acl_name = "", string acl_id = "", string role = "", string template = "", string confirmation_template = "")
		{
			// Empty strings and nulls are left out of the body, so fields passed as "" are not
			// sent with this request.
			string stringTags = GenerateCSVString(tags);
			string stringCustom_fields = GenerateJsonQueryString(custom_fields);
			
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/update.json";
			urlAdress += "?key=" + appKey;
			
			// Email goes first, but an empty email is dropped like any other empty value.
			return MakeRequest(urlAdress, "PUT", "application/x-www-form-urlencoded", "email", email, "username", username, "first_name", first_name, "last_name", last_name, 
			                   "tags", stringTags, "custom_fields", stringCustom_fields, "acl_name", acl_name, "acl_id", acl_id, "role", role, "template", template, 
			                   "confirmation_template", confirmation_template);
		}

		/// <summary>
		/// Updates the password of an existing user account. Account can only be updated by the verified application user.
		/// </summary>
		/// <returns>
		/// If the password has been changed succsessfully - the information about the updated user. Otherwise wrong or missing parameters information.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="password">Password must have 5 or more characters and can be made of any character type[required].</param>
		/// <param name="password_confirmation">Password confirmation[required].</param>
		public static string Update(string appKey, string password, string password_confirmation)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/update.json";
			urlAdress += "?key=" + appKey;
			
			// This overload sends only the two password fields; the other profile fields are
			// absent from the body.
			return MakeRequest(urlAdress, "PUT", "application/x-www-form-urlencoded", 
			                   "password", password, "password_confirmation", password_confirmation);
		}

		/// <summary>
		/// Shows a user. Only users with User Admin ACL permission or this user can view this data.
		/// </summary>
		/// <returns>
		/// Data for the corresponding user.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="userID">Cloud user ID[required].</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static string Show(string appKey, string userID, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/show.json";
			urlAdress += "?key=" + appKey;

			// A null or empty ID still adds "user_id=" with no value, because EscapeQueryValue
			// turns it into an empty string.
			urlAdress += "&user_id=" + EscapeQueryValue(userID);
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			return MakeRequest(urlAdress, "GET", null);
		}

		/// <summary>
		/// Shows a collection of users that the current user can view. 
		/// Users that would otherwise require admin permissions are not included - Hence no exception will be thrown when a user tries to show information for a non-viewable user.
		/// Please note that when viewing a set of users that you do not have admin permissions to manage, several pieces of information about the users (such as confirmed, status etc) are not available at all, and will not appear in response data for those users.
		/// </summary>
		/// <returns>
		/// Collection of users.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="userIDs">An optional comma seperated string of user IDs to search.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static string Show(string appKey, List<string> userIDs, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/show.json";
			urlAdress += "?key=" + appKey;

			string stringUserIDs = GenerateCSVString(userIDs);
			// With a null or empty list the user_ids parameter is left out entirely instead of
			// being sent empty.
			if (!string.IsNullOrEmpty(stringUserIDs))
				urlAdress += "&user_ids=" + EscapeQueryValue(stringUserIDs);
			
			// The depth is passed through unchecked here; only Search limits it to 1..8.
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			return MakeRequest(urlAdress, "GET", null);
		}

		/// <summary>
		/// Shows account for the currently logged in user.
		/// </summary>
		/// <returns>
		/// Information about currently logged in user.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static string ShowMe(string appKey, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/show/me.json";
			urlAdress += "?key=" + appKey;
			
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			return MakeRequest(urlAdress, "GET", null);
		}

		/// <summary>
		/// Authenticates an user by his login and password.
		/// </summary>
		/// <returns>
		/// Information about logged in user.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="login">The user's username or email.[required]</param>
		/// <param name="password">The user's password.[required]</param>
		public static string Login(string appKey, string login, string password)
		{
			// MakeRequest already catches its own exceptions, so this handler only sees failures
			// from building the URL.
			try
			{	
                string urlAdress = "https://api.cloud.appcelerator.com/v1/users/login.json?key=" + appKey;
                return MakeRequest(urlAdress, "POST", "application/x-www-form-urlencoded", "login", login, "password", password);
			}
			catch (Exception ex)
			{   
                if (Logger != null)
                    Logger.WriteException(ex);
			}
			
			// Reached only after an exception; a failed request inside MakeRequest also yields an
			// empty string, so callers cannot tell the two apart.
			return string.Empty;
		}

		/// <summary>
		/// Logs out the currently logged in user.
		/// </summary>
		/// <returns>
		/// Logout operation information.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		public static string Logout(string appKey)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/logout.json?key=" + appKey;
			return MakeRequest(urlAdress, "GET", null);
		}

		/// <summary>
		/// Searchs for users.
		/// </summary>
		/// <returns>
		/// Search results. If there are no records matching in response will be success=false and null metadata.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="query">Text to search for.</param>
		/// <param name="page">Current page.</param>
		/// <param name="perPage">Records per page.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response. If responseJsonDepth isn't within the range 1..8 it'll be replaced with 3(default value).</param>
		public static string Search(string appKey, string query = "", int page = 1, int perPage = 10, int responseJsonDepth = 3)
		{
			// Out-of-range depth is logged and replaced with 3 rather than rejected, so the call
			// still goes out. Example: 0 or 9 becomes 3.
			if (responseJsonDepth < 1 || responseJsonDepth > 8)
			{
				if(Logger != null)
					Logger.NewMessage("responseJsonDepth should be within 1..8 range.", Common.Log.MessageType.Error);

				responseJsonDepth = 3;
			}
			
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/search.json";
			urlAdress += "?key=" + appKey;
			// Page and perPage are not checked; zero or negative values are sent as they are.
			urlAdress += "&page=" + page;
			urlAdress += "&per_page=" + perPage;
			urlAdress += "&response_json_depth=" + responseJsonDepth;

			// An empty query leaves out the q parameter instead of sending it empty.
			if (!string.IsNullOrEmpty(query))
			{
				urlAdress += "&q=" + EscapeQueryValue(query);
			}
				
			return MakeRequest(urlAdress, "GET", null);
		}

		/// <summary>
		/// Queries the user collection.
		/// </summary>
		/// <returns>
		/// Queries results.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="limit">Number of records to return.</param>
		/// <param name="skip">Number of records to skip.</param>
		/// <param name="where">Json query string. See: http://docs.appcelerator.com/platform/latest/#!/guide/Query_by_Custom_Fields </param>
		/// <param name="order">Attribute name to order results by.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static string Query(string appKey, int limit, int skip, Dictionary<string, string> where = null, List<string> order = null, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/query.json";
			urlAdress += "?key=" + appKey;
			// Limit and skip are sent unchecked; this overload uses them instead of page and
			// per_page.
			urlAdress += "&limit=" + limit;
			urlAdress += "&skip=" + skip;
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			// The where dictionary becomes a JSON object that is escaped as a whole, so its braces
			// and quotes survive in the URL.
			string strWhere = GenerateJsonQueryString(where);
			string strOrder = GenerateCSVString(order);
			
			if (!string.IsNullOrEmpty(strWhere))
			{
				// Parameters are added only when non-empty, so a null where or order never sends
				// an empty filter.
				urlAdress += "&where=" + EscapeQueryValue(strWhere);
			}
			if (!string.IsNullOrEmpty(strOrder))
			{
				urlAdress += "&order=" + EscapeQueryValue(strOrder);
			}

			return MakeRequest(urlAdress, "GET", null);
		}

		/// <summary>
		/// Queries the user collection.
		/// </summary>
		/// <returns>
		/// Queries results.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="where">Json query string. See: http://docs.appcelerator.com/platform/latest/#!/guide/Query_by_Custom_Fields </param>
		/// <param name="order">Attribute name to order results by.</param>
		/// <param name="page">Current page.</param>
		/// <param name="perPage">Records per page.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static string Query(string appKey, string where, List<string> order = null, int page = 1, int perPage = 10, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/query.json";
			urlAdress += "?key=" + appKey;
			urlAdress += "&page=" + page;
			urlAdress += "&per_page=" + perPage;
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			string strOrder = GenerateCSVString(order);

			// Here where is taken as a ready-made JSON string and is only escaped, not checked.
			if (!string.IsNullOrEmpty(where))
			{
				urlAdress += "&where=" + EscapeQueryValue(where);
			}
			if (!string.IsNullOrEmpty(strOrder))
			{
				urlAdress += "&order=" + EscapeQueryValue(strOrder);
			}
			
			return MakeRequest(urlAdress, "GET", null);
		}
		
		/// <summary>
		/// Queries the user collection.
		/// </summary>
		/// <returns>
		/// Queries results.
		/// </returns>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="where">Json query string. See: http://docs.appcelerator.com/platform/latest/#!/guide/Query_by_Custom_Fields </param>
		/// <param name="order">Attribute name to order results by.</param>
		/// <param name="page">Current page.</param>
		/// <param name="perPage">Records per page.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static string Query(string appKey, Dictionary<string, string> where = null, List<string> order = null, int page = 1, int perPage = 10, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/query.json";
			urlAdress += "?key=" + appKey;
			urlAdress += "&page=" + page;
			urlAdress += "&per_page=" + perPage;
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			string strWhere = GenerateJsonQueryString(where);
			string strOrder = GenerateCSVString(order);

			if (!string.IsNullOrEmpty(strWhere))
			{
				urlAdress += "&where=" + EscapeQueryValue(strWhere);
			}
			if (!string.IsNullOrEmpty(strOrder))
			{
				urlAdress += "&order=" + EscapeQueryValue(strOrder);
			}
			
			return MakeRequest(urlAdress, "GET", null);
		}

		#endregion

		/// <summary>
		/// Escapes a value for use in the request query string.
		/// </summary>
		private static string EscapeQueryValue(string value)
		{
			// Null and empty both become an empty string, so callers can append the result without
			// a null check.
			return string.IsNullOrEmpty(value) ? string.Empty : Uri.EscapeDataString(value);
		}

		#region Web Server Asynchronous Calls Methods

		/// <summary>
		/// Asynchronously creates a new user account.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="email">User's email address[required].</param>
		/// <param name="password">User's password[required].</param>
		/// <param name="password_confirmation">Password confirmation[required].</param>
		/// <param name="username">User's screen name.</param>
		/// <param name="first_name">User's first name.</param>
		/// <param name="last_name">User's last name.</param>
		/// <param name="tags">Optional tags for easy reference.</param>
		/// <param name="custom_fields">Optional custom fields for user data. custom_fields[custom_field_name]=value</param>
		/// <param name="acl_name">ACL name to assign to the user.</param>
		/// <param name="acl_id">ACL ID to assign to the user.</param>
		/// <param name="role">User role.</param>
		/// <param name="template">One of Cloud's email templates to use for confirming user activation.</param>
		/// <param name="confirmation_template">Special values activation, salesforce_registration, and salesforce_activation control whether an activation email is automatically sent to the user. The activation email includes a link to an activation page where a new user can enter a password, answer a security question, and confirm their eMail address.
		///	Overrides template parameter.
		/// </param>
		public static void Create(AsyncCallback callback, string appKey, string email, string password, string password_confirmation, string username = "", string first_name = "", string last_name = "",
		                          List<string> tags = null, Dictionary<string, string> custom_fields = null, 
		                          string acl_name = "", string acl_id = "", string role = "", string template = "", string confirmation_template = "")
		{
			// Same body as the synchronous Create; only the way the response is delivered differs.
			string stringTags = GenerateCSVString(tags);
			string stringCustom_fields = GenerateJsonQueryString(custom_fields);
			
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/create.json";
			urlAdress += "?key=" + appKey;
				
			// The callback gets the HttpWebRequest as AsyncState and should read the response with
			// ExtractAnswer.
			MakeRequest(callback, urlAdress, "POST", "application/x-www-form-urlencoded", "email", email, "password", password, "password_confirmation", password_confirmation,
			            "username", username, "first_name", first_name, "last_name", last_name, "tags", stringTags, "custom_fields", stringCustom_fields,
			            "acl_name", acl_name, "acl_id", acl_id, "role", role, "template", template, "confirmation_template", confirmation_template);
		}

		/// <summary>
		/// Asynchronously deletes a user account. The account can only be deleted by the verified application user.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="keepPhoto">Keeps the user's photo if true, otherwise deletes it[optional].</param>
		public static void Delete(AsyncCallback callback, string appKey, bool keepPhoto = false)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/delete.json";
			urlAdress += "?key=" + appKey;
			
			urlAdress += "&keep_photo=" + keepPhoto.ToString();
				
			// Exceptions raised before the request is sent are only logged, and then the callback
			// never runs.
			MakeRequest(callback, urlAdress, "DELETE", null);
		}

		/// <summary>
		/// Asynchronously updates an existing user account. Account can only be updated by the verified application user.
		/// To update a user's password, you need to supply at least three required fields: email, password and password_confirmation. 
		/// If you do not reassign a value for any other fields, those fields will be set to empty.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="email">User's email address (required for password update)[required].</param>
		/// <param name="username">User's screen name.</param>
		/// <param name="first_name">User's first name.</param>
		/// <param name="last_name">User's last name.</param>
		/// <param name="tags">Optional tags for easy reference.</param>
		/// <param name="custom_fields">Optional fields for user data. custom_fields[custom_field_name]=value</param>
		/// <param name="acl_name">ACL name to assign to the user.</param>
		/// <param name="acl_id">ACL ID to assign to the user.</param>
		/// <param name="role">User role.</param>
		/// <param name="template">One of Cloud's email templates to use for confirming user activation.</param>
		/// <param name="confirmation_template">Special values activation, salesforce_registration, and salesforce_activation control whether an activation email is automatically sent to the user. The activation email includes a link to an activation page where a new user can enter a password, answer a security question, and confirm their eMail address.
		///	Overrides template parameter.
		/// </param>
		public static void Update(AsyncCallback callback, string appKey, string email, string username = "", string first_name = "", string last_name = "",
		                          List<string> tags = null, Dictionary<string, string> custom_fields = null, 
		                          string acl_name = "", string acl_id = "", string role = "", string template = "", string confirmation_template = "")
		{
			string stringTags = GenerateCSVString(tags);
			string stringCustom_fields = GenerateJsonQueryString(custom_fields);
			
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/update.json";
			urlAdress += "?key=" + appKey;
			
			// Empty fields are dropped from the body, as in the synchronous Update.
			MakeRequest(callback, urlAdress, "PUT", "application/x-www-form-urlencoded", "email", email, "username", username, "first_name", first_name, "last_name", last_name, 
			            "tags", stringTags, "custom_fields", stringCustom_fields, "acl_name", acl_name, "acl_id", acl_id, "role", role, "template", template, 
			            "confirmation_template", confirmation_template);
		}

		/// <summary>
		/// Asynchronously updates the password of an existing user account. Account can only be updated by the verified application user.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="password">Password must have 5 or more characters and can be made of any character type[required].</param>
		/// <param name="password_confirmation">Password confirmation[required].</param>
		public static void Update(AsyncCallback callback, string appKey, string password, string password_confirmation)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/update.json";
			urlAdress += "?key=" + appKey;
			
			MakeRequest(callback, urlAdress, "PUT", "application/x-www-form-urlencoded", 
			            "password", password, "password_confirmation", password_confirmation);
		}

		/// <summary>
		/// Shows a user. Only users with User Admin ACL permission or this user can view this data.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="userID">Cloud user ID[required].</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static void Show(AsyncCallback callback, string appKey, string userID, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/show.json";
			urlAdress += "?key=" + appKey;

			// A null ID adds an empty user_id value here too.
			urlAdress += "&user_id=" + EscapeQueryValue(userID);
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			MakeRequest(callback, urlAdress, "GET", null);
		}

		/// <summary>
		/// Asynchronously shows a collection of users that the current user can view. 
		/// Users that would otherwise require admin permissions are not included - Hence no exception will be thrown when a user tries to show information for a non-viewable user.
		/// Please note that when viewing a set of users that you do not have admin permissions to manage, several pieces of information about the users (such as confirmed, status etc) are not available at all, and will not appear in response data for those users.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="userIDs">An optional comma seperated string of user IDs to search.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static void Show(AsyncCallback callback, string appKey, List<string> userIDs, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/show.json";
			urlAdress += "?key=" + appKey;

			string stringUserIDs = GenerateCSVString(userIDs);
			// With an empty list user_ids is left out, so the server decides which users are
			// returned.
			if (!string.IsNullOrEmpty(stringUserIDs))
				urlAdress += "&user_ids=" + EscapeQueryValue(stringUserIDs);
			
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			MakeRequest(callback, urlAdress, "GET", null);
		}

		/// <summary>
		/// Asynchronously shows account for the currently logged in user.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static void ShowMe(AsyncCallback callback, string appKey, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/show/me.json";
			urlAdress += "?key=" + appKey;
			
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			MakeRequest(callback, urlAdress, "GET", null);
		}

		/// <summary>
		/// Asynchronously authenticates an user by his login and password.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="login">The user's username or email.[required]</param>
		/// <param name="password">The user's password.[required]</param>
		public static void Login(AsyncCallback callback, string appKey, string login, string password)
		{
			// MakeRequest already logs its own exceptions; if either one fails, the callback is
			// never called.
			try
			{	
                string urlAdress = "https://api.cloud.appcelerator.com/v1/users/login.json?key=" + appKey;
                MakeRequest(callback, urlAdress, "POST", "application/x-www-form-urlencoded", "login", login, "password", password);
			}
			catch (Exception ex)
			{   
                if (Logger != null)
                    Logger.WriteException(ex);
			}
		}

		/// <summary>
		/// Asynchronously logs out the currently logged in user.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		public static void Logout(AsyncCallback callback, string appKey)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/logout.json?key=" + appKey;
			MakeRequest(callback, urlAdress, "GET", null);
		}

		/// <summary>
		/// Asynchronously searchs for users.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="query">Text to search for.</param>
		/// <param name="page">Current page.</param>
		/// <param name="perPage">Records per page.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response. If responseJsonDepth isn't within the range 1..8 it'll be replaced with 3(default value).</param>
		public static void Search(AsyncCallback callback, string appKey, string query = "", int page = 1, int perPage = 10, int responseJsonDepth = 3)
		{
			// Same clamp as the synchronous Search: values outside 1..8 are logged and become 3.
			if (responseJsonDepth < 1 || responseJsonDepth > 8)
			{
				if(Logger != null)
					Logger.NewMessage("responseJsonDepth should be within 1..8 range.", Common.Log.MessageType.Error);
				
				responseJsonDepth = 3;
			}
			
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/search.json";
			urlAdress += "?key=" + appKey;
			urlAdress += "&page=" + page;
			urlAdress += "&per_page=" + perPage;
			urlAdress += "&response_json_depth=" + responseJsonDepth;

			if (!string.IsNullOrEmpty(query))
			{
				urlAdress += "&q=" + EscapeQueryValue(query);
			}
				
			MakeRequest(callback, urlAdress, "GET", null);
		}

		/// <summary>
		/// Asynchronously queries the user collection.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="limit">Number of records to return.</param>
		/// <param name="skip">Number of records to skip.</param>
		/// <param name="where">Json query string. See: http://docs.appcelerator.com/platform/latest/#!/guide/Query_by_Custom_Fields </param>
		/// <param name="order">Attribute name to order results by.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static void Query(AsyncCallback callback, string appKey, int limit, int skip, Dictionary<string, string> where = null, List<string> order = null, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/query.json";
			urlAdress += "?key=" + appKey;
			// Limit and skip are sent as they are, with no range check.
			urlAdress += "&limit=" + limit;
			urlAdress += "&skip=" + skip;
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			string strWhere = GenerateJsonQueryString(where);
			string strOrder = GenerateCSVString(order);
			
			if (!string.IsNullOrEmpty(strWhere))
			{
				urlAdress += "&where=" + EscapeQueryValue(strWhere);
			}
			if (!string.IsNullOrEmpty(strOrder))
			{
				urlAdress += "&order=" + EscapeQueryValue(strOrder);
			}
			
			MakeRequest(callback, urlAdress, "GET", null);
		}

		/// <summary>
		/// Asynchronously queries the user collection.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="where">Json query string. See: http://docs.appcelerator.com/platform/latest/#!/guide/Query_by_Custom_Fields </param>
		/// <param name="order">Attribute name to order results by.</param>
		/// <param name="page">Current page.</param>
		/// <param name="perPage">Records per page.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static void Query(AsyncCallback callback, string appKey, string where, List<string> order = null, int page = 1, int perPage = 10, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/query.json";
			urlAdress += "?key=" + appKey;
			urlAdress += "&page=" + page;
			urlAdress += "&per_page=" + perPage;
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			string strOrder = GenerateCSVString(order);

			// The where string is escaped but otherwise sent unchanged.
			if (!string.IsNullOrEmpty(where))
			{
				urlAdress += "&where=" + EscapeQueryValue(where);
			}
			if (!string.IsNullOrEmpty(strOrder))
			{
				urlAdress += "&order=" + EscapeQueryValue(strOrder);
			}
			
			MakeRequest(callback, urlAdress, "GET", null);
		}
		
		/// <summary>
		/// Asynchronously queries the user collection.
		/// </summary>
		/// <param name="callback">Function to which program flow will be directed after call has finished.</param>
		/// <param name="appKey">Cloud application key.</param>
		/// <param name="where">Json query string. See: http://docs.appcelerator.com/platform/latest/#!/guide/Query_by_Custom_Fields </param>
		/// <param name="order">Attribute name to order results by.</param>
		/// <param name="page">Current page.</param>
		/// <param name="perPage">Records per page.</param>
		/// <param name="responseJsonDepth">Maximum depth of sub-objects that should be returned in the response.</param>
		public static void Query(AsyncCallback callback, string appKey, Dictionary<string, string> where = null, List<string> order = null, int page = 1, int perPage = 10, int responseJsonDepth = 3)
		{
			string urlAdress = "https://api.cloud.appcelerator.com/v1/users/query.json";
			urlAdress += "?key=" + appKey;
			urlAdress += "&page=" + page;
			urlAdress += "&per_page=" + perPage;
			urlAdress += "&response_json_depth=" + responseJsonDepth;
			
			string strWhere = GenerateJsonQueryString(where);
			string strOrder = GenerateCSVString(order);

			if (!string.IsNullOrEmpty(strWhere))
			{
				// An empty dictionary still gives "{}", which is non-empty, so where is sent; only
				// a null dictionary leaves it out.
				urlAdress += "&where=" + EscapeQueryValue(strWhere);
			}
			if (!string.IsNullOrEmpty(strOrder))
			{
				urlAdress += "&order=" + EscapeQueryValue(strOrder);
			}
			
			MakeRequest(callback, urlAdress, "GET", null);
		}

		#endregion
	}
}
