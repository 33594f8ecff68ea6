/*
 * Carries the outcome of a call in several alternative shapes (a string, a string dictionary, a
 * string list, a list of dictionaries, raw bytes or an untyped object) alongside a status flag, a
 * numeric code, a message list and record counts. Each property reads and writes its backing field
 * directly with no validation or cross-checking, so any payload slot may stay null. Only the
 * constructor sets non-default state.
 */
using System.Collections.Generic;

namespace IxtaVel
{
    public class RestGenericResponse
    {
        /// <summary>
        /// Record counters start at zero, and nothing ties the total to success plus failed, so
        /// callers must keep the three consistent themselves.
        /// </summary>
        private int intTotalRecords = 0;
        private int intSuccessRecords = 0;
        private int intFailedRecords = 0;
        /// <summary>
        /// Has no initializer, so it reads as 0 until a caller sets it.
        /// </summary>
        private int intResponseCode;
        private List<string> lstMsgs;
        private Dictionary<string, string> objResponseDictionary;
        private List<string> objResponseList;
        private List<Dictionary<string, string>> objResponseDictList;
        private bool bResponseStatus;
        private string strResponse;
        private object objResponse;
        private byte[] bData;

        /// <summary>
        /// Starts in the success state with an empty message list, so callers can add messages
        /// without a null check; JSONResponse's status flag starts false instead.
        /// </summary>
        public RestGenericResponse()
        {
            bResponseStatus = true;
            lstMsgs=new List<string>();
        }

        public int ResponseCode
        {
            get
            {
                return intResponseCode;
            }
            set
            {
                intResponseCode = value;
            }
        }
        public Dictionary<string, string> ResponseDictionary
        {
            get
            {
                return objResponseDictionary;
            }
            set
            {
                objResponseDictionary = value;
            }
        }
        public List<string> ResponseList
        {
            get
            {
                return objResponseList;
            }
            set
            {
                objResponseList = value;
            }
        }
        public List<Dictionary<string, string>> ResponseDictList
        {
            get
            {
                return objResponseDictList;
            }
            set
            {
                objResponseDictList = value;
            }
        }
        
        public List<string> Messages
        {
            get
            {
                return lstMsgs;
            }
            // Assigning here replaces the list, and assigning null undoes the empty list the
            // constructor created.
            set
            {
                lstMsgs = value;
            }
        }
        public bool ResponseStatus
        {
            get
            {
                return bResponseStatus;
            }
            set
            {
                bResponseStatus = value;
            }
        }
        public string ResponseString
        {
            get
            {
                return strResponse;
            }
            set
            {
                strResponse = value;
            }
        }
        public int TotalRecords
        {
            get
            {
                return intTotalRecords;
            }
            set
            {
                intTotalRecords = value;
            }
        }
        public int SucessRecords
        {
            get
            {
                return intSuccessRecords;
            }
            set
            {
                intSuccessRecords = value;
            }
        }
        public int FailedRecords
        {
            get
            {
                return intFailedRecords;
            }
            set
            {
                intFailedRecords = value;
            }
        }
        /// <summary>
        /// Returns the stored array reference itself, so changes the caller makes to its elements
        /// are seen through this instance.
        /// </summary>
        public byte[] ByteData
        {
            get
            {
                return bData;
            }
            set
            {
                bData = value;
            }
        }
        public object ResponseObject
        {
            get
            {
                return objResponse;
            }
            set
            {
                objResponse = value;
            }
        }
    }
}
