namespace MelriRia
{
	/// <summary>
	/// Marker entries mixed into bonus results alongside numeric prize values.
	/// </summary>
	public enum UnlimitedLengthEnum
	{
		AGAIN,		// the items are shuffled and offered again
		X2			// the following prizes are doubled
	}
}
