// Stand-in for the NGUI package: widgets keep their colour, size and text; a table lays its
// children out in one column; the JSON helpers go through System.Text.Json.
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Imitates NGUI's widgets, table layout, bounds and JSON helpers, mostly keeping values the host
/// sets.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;

	public float alpha
	{
		get { return color.a; }
		set { color = new Color(color.r, color.g, color.b, value); }
	}
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

public class UIButton : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
	public float alpha { get; set; } = 1;
}

public class UIDragScrollView : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	internal float offset;

	public void ResetPosition()
	{
		offset = 0;
	}

	public void Scroll(float delta)
	{
		offset += delta;
	}
}

public class UITable : MonoBehaviour
{
	public bool sorted { get; set; }

	/// <summary>
	/// Lays the children's widgets out in one column, top down.
	/// </summary>
	public void Reposition()
	{
		var children = transform.children.AsEnumerable();
		if (sorted)
		{
			children = children.OrderBy(child => child.gameObject.name);
		}
		float top = 0;
		foreach (Transform child in children.ToArray())
		{
			UIWidget widget = child.GetComponent<UIWidget>();
			// Unlike NGUI's UITable, every child goes in one column at x 0, without padding or
			// columns; a child without a UIWidget adds no height.
			child.localPosition = new Vector3(0, top, 0);
			top -= widget != null ? widget.height : 0;
		}
	}
}

public static class NGUIMath
{
	/// <summary>
	/// The bounds of the widgets below the transform, relative to it.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
	{
		UIWidget[] widgets = relativeTo.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Bounds();
		}
		float left = float.MaxValue, right = float.MinValue, bottom = float.MaxValue, top = float.MinValue;
		foreach (UIWidget widget in widgets)
		{
			// Unlike NGUI, which maps widget corners into relativeTo's local space, this only
			// subtracts positions, ignoring rotation, scale and pivot.
			Vector3 position = widget.transform.position + new Vector3(-relativeTo.position.x, -relativeTo.position.y, 0);
			left = System.Math.Min(left, position.x - widget.width / 2f);
			right = System.Math.Max(right, position.x + widget.width / 2f);
			bottom = System.Math.Min(bottom, position.y - widget.height / 2f);
			top = System.Math.Max(top, position.y + widget.height / 2f);
		}
		return new Bounds { center = new Vector3((left + right) / 2, (bottom + top) / 2, 0), size = new Vector3(right - left, top - bottom, 0) };
	}
}

public static class NGUIJsonRuntime
{
	/// <summary>
	/// JSON text from Hashtable, ArrayList, string, number, bool and null.
	/// </summary>
	public static string jsonEncode(object json)
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
		{
			Write(writer, json);
		}
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static void Write(Utf8JsonWriter writer, object value)
	{
		if (value is IDictionary dictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in dictionary)
			{
				writer.WritePropertyName(entry.Key.ToString());
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is string text)
		{
			writer.WriteStringValue(text);
		}
		else if (value is IEnumerable list)
		{
			writer.WriteStartArray();
			foreach (object item in list)
			{
				Write(writer, item);
			}
			writer.WriteEndArray();
		}
		else if (value is bool flag)
		{
			writer.WriteBooleanValue(flag);
		}
		else if (value == null)
		{
			writer.WriteNullValue();
		}
		else
		{
			writer.WriteNumberValue(System.Convert.ToDouble(value));
		}
	}

	/// <summary>
	/// Hashtable, ArrayList, string, double, bool or null from JSON text.
	/// </summary>
	public static object jsonDecode(string json)
	{
		// Malformed text throws here, where NGUI's decoder gives null.
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			return Read(document.RootElement);
		}
	}

	static object Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = Read(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				return new ArrayList(element.EnumerateArray().Select(Read).ToArray());
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.True:
			case JsonValueKind.False:
				return element.GetBoolean();
			default:
				return null;
		}
	}
}
