namespace MSMQHandler
{
	/// <summary>
	/// Format of the messages written to and read from a queue.
	/// </summary>
	public enum MessageFormat
	{
		XMLFormat = 0,
		BinaryFormat = 1,
		ActiveXFormat = 2,
		/// <summary>
		/// Alias of BinaryFormat: both are 1, so a check for BinaryFormat also matches Binary.
		/// </summary>
		Binary = BinaryFormat
	}
}
