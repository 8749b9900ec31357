// Stand-in for the Unity engine's UI components (not the engine): plain state that the scripts set and read.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }

    public class InputField : Behaviour
    {
        public bool interactable = true;
    }
}
