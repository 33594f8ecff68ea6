/*
 * Holds seventeen string properties for one transaction record, including identifiers, status
 * values and response fields, all kept as text without validation.
 */
using System;

namespace IxtaRix
{
    public class DPTransactionReport
    {
        public string DPBankName { get; set; }
        public string Quantity { get; set; }
        public string ScripName { get; set; }
        /// <summary>
        /// In expressions inside this class, DateTime refers to this string property, so members of
        /// the System type, such as Now, must be reached as System.DateTime.Now.
        /// </summary>
        public string DateTime { get; set; }
        public string DPTxnRefNo { get; set; }
        public string DPBeneficiaryId { get; set; }
        public string ISINNo { get; set; }
        public string TranStat { get; set; }
        public string StatusVal { get; set; }
        public string InitiatedBy { get; set; }
        public string TranId { get; set; }
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string DPBankId { get; set; }
        public string DPBankRefNo { get; set; }
        public string ResponseCode { get; set; }
        public string ResponseMsg { get; set; }

        public DPTransactionReport()
        {

        }
    }
}
