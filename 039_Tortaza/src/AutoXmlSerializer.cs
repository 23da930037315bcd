using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Tortaza
{
	/// <summary>
	/// Writes an object as an element named after its class, and reads it back. Members are the
	/// public fields and read/write properties, plus non-public fields marked [XmlElement] or
	/// [XmlAttribute]; [XmlIgnore] leaves one out. Arrays marked [XmlElement] are written as one
	/// element per item, other arrays as an element holding one element per item.
	/// </summary>
	public sealed class AutoXmlSerializer
	{
		private AutoXmlSerializer()
		{
		}

		/// <summary>
		/// Appends the object's element to parent (a document or an element) and returns it.
		/// </summary>
		public static XmlElement Serialize(object theObject, XmlNode parent, bool includeBaseClassMembers)
		{
			XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
			XmlElement element = document.CreateElement(RootName(theObject.GetType()));
			parent.AppendChild(element);
			WriteMembers(theObject, element, includeBaseClassMembers);
			return element;
		}

		/// <summary>
		/// Reads an object from its element, or from a document whose root is that element.
		/// </summary>
		public static object Deserialize(Type type, XmlNode node, bool includeBaseClassMembers)
		{
			XmlElement element = node is XmlDocument ? ((XmlDocument)node).DocumentElement : (XmlElement)node;
			return ReadObject(type, element, includeBaseClassMembers);
		}

		private static string RootName(Type type)
		{
			XmlRootAttribute root = (XmlRootAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRootAttribute));
			return root != null && root.ElementName.Length > 0 ? root.ElementName : XmlConvert.EncodeLocalName(type.Name);
		}

		private static ArrayList GetMembers(Type type, bool includeBaseClassMembers)
		{
			ArrayList members = new ArrayList();
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if(!includeBaseClassMembers)
				flags |= BindingFlags.DeclaredOnly;
			foreach(FieldInfo field in type.GetFields(flags))
			{
				if(field.IsDefined(typeof(XmlIgnoreAttribute), true) || field.IsInitOnly)
					continue;
				if(field.IsPublic || field.IsDefined(typeof(XmlElementAttribute), true) || field.IsDefined(typeof(XmlAttributeAttribute), true))
					members.Add(field);
			}
			foreach(PropertyInfo property in type.GetProperties(flags))
			{
				if(property.IsDefined(typeof(XmlIgnoreAttribute), true) || !property.CanRead || !property.CanWrite ||
					property.GetIndexParameters().Length != 0 || property.GetGetMethod() == null || property.GetSetMethod() == null)
					continue;
				members.Add(property);
			}
			return members;
		}

		private static Type MemberType(MemberInfo member)
		{
			return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
		}

		private static string MemberName(MemberInfo member, out bool isAttribute, out bool flat)
		{
			isAttribute = false;
			flat = false;
			XmlAttributeAttribute attribute = (XmlAttributeAttribute)Attribute.GetCustomAttribute(member, typeof(XmlAttributeAttribute));
			if(attribute != null)
			{
				isAttribute = true;
				return attribute.AttributeName.Length > 0 ? attribute.AttributeName : member.Name;
			}
			XmlElementAttribute element = (XmlElementAttribute)Attribute.GetCustomAttribute(member, typeof(XmlElementAttribute));
			if(element != null)
			{
				flat = true;
				return element.ElementName.Length > 0 ? element.ElementName : member.Name;
			}
			return member.Name;
		}

		private static bool IsSimple(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) ||
				type == typeof(Guid) || type == typeof(CaseInsensitiveString);
		}

		private static string ToText(object value)
		{
			if(value is DateTime)
				return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
			if(value is bool)
				return XmlConvert.ToString((bool)value);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static object FromText(Type type, string text)
		{
			if(type == typeof(string))
				return text;
			if(type == typeof(CaseInsensitiveString))
				return new CaseInsensitiveString(text);
			if(type.IsEnum)
				return Enum.Parse(type, text, true);
			if(type == typeof(DateTime))
				return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
			if(type == typeof(bool))
				return XmlConvert.ToBoolean(text);
			if(type == typeof(Guid))
				return new Guid(text);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		private static void WriteMembers(object theObject, XmlElement element, bool includeBaseClassMembers)
		{
			foreach(MemberInfo member in GetMembers(theObject.GetType(), includeBaseClassMembers))
			{
				object value = member is FieldInfo ? ((FieldInfo)member).GetValue(theObject) : ((PropertyInfo)member).GetValue(theObject, null);
				if(value == null)
					continue;
				bool isAttribute, flat;
				string name = MemberName(member, out isAttribute, out flat);
				if(isAttribute)
					element.SetAttribute(name, ToText(value));
				else if(value is Array)
				{
					XmlElement holder = element;
					if(!flat)
					{
						holder = element.OwnerDocument.CreateElement(name);
						element.AppendChild(holder);
					}
					foreach(object item in (Array)value)
						if(item != null)
							WriteValue(holder, flat ? name : RootName(MemberType(member).GetElementType()), item, includeBaseClassMembers);
				}
				else
					WriteValue(element, name, value, includeBaseClassMembers);
			}
		}

		private static void WriteValue(XmlElement parent, string name, object value, bool includeBaseClassMembers)
		{
			XmlElement child = parent.OwnerDocument.CreateElement(name);
			parent.AppendChild(child);
			if(IsSimple(value.GetType()))
				child.InnerText = ToText(value);
			else
				WriteMembers(value, child, includeBaseClassMembers);
		}

		private static object ReadObject(Type type, XmlElement element, bool includeBaseClassMembers)
		{
			if(IsSimple(type))
				return FromText(type, element.InnerText);
			object theObject = Activator.CreateInstance(type, true);
			foreach(MemberInfo member in GetMembers(type, includeBaseClassMembers))
			{
				bool isAttribute, flat;
				string name = MemberName(member, out isAttribute, out flat);
				Type memberType = MemberType(member);
				object value = null;
				if(isAttribute)
				{
					if(!element.HasAttribute(name))
						continue;
					value = FromText(memberType, element.GetAttribute(name));
				}
				else if(memberType.IsArray)
				{
					ArrayList items = new ArrayList();
					XmlElement holder = flat ? element : Child(element, name);
					if(holder == null)
						continue;
					string itemName = flat ? name : RootName(memberType.GetElementType());
					foreach(XmlNode node in holder.ChildNodes)
						if(node is XmlElement && node.Name == itemName)
							items.Add(ReadObject(memberType.GetElementType(), (XmlElement)node, includeBaseClassMembers));
					// a flat array with no items stays null, as callers read null as "none given"
					if(flat && items.Count == 0)
						continue;
					value = items.ToArray(memberType.GetElementType());
				}
				else
				{
					XmlElement child = Child(element, name);
					if(child == null)
						continue;
					value = ReadObject(memberType, child, includeBaseClassMembers);
				}
				if(member is FieldInfo)
					((FieldInfo)member).SetValue(theObject, value);
				else
					((PropertyInfo)member).SetValue(theObject, value, null);
			}
			return theObject;
		}

		private static XmlElement Child(XmlElement element, string name)
		{
			foreach(XmlNode node in element.ChildNodes)
				if(node is XmlElement && node.Name == name)
					return (XmlElement)node;
			return null;
		}
	}
}
