/*
 * Holds a Description plus seventeen further string properties named by code, one value for each,
 * with nothing computed or checked here.
 */
namespace IxtaRix
{
    public class LimitSet1
    {
        public string Description { get; set; }
        /// <summary>
        /// Each code has its own fixed property rather than an entry in a keyed collection, so
        /// supporting another code means declaring another property here and in every place that
        /// reads these properties one by one.
        /// </summary>
        public string NSEEQ { get; set; }
        public string NSEDERV { get; set; }
        public string BSEEQ { get; set; }
        public string BSEDERV { get; set; }
        public string MCXDERV { get; set; }
        public string NCDEXFUTURES { get; set; }
        public string NSELEQ { get; set; }
        public string MSECURR { get; set; }
        public string MSEEQ { get; set; }
        public string MSEDERV { get; set; }
        public string BSECOMM { get; set; }
        public string NSECDS { get; set; }
        public string BFXFUTURES { get; set; }
        public string UCXFUTURES { get; set; }
        public string NSEOTS { get; set; }
        public string BSECDS { get; set; }
        public string NSECOMM { get; set; }

        public LimitSet1()
        {

        }
    }
}
