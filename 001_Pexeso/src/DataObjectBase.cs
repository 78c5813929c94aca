using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Xamarin.Forms;

namespace Pexeso
{
	/// <summary>
	/// Names the XML element a data object is saved as.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class FromClassAtribute : Attribute
	{
		public string XmlElementName { get; set; }
	}

	/// <summary>
	/// How a property of a data object is saved and edited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class FromPropertyAtribute : Attribute
	{
		/// <summary>
		/// Saved as an attribute of the object's element instead of as a child element.
		/// </summary>
		public bool SaveAsAtribut { get; set; }

		/// <summary>
		/// XML name of the attribute or element; empty means the property name with a lower-case
		/// first letter (TextColor gives "textColor").
		/// </summary>
		public string XmlName { get; set; }

		/// <summary>
		/// Resource key of the caption; empty means "Class_Property", "-" means no caption.
		/// </summary>
		public string CaptionResKey { get; set; }

		/// <summary>
		/// A string edited in a multi-line editor.
		/// </summary>
		public bool MultiLine { get; set; }
	}

	/// <summary>
	/// Base of the objects edited in a form and saved as XML. Every public read-write property is
	/// a field: strings, numbers and colours become child elements (or attributes with
	/// SaveAsAtribut), and nested data objects become child elements of their own.
	/// </summary>
	public abstract class DataObjectBase
	{
		/// <summary>
		/// The element the object was loaded from; saving starts from a copy of it, so other
		/// language variants and attributes the object does not know are kept.
		/// </summary>
		XElement loadedXml;

		public IEnumerable<PropertyInfo> GetPoperties()
		{
			return GetType().GetRuntimeProperties()
				.Where(p => p.CanRead && p.CanWrite && p.GetMethod.IsPublic && p.SetMethod.IsPublic && !p.GetMethod.IsStatic && p.GetIndexParameters().Length == 0);
		}

		/// <summary>
		/// The attribute's CaptionResKey, or "Class_Property", e.g. "CardInfo_TextColor".
		/// </summary>
		public string GetPropertyCaptionKey(string propertyName, FromPropertyAtribute att = null)
		{
			if (!string.IsNullOrEmpty(att?.CaptionResKey))
				return att.CaptionResKey;
			return GetType().Name + "_" + propertyName;
		}

		/// <summary>
		/// A new object of the same type with the same values; nested data objects are copied too,
		/// so editing the clone leaves this object unchanged.
		/// </summary>
		public DataObjectBase Clone()
		{
			var res = (DataObjectBase)Activator.CreateInstance(GetType());
			res.CopyFrom(this);
			res.loadedXml = loadedXml;
			return res;
		}

		/// <summary>
		/// Copies every property value from source; nested data objects are copied into the
		/// objects this one already holds.
		/// </summary>
		public void CopyFrom(DataObjectBase source)
		{
			if (source == null)
				return;

			foreach (var prop in GetPoperties())
			{
				var srcProp = source.GetType().GetRuntimeProperty(prop.Name);
				if (srcProp == null || !prop.PropertyType.GetTypeInfo().IsAssignableFrom(srcProp.PropertyType.GetTypeInfo()))
					continue;

				var value = srcProp.GetValue(source);
				if (value is DataObjectBase srcDob)
				{
					var dob = prop.GetValue(this) as DataObjectBase;
					if (dob == null || dob.GetType() != srcDob.GetType())
						prop.SetValue(this, srcDob.Clone());
					else
						dob.CopyFrom(srcDob);
				}
				else
					prop.SetValue(this, value);
			}
		}

		public void LoadFromXml(XElement xml)
		{
			if (xml == null)
				return;

			loadedXml = new XElement(xml);
			var cultureCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();

			foreach (var prop in GetPoperties())
			{
				var att = prop.GetCustomAttribute<FromPropertyAtribute>();
				var name = GetXmlName(prop, att);

				if (IsDataObject(prop))
				{
					var sub = Utils.FindSubElement(xml, name, cultureCode);
					if (sub == null)
						continue;
					var dob = prop.GetValue(this) as DataObjectBase;
					if (dob == null)
					{
						dob = (DataObjectBase)Activator.CreateInstance(prop.PropertyType);
						prop.SetValue(this, dob);
					}
					dob.LoadFromXml(sub);
				}
				else if (att?.SaveAsAtribut == true)
				{
					var a = xml.Attribute(name);
					if (a != null && TryParse(a.Value, prop.PropertyType, out object value))
						prop.SetValue(this, value);
				}
				else
				{
					var sub = Utils.FindSubElement(xml, name, cultureCode);
					if (sub != null && TryParse(sub.Value, prop.PropertyType, out object value))
						prop.SetValue(this, value);
				}
			}
		}

