/*
 * Fourteen position names from Goalkeeper to OfficalD; declaration order sets their integer
 * values.
 */
namespace EvraFen {
	public enum PositionName
	{
		Goalkeeper,

		BackArea,

		WingerLeft,

		WingerRight,

		LeftBack,

		CenterBack,

		RightBack,

		PivotPlayer,

		Winger,

		FieldPlayer,

		OfficalA,

		OfficalB,

		OfficalC,

		OfficalD
	}
}
