using System.IO;
using System.Xml.Serialization;

public static class XML
{
	public static T DeserializeObject<T>(string xmlText)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(T));
		using (StringReader reader = new StringReader(xmlText))
		{
			return (T)serializer.Deserialize(reader);
		}
	}
}
