// Stand-in for TextMeshPro (TMPro), not its code: a UI graphic that holds its text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
