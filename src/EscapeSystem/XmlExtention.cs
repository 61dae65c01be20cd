using System.Xml.Linq;
using UnityEngine;

namespace EscapeSystem.XmlExtention
{
	/// <summary>
	/// Reading of the XML data files kept in Resources.
	/// </summary>
	public static class XmlExtentions
	{
		/// <summary>
		/// Root element of Resources/&lt;name&gt;.xml.
		/// </summary>
		public static XElement LoadResource(string name)
		{
			return XDocument.Parse(Resources.Load<TextAsset>(name).text).Root;
		}

		/// <summary>
		/// The attribute's value, "" when it is missing.
		/// </summary>
		public static string Attr(this XElement element, string name)
		{
			XAttribute attribute = element.Attribute(name);
			return attribute != null ? attribute.Value : string.Empty;
		}
	}
}
