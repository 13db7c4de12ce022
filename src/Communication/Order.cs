namespace Communication
{
	/// <summary>
	/// Constants of the query calls.
	/// </summary>
	public static class Order
	{
		/// <summary>
		/// Response depth of a query that lists its files newest first.
		/// </summary>
		public const int ORDER_DESC = 1;
	}
}
