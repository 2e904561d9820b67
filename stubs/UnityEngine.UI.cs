// Stand-in for Unity's UI: the two components that the scripts set.
namespace UnityEngine.UI;

public class Image : Component
{
    public Sprite sprite;
}

public class Text : Component
{
    public string text;
}
