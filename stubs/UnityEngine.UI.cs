// Stand-in for the Unity engine's UI package (UnityEngine.UI): the Text and Button members that the
// game's scripts call.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
