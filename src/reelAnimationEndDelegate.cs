public delegate void reelAnimationEndDelegate(int reelIndex);
