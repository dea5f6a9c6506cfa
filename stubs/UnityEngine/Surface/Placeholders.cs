// Stands in for Unity's API: one type each so the namespaces UnityEngine.Serialization and UnityEngine.SocialPlatforms exist.
using System;

namespace UnityEngine.Serialization
{
	/// <summary>Names a field's former serialized name; nothing reads it here.</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; private set; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>Placeholder: the game imports the namespace but uses nothing from it.</summary>
	public interface ISocialPlatform { }
}
