namespace Ixranix
{
	/// <summary>
	/// The engine's licence state (Datalet.OutputStatus). Zero has no name: the constructors set
	/// default(StatusCode), under which the key file is read; the floating-licence constructor
	/// sets Initializing before it connects.
	/// </summary>
	public enum StatusCode
	{
		Initializing = 1,
		Local,
		AUOLS,
		Ready,
		Stdf
	}
}
