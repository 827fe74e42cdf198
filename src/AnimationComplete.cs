/// <summary>
/// Parameterless callback type raised when an animation finishes.
/// </summary>
public delegate void AnimationComplete();
