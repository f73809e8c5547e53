// Stand-in for the engine's UI (UnityEngine.UI): Text, Image and InputField hold what they are given;
// and for UnityEngine.Serialization and UnityEngine.Assertions, which the scripts name.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}
	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}
	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}
	public class InputField : Behaviour
	{
		public string text { get; set; } = "";
	}
}

namespace UnityEngine.Serialization
{
	/// <summary>Keeps a field's data under its former name.</summary>
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class FormerlySerializedAsAttribute : System.Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { }
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>Lets the project's `using UnityEngine.Assertions;` lines resolve.</summary>
	internal static class Namespace { }
}
