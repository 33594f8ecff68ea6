/*
 * Carries the result of a platform call: a success flag and code, messages, the payload as a
 * DataSet, object or string, and counts of succeeded and failed records.
 */
using System.Collections.Generic;
using System.Data;

namespace DaldeRel
{
    /// <summary>
    /// What a platform call answers.
    /// </summary>
    public class GenericResponse
    {
        /// <summary>
        /// Starts as a success with an empty message list, so callers only set ResponseStatus to
        /// false on failure and can add messages without a null check.
        /// </summary>
        public GenericResponse()
        {
            ResponseStatus = true;
            Messages = new List<string>();
        }

        public bool ResponseStatus { get; set; }
        public int ResponseCode { get; set; }
        public List<string> Messages { get; set; }
        public DataSet ResponseDataset { get; set; }
        public object ResponseObject { get; set; }
        public string ResponseString { get; set; }
        public int SucessRecords { get; set; }
        public int FailedRecords { get; set; }
    }
}
