/*
 * Seven kinds of match incident; declaration order fixes their integer values, Goal being 0.
 */
namespace EvraFen {
	public enum Category
	{
		Goal,

		Warning,

		TimePenalty,

		TimePenalty2,

		TimePenaltyDisqualification,

		Disqualification,

		BlueCard
	}
}
