using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Newtonsoft.Json;

namespace DaldeRel
{
    /// <summary>
    /// Bool members default to false, so force_login and exit stay off unless a caller sets them.
    /// </summary>
    public class LoginRequest : ICloneable
    {
        public string msgcode { get; set; }
        public string token_type { get; set; }
        public string user_id { get; set; }
        public string password { get; set; }
        public string new_password { get; set; }
        public string group_id { get; set; }
        public string transaction_id { get; set; }
        public string client_ip_address { get; set; }
        public int product_code { get; set; }
        public bool force_login { get; set; }
        public string trace_no { get; set; }
        public string tenant_id { get; set; }
        public string mgr_instn_id { get; set; }
        public bool exit { get; set; }

        /// <summary>
        /// Shallow memberwise copy. All members are strings, ints or bools, so the clone shares no
        /// mutable state with the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    /// <summary>
    /// The data lives in the short-named public fields. The getter-only properties only read those
    /// fields and cannot be set, so anything that populates this object by assignment must write
    /// the fields. A serializer that writes both public fields and public properties emits each
    /// value twice, once under each name.
    /// </summary>
    public class LoginResponse
    {
        public string sSessionId
        {
            get
            {
                return Sess;
            }
        }
        /// <summary>
        /// This is one of only two int members, the other being nMaxOrdSlices. Most n-prefixed
        /// members are strings and must be parsed before use as numbers.
        /// </summary>
        public int nLogonStatusCode
        {
            get
            {
                return LognStat;
            }
        }
        public string sLogonMessage
        {
            get
            {
                return LognMsg;
            }
        }
        public string nLastLogonTime
        {
            get
            {
                return LstLognTm;
            }
        }
        /// <summary>
        /// Holds a letter code per the LognAllw summary, not a number, despite the n prefix.
        /// </summary>
        public string nLoginAllowed
        {
            get
            {
                return LognAllw;
            }
        }
        public string UserCode
        {
            get
            {
                return UsrCd;
            }
        }

        public string nLogonType
        {
            get
            {
                return LognType;
            }
        }

        public string sParticipantCode
        {
            get
            {
                return PartCode;
            }
        }
        public string sDervParticipantCode
        {
            get
            {
                return DPartCode;
            }
        }
        public string nParticipantType
        {
            get
            {
                return PartType;
            }
        }
        public string sParticipantCodeDGCX
        {
            get
            {
                return PartCodeDGCX;
            }
        }
        public string MarketAllowed
        {
            get
            {
                return MktAllw;
            }
        }
        /// <summary>
        /// This is the only property with its own storage and a setter. It mirrors no field, so it
        /// stays null unless assigned directly.
        /// </summary>
        public string Category { get; set; }
        public string sParticipantCodeNSX
        {
            get
            {
                return PartCodeNSX;
            }
        }
        public string nMarginPlusAllowed
        {
            get
            {
                return MargPlusAllw;
            }
        }
        public string nMarginAllowed
        {
            get
            {
                return MargAllw;
            }
        }

        public string nBracketOrdAllowedSegments
        {
            get
            {
                return BktOrdAllw;
            }
        }
        public string nTSLAllowed
        {
            get
            {
                return TSLAllw;
            }
        }

        public string AdminInitCanAllowed
        {
            get
            {
                return AdmIntCanAllw;
            }
        }
        public string sCol1
        {
            get
            {
                return Col1;
            }
        }
        public string sCol2
        {
            get
            {
                return Col2;
            }
        }
        public string sCol3
        {
            get
            {
                return Col3;
            }
        }
        public string sCol4
        {
            get
            {
                return Col4;
            }
        }
        public string sCol5
        {
            get
            {
                return Col5;
            }
        }
        public string sNewFeatLic
        {
            get
            {
                return NewFeatLic;
            }
        }
        public string nGTDMaxDays
        {
            get
            {
                return GTDMxDay;
            }
        }
        /// <summary>
        /// Reads GTDMnDay, which its summary describes as the default validity in days.
        /// </summary>
        public string nGTDDefault
        {
            get
            {
                return GTDMnDay;
            }
        }
        public string sGTDValidityName
        {
            get
            {
                return GTDValidName;
            }
        }
        public string sGTDConfigDetails
        {
            get
            {
                return GTDConfDet;
            }
        }
        public string nMaxClientOrdNo
        {
            get
            {
                return MxCliOrdNo;
            }
        }
        public string sGroupCode
        {
            get
            {
                return GrpCode;
            }
        }
        public string sLastLoginIPAdd
        {
            get
            {
                return LstLognIPAdd;
            }
        }
        public string sCRP
        {
            get
            {
                return CRP;
            }
        }
        /// <summary>
        /// Reads News; the property name and the field name differ.
        /// </summary>
        public string sNew
        {
            get
            {
                return News;
            }
        }
        public string sCFT
        {
            get
            {
                return CFT;
            }
        }
        public string sParticipantCodeBSECDX
        {
            get
            {
                return PartCodeBCDX;
            }
        }
        public string sDQPercent
        {
            get
            {
                return DQPer;
            }
        }
        public string nGSMGradeCategory
        {
            get
            {
                return GSMCat;
            }
        }
        public string sDealerName
        {
            get
            {
                return DName;
            }
        }
        public string nViewAllowed
        {
            get
            {
                return ViewAllw;
            }
        }

