// Stand-in for TextMeshPro (TMPro): a text holder with the members the project uses.
namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text;

        public void SetText(string sourceText) => text = sourceText;
    }
}
