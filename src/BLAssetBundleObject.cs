/*
 * Describes an asset bundle record stored through SQLite with id as its key, and turns it to and
 * from JSON by reflecting over its public properties. Equality and the ==, !=, > and < operators
 * compare only bundleVersion, so a bundle with version 3 is greater than one with version 2
 * whatever their names or paths.
 */
using System;
using System.Reflection;
using System.Collections;

[Serializable]
public class BLAssetBundleObject {
	[SQLite.PrimaryKey]
	public string id { get; set;}
	public string name { get; set;}
	public string bundleGroup { get; set;}
	public string url { get; set;}
	public string bundleSceneName { get; set;}
	public string bundleDescription { get; set;}
	public string bundleLocalPath { get; set;}
	public string bundleImage { get; set;}
	public string bundleType { get; set;}
	public int bundleVersion { get; set;}
	
	public override bool Equals(object obj) {
		BLAssetBundleObject other = (BLAssetBundleObject) obj;
		return other.bundleVersion.Equals (this.bundleVersion);
	}
	
	public override int GetHashCode() {
		return base.GetHashCode();
	}

	#region helper methods
	public string JSONEncode() {
		Hashtable result = new Hashtable();
		// Every public property is written under its own name, so a null string goes into the
		// table as a null value before encoding.
		foreach (var p in this.GetType().GetProperties()) {
			result.Add(p.Name, p.GetValue(this, null));
		}
		return NGUIJsonRuntime.jsonEncode(result);
	}
	
	public void JSONDecode(string jsonString) {
		Hashtable properties = (Hashtable)NGUIJsonRuntime.jsonDecode(jsonString);
		
		// Only properties present with a non-null value are set, each converted to its declared
		// type.
		foreach (var p in this.GetType().GetProperties()) {
			if (properties[p.Name] != null) {
				p.SetValue(this, Convert.ChangeType(properties[p.Name], p.PropertyType), null);
			}
		}
	}
	#endregion
	
	#region operators
	public static bool operator == (BLAssetBundleObject a, BLAssetBundleObject b) { return (a.bundleVersion == b.bundleVersion); }
	
	public static bool operator != (BLAssetBundleObject a, BLAssetBundleObject b) { return (a.bundleVersion != b.bundleVersion); }
	
	public static bool operator > (BLAssetBundleObject a, BLAssetBundleObject b) { return (a.bundleVersion > b.bundleVersion); }
	
	public static bool operator < (BLAssetBundleObject a, BLAssetBundleObject b) { return (a.bundleVersion < b.bundleVersion); }
	#endregion
}