        /// <summary>
        /// Per the ExpDay summary this is blank for investors and branch batch users. An empty
        /// string is therefore an expected value, so parse it only after checking for blank.
        /// </summary>
        public string nExpiryDays
        {
            get
            {
                return ExpDay;
            }
        }
        public string nPOA
        {
            get
            {
                return POA;
            }
        }
        /// <summary>
        /// As an int this reads 0 when never set, while the string members read null.
        /// </summary>
        public int nMaxOrdSlices
        {
            get
            {
                return MaxOrdSlices;
            }
        }
        public string sParticipantCodeBSE
        {
            get
            {
                return PartCodeBSE;
            }
        }
        /// <summary>
        /// NSE Session Id (the equity Session Id)
        /// </summary>
        public string Sess;
        /// <summary>
        /// Logon Status Code
        /// </summary>
        public int LognStat;
        /// <summary>
        /// Logon Status Message
        /// </summary>
        public string LognMsg;
        /// <summary>
        /// last Login Time
        /// </summary>
        public string LstLognTm;
        /// <summary>
        /// Login Allowed D=Dealer,Adim=D+A, I= Investor, Others = C
        /// </summary>
        public string LognAllw;
        /// <summary>
        /// User_ID
        /// </summary>
        public string UsrCd;
        /// <summary>
        /// TerminalID
        /// </summary>
        public string TermId;
        /// <summary>
        /// LoginType 
        /// </summary>
        public string LognType;
        /// <summary>
        /// Member ID
        /// </summary>
        public string PartCode;
        /// <summary>
        /// Derivatives memebr ID
        /// </summary>
        public string DPartCode;
        /// <summary>
        /// Participant Type
        /// </summary>
        public string PartType;
        /// <summary>
        /// Member id of DGCX
        /// </summary>
        public string PartCodeDGCX;
        /// <summary>
        /// no2 = F&amp;O. no3 = C. no4 =D
        /// </summary>
        public string MktAllw;
        /// <summary>
        /// Member Id of NSX.
        /// </summary>
        public string PartCodeNSX;
        /// <summary>
        /// Y=Avilable,N=Not Available
        /// </summary>
        public string MargPlusAllw;
        /// <summary>
        /// Y=Avilable,N=Not Available
        /// </summary>
        public string MargAllw;
        /// <summary>
        /// Status "C"=Contract Available,"E"-Contract not Available
        /// Status S=Segment bracket available, S00 Segmbret bracket not available allowed
        /// </summary>
        public string BktOrdAllw;
        /// <summary>
        /// Y=Avilable,M=Not Available
        /// </summary>
        public string TSLAllw;
        /// <summary>
        /// Y=Allow,N=Not Allow
        /// </summary>
        public string AdmIntCanAllw;
        /// <summary>
        /// User ID
        /// </summary>
        public string Col1;
        /// <summary>
        /// Hardcoded company name
        /// </summary>
        public string Col2;
        /// <summary>
        /// RGreeting Message
        /// </summary>
        public string Col3;
        /// <summary>
        /// "BSE" last login exchange name -desabled
        /// </summary>
        public string Col4;
        /// <summary>
        /// "9" acceptable session ideal time  -- desabled by client
        /// </summary>
        public string Col5;
        /// <summary>
        /// Y=Allow New feature process(Order Pricing 9,10 &amp; Gtc) ,N=Not Allow
        /// </summary>
        public string NewFeatLic;
        /// <summary>
        /// For GTD, valid to maximum numbers of days
        /// </summary>
        public string GTDMxDay;
        /// <summary>
        /// For GTD, default validity is numbers of days
        /// </summary>
        public string GTDMnDay;
        /// <summary>
        /// valid name from GTD1 to GTD30
        /// </summary>
        public string GTDValidName;
        /// <summary>
        /// New Feature try limit
        /// </summary>
        public string GTDConfDet;
        /// <summary>
        /// new order numbers using internal logic (,MinNbrEqualToTenant #MaxNbrEqualToTenant )
        /// </summary>
        public string MxCliOrdNo;
        /// <summary>
        /// All Zeroes - Group ID
        /// </summary>
        public string GrpCode;
        /// <summary>
        /// Client Last Login IP address 
        /// </summary>
        public string LstLognIPAdd;
        /// <summary>
        /// "P" = Using this member Login we can modify in our CRP dropdown in Exposure
        /// "D" = Not allow to modify any thing in the exposure limit
        /// </summary>
        public string CRP;
        /// <summary>
        /// "Y" = Circular, changepservice, ltpservice, oimservice, oioservice, tradesservice, dhban
        /// </summary>
        public string News;
        /// <summary>
        ///  "N" = Not Applicable ,field no 50,Customer Funds Flag If the flag is 'Y'
        /// </summary>
        public string CFT;
        /// <summary>
        /// F&amp;O Memeber Id 
        /// </summary>
        public string PartCodeBCDX;
        /// <summary>
        /// DQP percentage (Do not place if the ending price is 10 percent more wer below the last closed price otherwise place on normal ppen mode ,
        /// value is 10
        /// </summary>
        public string DQPer;
        /// <summary>
        ///  "N" = Not Applicable
        /// </summary>
        public string GSMCat;
        /// <summary>
        ///  Entering dealer name
        /// </summary>
        public string DName;
        /// <summary>
        /// 	N = Allow transaction
        /// K = Disable newly added features
        /// M =  Disable trading
        /// </summary>
        public string ViewAllw;
        /// <summary>
        /// If user is Dealer, 
        /// Will be blank if User is Investor or branchbatchuser.
        /// </summary>
        public string ExpDay;
        /// <summary>
        /// Read through nPOA.
        /// </summary>
        public string POA;


        /// <summary>
        /// Using this account how many rows may generate in backend for each order
        /// </summary>
        public int MaxOrdSlices;
        /// <summary>
        /// BSE Memeber Id
        /// </summary>
        public string PartCodeBSE;
    }
}
