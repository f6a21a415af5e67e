using System.Xml;

namespace DatabaseAssessmentTool.Extensions
{
	public static class XmlExtensions
	{
		/// <summary>
		/// Appends a new element of that name and returns it.
		/// </summary>
		public static XmlElement AppendElement(this XmlNode parent, string name)
		{
			XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
			return (XmlElement)parent.AppendChild(doc.CreateElement(name));
		}

		public static void AppendAttribute(this XmlElement element, string name, string value)
		{
			element.SetAttribute(name, value);
		}
	}
}
