namespace MelriRia
{
	public partial class PandaJungleLobbyInOutAnimationController
	{
		// Name of the colour property tweened on text meshes, tk2d sprites and sprite renderers
		private const string _colorTweenColor = "color";
	}
}
