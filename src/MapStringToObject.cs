/*
 * A string-to-object dictionary that returns valueDefault (null unless changed) for a missing key
 * and lets Add overwrite an existing key. With bNoCase set, keys are lowercased on insert and
 * lookup, while entries added earlier keep their case.
 */
using System;
using System.Collections.Generic;

namespace ClassLib {
	public class MapStringToObject : Dictionary<string,object> {
        
		public object valueDefault = null;
		public string[] keys = null;
		public string[] values = null;
        
		public bool bNoCase = false;

		public object this[string key] {
		    get {
				string keyL = this.bNoCase ? key.ToLower() : key;
				object valueFind = this.valueDefault;
				if (!this.TryGetValue(keyL, out valueFind))
					valueFind = this.valueDefault;
				return valueFind;
			}
		}

		public object Value(string key, object valueDefault) {
			string keyL = this.bNoCase ? key.ToLower() : key;
			object valueFind = valueDefault;
			if (!this.TryGetValue(keyL, out valueFind))
				valueFind = valueDefault;
			return valueFind;
		}

		public new void Add(string key, object value) {
			try {
			    string keyL = this.bNoCase ? key.ToLower() : key;
				if (this.ContainsKey(keyL) == true)
					this.Remove(keyL);
				base.Add(keyL, value);
			}
			catch (Exception exp) {
				ExceptionX.DisplayError(exp, "");
			}
		}
	}
}
