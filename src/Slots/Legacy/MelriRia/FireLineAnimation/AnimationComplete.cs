public delegate void AnimationComplete();
