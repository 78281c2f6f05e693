// Stand-in for UnityEngine.UI.Text: keeps the string, font and size; nothing is laid out or drawn.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        string text_value = "";

        public virtual string text
        {
            get { return text_value; }
            set { text_value = value ?? ""; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;
    }
}
