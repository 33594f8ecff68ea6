/*
 * Holds twenty-seven string properties for one InstruType and Periodicity, and many current values
 * sit beside a Max counterpart. No limit is checked here: values such as Turnover and MaxTurnOver
 * are stored side by side as text, and any comparison must parse both.
 */
namespace IxtaRix
{
    public class LimitSet2
    {
        public string InstruType { get; set; }
        public string Periodicity { get; set; }
        public string Deposit { get; set; }
        public string GrossExposure { get; set; }
        public string MaxGrossExposure { get; set; }
        public string NetPurchase { get; set; }
        public string MaxNetExposure { get; set; }
        public string NetSaleExposure { get; set; }
        public string MaxNetSaleExposure { get; set; }
        public string NetPremiumExposure { get; set; }
        public string NetWriteExposure { get; set; }
        /// <summary>
        /// This string property shares its name with the NetPosition class in this namespace; they
        /// are unrelated, and in expressions inside LimitSet2 the simple name means this property.
        /// </summary>
        public string NetPosition { get; set; }
        public string MaxNetPosition { get; set; }
        public string Turnover { get; set; }
        public string MaxTurnOver { get; set; }
        public string Margin { get; set; }
        public string MaxIM { get; set; }
        public string MTM { get; set; }
        public string NotionalDeposit { get; set; }
        public string MiscDeposit { get; set; }
        public string ManualCollateral { get; set; }
        public string DPPledgedCollateral { get; set; }
        public string PoolPledgedCollateral { get; set; }
        public string MaxCollateralLimit { get; set; }
        public string MaxCFSLimit { get; set; }
        public string OptionCFS { get; set; }
        public string MaxOptionCFSLimit { get; set; }

        public LimitSet2()
        {

        }
    }
}
