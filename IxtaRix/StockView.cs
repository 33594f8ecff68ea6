/*
 * Holds sixty-one string properties for one scrip, grouped by name prefix into quantity and value
 * columns, collateral figures with haircuts, sale quantities and instrument identifiers. Several
 * groups follow an Avail, Block, Free and Value pattern or a quantity, haircut and collateral
 * pattern, and Total properties sit beside their parts. None of these are computed here, so
 * updating one part leaves its total unchanged.
 */
namespace IxtaRix
{
    public class StockView
    {
        public string Combined { get; set; }
        public string Scrip { get; set; }
        public string ScripName { get; set; }
        public string ISIN { get; set; }
        public string ClosePrc { get; set; }
        public string LTP { get; set; }
        public string DPAvail { get; set; }
        public string DPBlock { get; set; }
        public string DPFree { get; set; }
        public string DPValue { get; set; }
        public string AvailwithPOOL { get; set; }
        public string BlockwithPOOL { get; set; }
        public string FreewithPOOL { get; set; }
        public string ValuewithPOOL { get; set; }
        public string RecvAvail { get; set; }
        public string RecvBlock { get; set; }
        public string RecvFree { get; set; }
        public string RecvValue { get; set; }
        public string TodayAvail { get; set; }
        public string TodayBlock { get; set; }
        public string TodayFree { get; set; }
        public string TodayValue { get; set; }
        /// <summary>
        /// TotalA, TotalB, TotalF and TotalV line up with the Avail, Block, Free and Value columns
        /// above but are stored separately; nothing here sums the DP, POOL, Recv and Today groups
        /// into them.
        /// </summary>
        public string TotalA { get; set; }
        public string TotalB { get; set; }
        public string TotalF { get; set; }
        public string TotalV { get; set; }
        public string ColPrice { get; set; }
        public string DPColQty { get; set; }
        /// <summary>
        /// The spelling case differs here: DPColHairCut has a capital C, while POOLColHaircut and
        /// SARColHaircut do not, so case-sensitive matching by name must use each one exactly.
        /// </summary>
        public string DPColHairCut { get; set; }
        public string DPSecCol { get; set; }
        public string POOLColQty { get; set; }
        public string POOLColHaircut { get; set; }
        public string POOLSecCol { get; set; }
        public string SARColQty { get; set; }
        public string SARColHaircut { get; set; }
        public string SARSecCol { get; set; }
        public string TotalSecCol { get; set; }
        public string CFSHaircut { get; set; }
        public string CreditForSale { get; set; }
        public string ShortSellQty { get; set; }
        public string TotalColQty { get; set; }
        public string PoolSARHold { get; set; }
        /// <summary>
        /// BuyAvgP, MarketValue and GainLoss are stored independently; GainLoss is not recomputed
        /// when LTP or BuyAvgP changes.
        /// </summary>
        public string BuyAvgP { get; set; }
        public string Indicator { get; set; }
        public string MarketValue { get; set; }
        public string GainLoss { get; set; }
        /// <summary>
        /// DPPQty, DPPCol, POOLPQty and POOLPCol are separate from the DPColQty and POOLColQty
        /// group above, and nothing links the two sets.
        /// </summary>
        public string DPPQty { get; set; }
        public string DPPCol { get; set; }
        public string POOLPQty { get; set; }
        public string POOLPCol { get; set; }
        public string Token { get; set; }
        public string Symbol { get; set; }
        public string Series { get; set; }
        /// <summary>
        /// These five properties repeat the names of the extra fields on AlertsForSpecScrip; the
        /// types are unrelated, so each copy is assigned separately.
        /// </summary>
        public string nSellOfToday { get; set; }
        public string nSellOfReceivables { get; set; }
        public string nSellOfDemat { get; set; }
        public string nSellOfPOOL { get; set; }
        public string DPPOOLFree { get; set; }
        public string PrefMTMMKtSegId { get; set; }
        public string PrefMTMToken { get; set; }
        public string nNormal_MarketAllowed { get; set; }

        public StockView()
        {

        }
    }
}
