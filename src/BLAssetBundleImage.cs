/*
 * Describes an image record stored through SQLite with id as its key, and turns it to and from
 * JSON by reflecting over its public properties. Equality and the comparison operators look only
 * at imageVersion, so two records with different ids but the same version count as equal.
 */
using System;
using System.Reflection;
using System.Collections;

[Serializable]
public class BLAssetBundleImage {
	[SQLite.PrimaryKey]
	public string id { get; set;}
	public string name { get; set;}
	public string url { get; set;}
	public string localPath { get; set;}
	public int imageVersion { get; set;}
	public override bool Equals(object obj) {
		BLAssetBundleImage other = (BLAssetBundleImage) obj;
		return other.imageVersion.Equals (this.imageVersion);
	}
	
	public override int GetHashCode() {
		return base.GetHashCode();
	}
	
	#region helper methods
	public string JSONEncode() {
		Hashtable result = new Hashtable();
		foreach (var p in this.GetType().GetProperties()) {
			result.Add(p.Name, p.GetValue(this, null));
		}
		return NGUIJsonRuntime.jsonEncode(result);
	}
	
	public void JSONDecode(string jsonString) {
		Hashtable properties = (Hashtable)NGUIJsonRuntime.jsonDecode(jsonString);
		
		// Properties missing from the JSON or decoded as null keep their current values; the rest
		// go through Convert.ChangeType, so a numeric value becomes an int for imageVersion.
		foreach (var p in this.GetType().GetProperties()) {
			if (properties[p.Name] != null) {
				p.SetValue(this, Convert.ChangeType(properties[p.Name], p.PropertyType), null);
			}
		}
	}
	#endregion

	public static bool operator == (BLAssetBundleImage a, BLAssetBundleImage b) { return (a.imageVersion == b.imageVersion); }
	public static bool operator != (BLAssetBundleImage a, BLAssetBundleImage b) { return (a.imageVersion != b.imageVersion); }
	public static bool operator > (BLAssetBundleImage a, BLAssetBundleImage b) { return (a.imageVersion > b.imageVersion); }
	public static bool operator < (BLAssetBundleImage a, BLAssetBundleImage b) { return (a.imageVersion < b.imageVersion); }
}
