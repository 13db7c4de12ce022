// Stand-in for the Unity engine's WWW downloads. A request goes through WebRequest.Create, so
// file:// addresses and the cloud stand-in's redirect of https work; it is done when made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
	public class WWW : IAsyncWait, IDisposable
	{
		AssetBundle bundle;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			try
			{
				WebRequest request = WebRequest.Create(url);
				if (form != null)
				{
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
					{
						writer.Write(form.Encode());
					}
				}
				using (WebResponse response = request.GetResponse())
				using (MemoryStream body = new MemoryStream())
				{
					response.GetResponseStream().CopyTo(body);
					bytes = body.ToArray();
				}
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				error = response != null ? (int)response.StatusCode + " " + response.StatusDescription : e.Message;
			}
			isDone = true;
		}

		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1 : 0; } }

		public AssetBundle assetBundle
		{
			get { return bundle ?? (bundle = error == null ? new AssetBundle() : null); }
		}

		/// <summary>
		/// The texture takes the image's size from its PNG header.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D texture)
		{
			if (bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				texture.width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				texture.height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
		}

		public void Dispose()
		{
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		internal string Encode()
		{
			return string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
		}
	}

	/// <summary>
	/// An engine bundle's assets cannot be read here, so it gives none.
	/// </summary>
	public class AssetBundle : Object
	{
		public Object[] LoadAll()
		{
			return new Object[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
