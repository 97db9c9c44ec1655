using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// XML (de)serialization of data objects, and saving them under the persistent data path.
/// </summary>
public static class SerializeHelper
{
	public static string SerializeObject(object a_Obj)
	{
		StringWriter writer = new StringWriter();
		new XmlSerializer(a_Obj.GetType()).Serialize(writer, a_Obj);
		return writer.ToString();
	}

	// Gives default(T) when the text is not a T.
	public static T DeserializeObject<T>(string a_Xml)
	{
		try
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(a_Xml));
		}
		catch( System.Exception e )
		{
			Debug.LogWarning("Deserialize failed: " + e.Message);
			return default(T);
		}
	}

	public static void SaveData<T>(T a_Data, string a_FileName)
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, a_FileName), SerializeObject(a_Data));
	}

	// False, leaving a_Data as it was, when the file is missing or unreadable.
	public static bool LoadData<T>(string a_FileName, ref T a_Data)
	{
		string path = Path.Combine(Application.persistentDataPath, a_FileName);
		if( !File.Exists(path) )
			return false;
		T data = DeserializeObject<T>(File.ReadAllText(path));
		if( data == null )
			return false;
		a_Data = data;
		return true;
	}
}
