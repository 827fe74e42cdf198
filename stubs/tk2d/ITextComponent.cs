// The project's own ITextComponent, kept beside tk2d because the project's tk2dTextMesh implements it.
using UnityEngine;

public interface ITextComponent
{
	string text { get; set; }
	GameObject gameObject { get; }
	Transform transform { get; }
}
