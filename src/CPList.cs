using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace Common
{
	/// <summary>
	/// The root dict of an XML property list. A nested dict is a CPList, an array a List&lt;object&gt;.
	/// </summary>
	public class CPList : Dictionary<string, object>
	{
		private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";
		private string plistPath = null;

		public bool Load(string path)
		{
			try{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Ignore;
				XElement root;
				using(XmlReader reader = XmlReader.Create(path, settings)){
					root = XDocument.Load(reader).Root;
				}
				if(root.Name != "plist") return false;
				CPList dict = (CPList)ReadValue(root.Element("dict"));
				Clear();
				foreach(KeyValuePair<string, object> pair in dict){
					this[pair.Key] = pair.Value;
				}
				plistPath = path;
				return true;
			}catch(Exception){
				return false;
			}
		}

		private static object ReadValue(XElement element)
		{
			string name = element.Name.LocalName;
			string text = element.Value;
			if(name == "dict"){
				CPList dict = new CPList();
				string key = null;
				foreach(XElement child in element.Elements()){
					if(child.Name == "key"){
						key = child.Value;
					}else{
						dict[key] = ReadValue(child);
					}
				}
				return dict;
			}else if(name == "array"){
				List<object> list = new List<object>();
				foreach(XElement child in element.Elements()){
					list.Add(ReadValue(child));
				}
				return list;
			}else if(name == "integer"){
				long number = Int64.Parse(text, CultureInfo.InvariantCulture);
				if(number >= Int32.MinValue && number <= Int32.MaxValue) return (int)number;
				return number;
			}else if(name == "real"){
				return Double.Parse(text, CultureInfo.InvariantCulture);
			}else if(name == "true" || name == "false"){
				return name == "true";
			}else if(name == "date"){
				return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture,
					DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
			}else if(name == "data"){
				return Convert.FromBase64String(text);
			}
			return text;
		}

		private static XElement WriteValue(object value)
		{
			TypeCode code = Convert.GetTypeCode(value);
			if(value is CPList){
				XElement dict = new XElement("dict");
				foreach(KeyValuePair<string, object> pair in (CPList)value){
					dict.Add(new XElement("key", pair.Key), WriteValue(pair.Value));
				}
				return dict;
			}else if(value is List<object>){
				XElement array = new XElement("array");
				foreach(object item in (List<object>)value){
					array.Add(WriteValue(item));
				}
				return array;
			}else if(value is byte[]){
				return new XElement("data", Convert.ToBase64String((byte[])value));
			}else if(code == TypeCode.Boolean){
				return new XElement((bool)value ? "true" : "false");
			}else if(code == TypeCode.DateTime){
				return new XElement("date", ((DateTime)value).ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture));
			}else if(code >= TypeCode.SByte && code <= TypeCode.UInt64){
				return new XElement("integer", Convert.ToString(value, CultureInfo.InvariantCulture));
			}else if(code >= TypeCode.Single && code <= TypeCode.Decimal){
				return new XElement("real", Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			return new XElement("string", Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public bool Save()
		{
			if(plistPath == null) return false;
			return Save(plistPath);
		}

		public bool Save(string filename)
		{
			try{
				XDocument doc = new XDocument(new XDeclaration("1.0", "UTF-8", null),
					new XDocumentType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null),
					new XElement("plist", new XAttribute("version", "1.0"), WriteValue(this)));
				doc.Save(filename);
				return true;
			}catch(Exception){
				return false;
			}
		}
	}
}
