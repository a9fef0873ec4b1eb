namespace Dalderen
{
	/// <summary>
	/// Defines the block-types in a CSV-file
	/// </summary>
	public enum CsvBlockTypes
	{
		/// <summary>
		/// Defines the Header block
		/// </summary>
		Header,
		/// <summary>
		/// Defines the Summary block
		/// </summary>
		Summary,
		/// <summary>
		/// Defines the Data block
		/// </summary>
		Data
	}
}
