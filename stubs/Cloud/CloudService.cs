// Stand-in for the cloud service that the Communication classes call at their fixed https address:
// an HttpListener on 127.0.0.1 at a free port that keeps records in memory, one list per
// collection, and serves the files of a folder. Start sends every https request of the process
// to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Cloud
{
	/// <summary>
	/// A request that the service got: its method, path and query, and form.
	/// </summary>
	public class CloudRequest
	{
		public string Method { get; internal set; }
		public string Path { get; internal set; }
		public Dictionary<string, string> Form { get; internal set; }
	}

	public class CloudService
	{
		static CloudService current;
		static bool redirected;

		readonly HttpListener listener = new HttpListener();
		readonly string folder;
		readonly int port;
		readonly Dictionary<string, List<Dictionary<string, string>>> collections = new Dictionary<string, List<Dictionary<string, string>>>();
		readonly Dictionary<string, Dictionary<string, string>> sessions = new Dictionary<string, Dictionary<string, string>>();
		readonly List<CloudRequest> requests = new List<CloudRequest>();

		CloudService(string folder)
		{
			this.folder = folder;
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Listen);
		}

		/// <summary>
		/// Starts the service on the files of folder and points every https request at it.
		/// </summary>
		public static CloudService Start(string folder)
		{
			current = new CloudService(folder);
			if (!redirected)
			{
				redirected = WebRequest.RegisterPrefix("https:", new Redirect());
			}
			return current;
		}

		public void Stop()
		{
			listener.Close();
		}

		/// <summary>
		/// Seeds a record, such as a stored file, that no call of the project creates.
		/// </summary>
		public void Add(string collection, Dictionary<string, string> record)
		{
			lock (collections)
			{
				Records(collection).Add(record);
			}
		}

		public CloudRequest[] Requests
		{
			get { lock (requests) return requests.ToArray(); }
		}

		class Redirect : IWebRequestCreate
		{
			public WebRequest Create(Uri uri)
			{
				return WebRequest.CreateHttp("http://127.0.0.1:" + current.port + uri.PathAndQuery);
			}
		}

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Answer(context));
			}
		}

		List<Dictionary<string, string>> Records(string collection)
		{
			List<Dictionary<string, string>> records;
			if (!collections.TryGetValue(collection, out records))
			{
				collections[collection] = records = new List<Dictionary<string, string>>();
			}
			return records;
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string body = new StreamReader(request.InputStream).ReadToEnd();
			Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split('=', 2))
				.ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty);
			lock (requests)
			{
				requests.Add(new CloudRequest { Method = request.HttpMethod, Path = request.Url.PathAndQuery, Form = form });
			}

			string path = request.Url.AbsolutePath;
			byte[] answer;
			if (!path.StartsWith("/v1/"))
			{
				string file = Path.Combine(folder, Uri.UnescapeDataString(path).TrimStart('/'));
				response.StatusCode = File.Exists(file) ? 200 : 404;
				answer = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
			}
			else
			{
				string method = path.Substring(4).Replace(".json", string.Empty);
				string[] words = method.Split('/');
				int collectionWords = words[0] == "objects" ? 2 : 1;
				string collection = string.Join("/", words.Take(collectionWords));
				string action = string.Join("/", words.Skip(collectionWords));
				string word = words[collectionWords - 1];
				Cookie cookie = request.Cookies["session"];
				string session = cookie != null ? cookie.Value : string.Empty;
				List<Dictionary<string, string>> found;
				int code;
				try
				{
					lock (collections)
					{
						found = Act(request.HttpMethod, collection, action, word, form, request.QueryString, session, response);
					}
					code = found != null ? 200 : 401;
				}
				catch (Exception)
				{
					// A request that the service cannot handle, such as a login with no login field.
					found = null;
					code = 400;
				}
				response.StatusCode = code;
				answer = Encoding.UTF8.GetBytes(Json(code, method, word, found ?? new List<Dictionary<string, string>>()));
			}
			response.OutputStream.Write(answer, 0, answer.Length);
			response.Close();
		}

		/// <summary>
		/// Does what the request asks of the collection and gives the records to answer; null for
		/// a failed login.
		/// </summary>
		List<Dictionary<string, string>> Act(string httpMethod, string collection, string action, string word, Dictionary<string, string> form,
		                                     System.Collections.Specialized.NameValueCollection query, string session, HttpListenerResponse response)
		{
			List<Dictionary<string, string>> records = Records(collection);
			Dictionary<string, string> user;
			sessions.TryGetValue(session, out user);
			List<Dictionary<string, string>> me = user != null ? new List<Dictionary<string, string>> { user } : new List<Dictionary<string, string>>();
			switch (collection + "/" + action)
			{
				case "users/login":
					user = records.FirstOrDefault(r => (Value(r, "email") == form["login"] || Value(r, "username") == form["login"]) && Value(r, "password") == form["password"]);
					if (user == null)
					{
						return null;
					}
					string id = Guid.NewGuid().ToString("N");
					sessions[id] = user;
					response.SetCookie(new Cookie("session", id, "/"));
					return new List<Dictionary<string, string>> { user };
				case "users/logout":
					sessions.Remove(session);
					return new List<Dictionary<string, string>>();
				case "users/show/me":
					return me;
			}
			switch (httpMethod)
			{
				case "POST":
					Dictionary<string, string> record = new Dictionary<string, string>(form);
					record["id"] = Guid.NewGuid().ToString("N");
					if (collection == "messages")
					{
						// A message starts its own thread; a reply joins the thread of the message it answers.
						record["thread_id"] = action == "reply" ? records.First(r => r["id"] == form["message_id"])["thread_id"] : record["id"];
					}
					if (action == "subscribe" && user != null)
					{
						record["user_id"] = user["id"];
					}
					records.Add(record);
					return new List<Dictionary<string, string>> { record };
				case "PUT":
					List<Dictionary<string, string>> updated = collection == "users" ? me : Match(records, word, form, null, false);
					updated.ForEach(r => form.ToList().ForEach(field => r[field.Key] = field.Value));
					return updated;
				case "DELETE":
					List<Dictionary<string, string>> deleted = collection == "users" ? me : Match(records, word, Fields(query), null, true);
					records.RemoveAll(deleted.Contains);
					sessions.Where(s => deleted.Contains(s.Value)).ToList().ForEach(s => sessions.Remove(s.Key));
					return deleted;
				default:
					return Match(records, word, Fields(query), query["where"] ?? string.Empty, true);
			}
		}

		static Dictionary<string, string> Fields(System.Collections.Specialized.NameValueCollection query)
		{
			return query.AllKeys.Where(key => key != null).ToDictionary(key => key, key => query[key]);
		}

		static string Value(Dictionary<string, string> record, string field)
		{
			string value;
			return record.TryGetValue(field, out value) ? value : null;
		}

		/// <summary>
		/// The records named by the id fields (id, ids, and the collection's own word_id and
		/// word_ids) that hold each string pair of the where JSON and, byFields, the value of each
		/// other field that the collection's records hold; a PUT or DELETE that names none of these
		/// names no record, and a GET every record.
		/// </summary>
		static List<Dictionary<string, string>> Match(List<Dictionary<string, string>> records, string word, Dictionary<string, string> fields, string where, bool byFields)
		{
			string singular = word.EndsWith("s") ? word.Substring(0, word.Length - 1) : word;
			string[] idFields = { "id", "ids", singular + "_id", singular + "_ids" };
			string[] ids = fields.Where(f => idFields.Contains(f.Key)).SelectMany(f => f.Value.Split(',')).ToArray();
			bool named = fields.Keys.Any(idFields.Contains);
			List<KeyValuePair<string, string>> pairs = fields.Where(f => byFields && !idFields.Contains(f.Key) && records.Any(r => r.ContainsKey(f.Key))).ToList();
			if (!string.IsNullOrEmpty(where))
			{
				using (JsonDocument document = JsonDocument.Parse(where))
				{
					pairs.AddRange(document.RootElement.EnumerateObject().Where(p => p.Value.ValueKind == JsonValueKind.String)
						.Select(p => new KeyValuePair<string, string>(p.Name, p.Value.GetString())));
				}
			}
			else if (!named && pairs.Count == 0 && where == null)
			{
				return new List<Dictionary<string, string>>();
			}
			return records.Where(r => (!named || ids.Contains(Value(r, "id"))) && pairs.All(p => Value(r, p.Key) == p.Value)).ToList();
		}

		static string Json(int code, string method, string word, List<Dictionary<string, string>> records)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				writer.WriteStartObject();
				writer.WriteStartObject("meta");
				writer.WriteNumber("code", code);
				writer.WriteString("status", code == 200 ? "ok" : "fail");
				writer.WriteString("method_name", method);
				writer.WriteEndObject();
				writer.WriteStartObject("response");
				writer.WriteStartArray(word);
				foreach (Dictionary<string, string> record in records)
				{
					writer.WriteStartObject();
					foreach (KeyValuePair<string, string> field in record)
					{
						writer.WriteString(field.Key, field.Value);
					}
					writer.WriteEndObject();
				}
				writer.WriteEndArray();
				writer.WriteEndObject();
				writer.WriteEndObject();
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}
}
