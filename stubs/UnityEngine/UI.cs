// Stand-in for Unity's UI components (UnityEngine.UI): Text, Image and Scrollbar hold what the screen shows.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }
}
