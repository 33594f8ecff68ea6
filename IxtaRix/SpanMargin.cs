/*
 * Holds twenty-six string properties for one symbol and expiry: lot size, long and short margin
 * figures in several groups, and CVF. Totals are stored rather than summed here, so
 * TotalMarginLong and the other totals are not checked against the other fields.
 */
namespace IxtaRix
{
    public class SpanMargin
    {
        public string MarketSegment { get; set; }
        public string Symbol { get; set; }
        public string InstrumentType { get; set; }
        public string ExpiryDate { get; set; }
        public string LotSize { get; set; }
        public string InitialMarginLong { get; set; }
        public string InitialMarginShort { get; set; }
        /// <summary>
        /// InitialMarginsLong differs from InitialMarginLong only by an s, yet they are distinct
        /// properties; the same singular and plural pairing recurs in the exposure, special and
        /// total groups, so each read and write must use the exact name.
        /// </summary>
        public string InitialMarginsLong { get; set; }
        public string InitialMarginsShort { get; set; }
        public string ExposureMargin { get; set; }
        public string ExposureMargins { get; set; }
        public string ExposureSpecialMarginLong { get; set; }
        public string ExposureSpecialMarginShort { get; set; }
        public string ExposureSpecialMarginsLong { get; set; }
        public string ExposureSpecialMarginsShort { get; set; }
        public string SpecialLongMargin { get; set; }
        public string SpecialShortMargin { get; set; }
        public string SpecialLongMargins { get; set; }
        public string SpecialShortMargins { get; set; }
        public string TotalMarginLong { get; set; }
        public string TotalMarginShort { get; set; }
        public string TotalMarginsLong { get; set; }
        public string TotalMarginsShort { get; set; }
        public string TotalFutureValueLong { get; set; }
        public string TotalFutureValueShort { get; set; }
        public string CVF { get; set; }
        

        public SpanMargin()
        {

        }
    }
}
