// Stand-in for Unity UI's Text: keeps the text it shows; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
