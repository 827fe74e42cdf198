// Stand-in for TextMesh Pro's TextMeshPro (the world-space text): a TMP_Text component on its GameObject; like the project's tk2dTextMesh it is an ITextComponent.
namespace TMPro
{
	public class TextMeshPro : TMP_Text, ITextComponent { }
}
