/*
 * Holds brokerage settings keyed by a market segment id and an exchange name: a percentage, a flat
 * value and a minimum flat value. They are mutable auto-properties with no validation or
 * calculation.
 */
using System;

namespace IxtaRix
{
    public class BrokerageDetails
    {
        #region "Property Accessors"

        public System.String MktSegId
        {
            get;
            set;
        }

        public System.String Exchange
        {
            get;
            set;
        }

        public double BrokeragePercent
        {
            get;
            set;
        }

        public double FlatValue
        {
            get;
            set;
        }

        public double MinFlatValue
        {
            get;
            set;
        }
        #endregion
    }
}
