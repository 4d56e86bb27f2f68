namespace EvraFen
{
    /// <summary>
    /// Costs of one referee.
    /// </summary>
    public class Cost
    {
        public decimal TravelCosts { get; set; }

        public decimal Allowance { get; set; }
    }
}
