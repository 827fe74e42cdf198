namespace MelriRia {
	/// <summary>
	/// These values are matched against GameObject tags, so a change here must match the tags set
	/// on the objects.
	/// </summary>
	public static class Tags {
		public const string TALL_SYMBOL_TAG = "TallSymbol";
		public const string REEL_OBJECT_TAG = "ReelObject";
		// the first four letters of every arrow symbol's tag (Reel compares tag.Substring(0, 4))
		public const string ARROW_SYMBOL_TAG = "Arro";
		public const string PLACEHOLDER_TAG = "Placeholder";
	}
}
