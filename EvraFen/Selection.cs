/*
 * Three-state check result; NothingSelected, value 0, is the default.
 */
namespace EvraFen {
	public enum Selection
	{
		NothingSelected,

		OK,

		NOK
	}
}
