public partial class FrameShineAnimation {
	// The tweened property: the shine layer's texture offset
	private readonly string _vector2TweenTarget = "VectorProp";
}