		/// <summary>
		/// Saves the object as an element named elementName; an empty name takes the class's
		/// FromClassAtribute.XmlElementName. Null strings and unset colours are left out.
		/// </summary>
		public XElement SaveToXml(string elementName)
		{
			if (string.IsNullOrEmpty(elementName))
				elementName = GetClassXmlName(GetType());

			XElement xml;
			if (loadedXml != null)
			{
				xml = new XElement(loadedXml);
				xml.Name = elementName;
			}
			else
				xml = new XElement(elementName);

			var cultureCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();

			foreach (var prop in GetPoperties())
			{
				var att = prop.GetCustomAttribute<FromPropertyAtribute>();
				var name = GetXmlName(prop, att);
				var value = prop.GetValue(this);

				if (IsDataObject(prop))
				{
					var old = Utils.FindSubElement(xml, name, cultureCode);
					var dob = value as DataObjectBase;
					if (dob == null)
					{
						old?.Remove();
						continue;
					}

					var sub = dob.SaveToXml(name);
					if (old != null)
						old.ReplaceWith(sub);
					else
						xml.Add(sub);
				}
				else if (att?.SaveAsAtribut == true)
				{
					// SetAttributeValue with null removes the attribute.
					xml.SetAttributeValue(name, ToXmlString(value));
				}
				else
				{
					var text = ToXmlString(value);
					var sub = Utils.FindSubElement(xml, name, cultureCode);
					if (text == null)
						sub?.Remove();
					else if (sub != null)
						sub.Value = text;
					else
						xml.Add(new XElement(name, text));
				}
			}

			return xml;
		}

		static bool IsDataObject(PropertyInfo prop)
		{
			return typeof(DataObjectBase).GetTypeInfo().IsAssignableFrom(prop.PropertyType.GetTypeInfo());
		}

		/// <summary>
		/// The attribute's XmlName, then for a nested data object its class's XmlElementName, then
		/// the property name with a lower-case first letter.
		/// </summary>
		static string GetXmlName(PropertyInfo prop, FromPropertyAtribute att)
		{
			if (!string.IsNullOrEmpty(att?.XmlName))
				return att.XmlName;

			if (IsDataObject(prop))
			{
				var classAtt = prop.PropertyType.GetTypeInfo().GetCustomAttribute<FromClassAtribute>();
				if (!string.IsNullOrEmpty(classAtt?.XmlElementName))
					return classAtt.XmlElementName;
			}

			return LowerFirst(prop.Name);
		}

		static string GetClassXmlName(Type type)
		{
			var classAtt = type.GetTypeInfo().GetCustomAttribute<FromClassAtribute>();
			if (!string.IsNullOrEmpty(classAtt?.XmlElementName))
				return classAtt.XmlElementName;
			return LowerFirst(type.Name);
		}

		static string LowerFirst(string name)
		{
			if (string.IsNullOrEmpty(name))
				return name;
			return char.ToLowerInvariant(name[0]) + name.Substring(1);
		}

		/// <summary>
		/// Colours are written as #RRGGBB, or #AARRGGBB when not opaque (as Color.FromHex reads
		/// them); numbers in the invariant culture. Null and an unset colour give null.
		/// </summary>
		static string ToXmlString(object value)
		{
			if (value == null)
				return null;

			if (value is Color color)
			{
				if (color.IsNullOrEmpty())
					return null;
				var sk = Utils.ToSKColor(color);
				if (sk.Alpha == 255)
					return $"#{sk.Red:X2}{sk.Green:X2}{sk.Blue:X2}";
				return $"#{sk.Alpha:X2}{sk.Red:X2}{sk.Green:X2}{sk.Blue:X2}";
			}

			if (value is IFormattable formattable)
				return formattable.ToString(null, CultureInfo.InvariantCulture);

			return value.ToString();
		}

		/// <summary>
		/// A value that cannot be read gives false, and the property keeps its default.
		/// </summary>
		static bool TryParse(string text, Type type, out object value)
		{
			value = null;
			try
			{
				if (type == typeof(string))
				{
					value = text;
					return true;
				}

				if (string.IsNullOrWhiteSpace(text))
					return false;

				text = text.Trim();

				if (type == typeof(Color))
				{
					value = text.StartsWith("#") ? Color.FromHex(text) : new ColorTypeConverter().ConvertFromInvariantString(text);
					return true;
				}

				if (type.GetTypeInfo().IsEnum)
				{
					value = Enum.Parse(type, text, true);
					return true;
				}

				value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception)
			{
				value = null;
				return false;
			}
		}
	}
}
