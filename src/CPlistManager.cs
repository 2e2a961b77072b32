/*
 * Holds one CPList that Open loads from a file and Save writes out, and walks it by paths of up to
 * ten keys. Each key either names an entry of a CPList or, as a decimal string, indexes a
 * List<object>. Search reads the value at a path and can convert it to the type of a given
 * default. Update replaces a value that already exists at a path, converting the new value to the
 * stored value's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common;

namespace Common
{
	public class CPlistManager
	{
		private CPList plist = null;

		public CPlistManager()
		{
			plist = new CPList();
		}

		public bool Open(string plistPath)
		{
			return plist.Load(plistPath);
		}

		/// <summary>
		/// Returns null when obj is null, when the key is absent, when the index is out of range,
		/// or when obj is neither a CPList nor a list. A null at any step therefore makes every
		/// later step of a path null. A non-numeric key on a list throws from Int32.Parse.
		/// </summary>
		private object GetObjectValue(object obj, string key)
		{
			object objvalue = null;
			if(obj == null) return null;

			if(obj.GetType().Name == "CPList"){
				((CPList)obj).TryGetValue(key , out objvalue);
			}else if(obj.GetType().Name == "List`1"){
				List<object> objlist = (List<object>)obj;
				int index = Int32.Parse(key);
				if(index<0 || index>= objlist.Count()){
					return null;
				}
				objvalue = objlist[index];						
			}	

			return objvalue;
		}

		public object Search(object defaultvalue=null, string key1=null, string key2=null, string key3=null, 
			string key4=null, string key5=null, string key6=null, string key7=null, string key8=null, string key9=null, string key10=null)
		{	
			// Null keys are skipped, so with no keys the root plist itself is returned. For
			// example, Search(0, "items", "2") reads element 2 of the "items" entry.
			object retobj = plist;

			if(key1!=null) retobj = GetObjectValue(retobj,key1);
			if(key2!=null) retobj = GetObjectValue(retobj,key2);
			if(key3!=null) retobj = GetObjectValue(retobj,key3);
			if(key4!=null) retobj = GetObjectValue(retobj,key4);
			if(key5!=null) retobj = GetObjectValue(retobj,key5);
			if(key6!=null) retobj = GetObjectValue(retobj,key6);
			if(key7!=null) retobj = GetObjectValue(retobj,key7);
			if(key8!=null) retobj = GetObjectValue(retobj,key8);
			if(key9!=null) retobj = GetObjectValue(retobj,key9);
			if(key10!=null) retobj = GetObjectValue(retobj,key10);

			if (retobj == null) return defaultvalue;

			if(defaultvalue == null){
				return retobj;
			}

			// change type
			if(retobj.GetType().Name==defaultvalue.GetType().Name){
				return retobj;
			}
			return Convert.ChangeType(retobj, defaultvalue.GetType());
		}

		public bool Update(object defaultvalue, string key1, string key2=null, string key3=null,
			string key4=null, string key5=null, string key6=null, string key7=null, string key8=null, string key9=null, string key10=null)
		{	
			// preobj trails retobj by one step, so after the walk it is the container that holds
			// the last key.
			object preobj = plist;
			object retobj = plist;
			string key = key1;

			retobj = GetObjectValue(retobj,key1);
			if(key2!=null){ preobj=retobj;key=key2;retobj = GetObjectValue(retobj,key2);}
			if(key3!=null){ preobj=retobj;key=key3;retobj = GetObjectValue(retobj,key3);}
			if(key4!=null){ preobj=retobj;key=key4;retobj = GetObjectValue(retobj,key4);}
			if(key5!=null){ preobj=retobj;key=key5;retobj = GetObjectValue(retobj,key5);}
			if(key6!=null){ preobj=retobj;key=key6;retobj = GetObjectValue(retobj,key6);}
			if(key7!=null){ preobj=retobj;key=key7;retobj = GetObjectValue(retobj,key7);}
			if(key8!=null){ preobj=retobj;key=key8;retobj = GetObjectValue(retobj,key8);}
			if(key9!=null){ preobj=retobj;key=key9;retobj = GetObjectValue(retobj,key9);}
			if(key10!=null){ preobj=retobj;key=key10;retobj = GetObjectValue(retobj,key10);}

			if (retobj == null)  return false;
			if (defaultvalue == null) return false;
			if(retobj.GetType().Name!=defaultvalue.GetType().Name){
				try{
					defaultvalue = Convert.ChangeType(defaultvalue, retobj.GetType());
				}catch(Exception ){
					return false;
				}
			}

			if(preobj.GetType().Name == "CPList"){
				CPList rootdic = (CPList)preobj;
				object objvalue;
				// Only existing keys are replaced; Update never adds an entry.
				if(rootdic.TryGetValue(key , out objvalue)==false){
					return false;
				}
				rootdic[key] = defaultvalue;
				return true;
			}else if(preobj.GetType().Name == "List`1"){
				List<object> objlist = (List<object>)preobj;
				int index = Int32.Parse(key);
				if(index<0 || index>= objlist.Count()){
					return false;
				}
				objlist[index] = defaultvalue;
				return true;
			}	

			return false;
		}

		public bool Save()
		{	
			return plist.Save();
		}
		
		public bool Save(string filename)
		{	
			return plist.Save(filename);
		}
	}
}
