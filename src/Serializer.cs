using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

/// <summary>
/// Saves and loads the game's [Serializable] save classes as XML with DataContractSerializer, which
/// keeps every field (protected and private ones too), DateTime and TimeSpan. The DailyMission
/// subclasses are known types, so a mission is read back as its own class. References to engine
/// objects (such as Upgrade2Stages.car) are not saved: they are written and read back as null.
/// </summary>
public static class Serializer
{
	static readonly Type[] knownTypes = typeof(DailyMission).Assembly.GetTypes()
		.Where(t => t.IsSubclassOf(typeof(DailyMission)))
		.ToArray();

	/// <summary>
	/// Overwrites path. Throws when the file can't be written.
	/// </summary>
	public static void SaveSerializableObjectToFile<T>(T obj, string path)
	{
		string folder = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(folder))
			Directory.CreateDirectory(folder);

		XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
		using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
		using (XmlWriter writer = XmlWriter.Create(stream, settings))
		{
			createSerializer(typeof(T)).WriteObject(writer, obj);
		}
	}

	/// <summary>
	/// Gives null for a missing file, which the caller treats as a first run; throws on a damaged one.
	/// </summary>
	public static T LoadSerializableObjectFromFile<T>(string path)
	{
		if (!File.Exists(path))
			return default(T);
		using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
		{
			return (T)createSerializer(typeof(T)).ReadObject(stream);
		}
	}

	static DataContractSerializer createSerializer(Type type)
	{
		DataContractSerializer serializer = new DataContractSerializer(type, knownTypes);
		serializer.SetSerializationSurrogateProvider(new EngineObjectSurrogate());
		return serializer;
	}

	/// <summary>
	/// Stands in for any UnityEngine.Object field, which the serializer can't write.
	/// </summary>
	[DataContract]
	class NoEngineObject
	{
	}

	class EngineObjectSurrogate : ISerializationSurrogateProvider
	{
		public Type GetSurrogateType(Type type)
		{
			return typeof(UnityEngine.Object).IsAssignableFrom(type) ? typeof(NoEngineObject) : type;
		}

		public object GetObjectToSerialize(object obj, Type targetType)
		{
			return obj is UnityEngine.Object ? new NoEngineObject() : obj;
		}

		public object GetDeserializedObject(object obj, Type targetType)
		{
			return obj is NoEngineObject || typeof(UnityEngine.Object).IsAssignableFrom(targetType) ? null : obj;
		}
	}
}
