namespace MelriRia
{
	/// <summary>
	/// These strings must match the server route and response field exactly.
	/// </summary>
	public static class PurchaseServerRoutes
	{
		// game server route that validates an in-app purchase receipt
		public const string VALIDATE_PURCHASE_IN_APP = "validate_purchase_in_app";
		// answer field telling whether the receipt is valid
		public const string SUCCESS_KEY = "success";
	}
}
