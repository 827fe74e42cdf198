// Stand-in for TextMesh Pro's TextMeshPro (the world-space text): a TMP_Text component on its GameObject.
namespace TMPro
{
	public class TextMeshPro : TMP_Text { }
}
