/*
 * Carries the result of a web call in one serializable envelope: a success flag, a numeric code,
 * messages, record counters and several alternative payload slots (a data set, a dictionary, a
 * list, a list of dictionaries, a string, bytes or any object). Callers fill whichever slots
 * apply, and the rest stay null. Each DataMember is serialized under its property name, so
 * renaming a property changes the contract that clients read.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace IxtaVel
{
    [DataContract]
	public class WebGenericResponse
    {
        private int intResponseCode;
        private List<string> lstMsgs;
        private Dictionary<String, String> objResponseDictionary;
        private List<String> objResponseList;
        private List<Dictionary<String, String>> objResponseDictList;
        private Boolean bResponseStatus;
        private SLDataSet objResponseSLDataSet;
        private String strResponse;
        private object objResponse;
        private byte[] bData;

        /// <summary>
        /// The three counters start at zero, and nothing here keeps TotalRecords equal to successes
        /// plus failures, so the producer must set all three consistently, for example 10 total as
        /// 7 succeeded and 3 failed.
        /// </summary>
        private int intTotalRecords = 0;
        private int intSuccessRecords = 0;
        private int intFailedRecords = 0;

        /// <summary>
        /// A new response reports success and has an empty message list. Callers can therefore add
        /// messages without a null check, but they must clear ResponseStatus themselves when
        /// something fails.
        /// </summary>
        public WebGenericResponse()
        {
            this.bResponseStatus = true;
            this.lstMsgs = new List<string>();
        }

        [DataMember]
        public int ResponseCode
        {
            get { return intResponseCode; }
            set { intResponseCode = value; }
        }

        [DataMember]
        public SLDataSet ResponseSLDataSet
        {
            get { return objResponseSLDataSet; }
            set { objResponseSLDataSet = value; }
        }

        [DataMember]
        public Dictionary<String, String> ResponseDictionary
        {
            get { return objResponseDictionary; }
            set { objResponseDictionary = value; }
        }

        [DataMember]
        public List<String> ResponseList
        {
            get { return objResponseList; }
            set { objResponseList = value; }
        }

        [DataMember]
        public List<Dictionary<String, String>> ResponseDictList
        {
            get { return objResponseDictList; }
            set { objResponseDictList = value; }
        }

        /// <summary>
        /// Because the setter replaces the list, assigning null here removes the empty list created
        /// by the constructor.
        /// </summary>
        [DataMember]
        public List<String> Messages
        {
            get { return lstMsgs; }
            set { lstMsgs = value; }
        }

        [DataMember]
        public Boolean ResponseStatus
        {
            get { return bResponseStatus; }
            set { bResponseStatus = value; }
        }

        [DataMember]
        public String ResponseString
        {
            get { return strResponse; }
            set { strResponse = value; }
        }

        [DataMember]
        public Int32 TotalRecords
        {
            get { return intTotalRecords; }
            set { intTotalRecords = value; }
        }

        [DataMember]
        public Int32 SucessRecords
        {
            get { return intSuccessRecords; }
            set { intSuccessRecords = value; }
        }

        [DataMember]
        public Int32 FailedRecords
        {
            get { return intFailedRecords; }
            set { intFailedRecords = value; }
        }

        [DataMember]
        public byte[] ByteData
        {
            get { return bData; }
            set { bData = value; }
        }
        /// <summary>
        /// Typed as object, this slot can hold any value, but the data contract serializer can only
        /// write it if the value's runtime type is known to the contract.
        /// </summary>
        [DataMember]
        public object ResponseObject
        {
            get { return objResponse; }
            set { objResponse = value; }
        }

    }
}
