/*
 * Builds fixed-layout binary collateral quantity messages, sends them, and runs a few lookups
 * against the ODIN and web admin databases. Callers set the public properties first, then call
 * SendDataToOMS. It opens one queue writer and, for each venue whose change flag is set, has
 * GenerateDPBytes build a message carrying that venue's quantity under a fixed order-number code.
 * GenerateDPBytes reads the properties at call time, packs them into an inner payload and appends
 * it after an outer header. The database helpers are independent: each builds its own Database
 * from a connection name and returns a fallback value on error.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Net.Sockets;

using Microsoft.Practices.EnterpriseLibrary.Data;

using DaldeRel;
using MSMQHandler;

namespace IxtaRix
{
    public class CollateralQtyModification
    {
        #region Collateral QTY Modification

        public CollateralQtyModification()
        {

        }
        #region Private Variables

        /// <summary>
        /// String fields start as null, except strIndicator. GenerateDPBytes throws on any null
        /// string it encodes. ManagerId, AlphaChar, TimeStamp1, DealerCode, DealerId, GroupId,
        /// ISIN, BenificiaryId, InitiatorId and ErrorString must therefore all be set before
        /// sending.
        /// </summary>
        private string strDealerCode;
        private string strDealerId;
        private string strGroupId;
        private string strISIN;
        private string strBenificiaryId;
        private string strInitiatorId;
        private string strInitiatorCode;
        private string strAlphaChar;
        private string strTimeStamp1;
        private string strErrorString;
        private string strManagerId;

        /// <summary>
        /// Inside GenerateDPBytes, locals of the same names hide iMsgCode and iMsgLength. The outer
        /// header therefore always carries 30007 and 1173, while MsgCode and MsgLength reach only
        /// the inner payload.
        /// </summary>
        private int iMsgCode;
        private int iErrorCode;
        private int iErrorCode1;
        private int iMsgLength;
        /// <summary>
        /// Per-venue quantities. Each one is sent only when its matching flag below is true, and it
        /// is written as an Int64 into a 4-byte slot.
        /// </summary>
        private int iDPNewCollQty;
        private int iPOOLNewCollQty;
        private int iNSENewCollQty;
        private int iBSENewCollQty;
        private int iMCXSXNewCollQty;
        private int iDSENewCollQty;

        /// <summary>
        /// These flags choose which venues SendDataToOMS sends. With all of them false, no message
        /// is written, yet the send still reports success.
        /// </summary>
        private bool bDPNewCollChg;
        private bool bPOOLNewCollChg;
        private bool bNSENewCollChg;
        private bool bBSENewCollChg;
        private bool bMCXSXNewCollChg;
        private bool bDSENewCollChg;
        #endregion
        #region Properties

        public string DealerCode
        {
            get { return strDealerCode; }
            set { strDealerCode = value; }
        }
        public string DealerId
        {
            get { return strDealerId; }
            set { strDealerId = value; }
        }
        public string GroupId
        {
            get { return strGroupId; }
            set { strGroupId = value; }
        }
        public string ISIN
        {
            get { return strISIN; }
            set { strISIN = value; }
        }
        public string BenificiaryId
        {
            get { return strBenificiaryId; }
            set { strBenificiaryId = value; }
        }
        public string InitiatorId
        {
            get { return strInitiatorId; }
            set { strInitiatorId = value; }
        }

        /// <summary>
        /// Parsed with Convert.ToInt32 for the from/to user slot: null gives 0 and non-numeric text
        /// throws, which makes the send fail.
        /// </summary>
        public string InitiatorCode
        {
            get { return strInitiatorCode; }
            set { strInitiatorCode = value; }
        }
        public string AlphaChar
        {
            get { return strAlphaChar; }
            set { strAlphaChar = value; }
        }

        /// <summary>
        /// Copied as ASCII into a 9-byte slot in both the header and the payload. Longer text
        /// spills into the next slot and is overwritten there.
        /// </summary>
        public string TimeStamp1
        {
            get { return strTimeStamp1; }
            set { strTimeStamp1 = value; }
        }
        /// <summary>
        /// Fills a 1024-byte slot at payload offset 118 (120 when widened). Text longer than 1052
        /// bytes overruns the payload, and BlockCopy throws.
        /// </summary>
        public string ErrorString
        {
            get { return strErrorString; }
            set { strErrorString = value; }
        }
        public string ManagerId
        {
            get { return strManagerId; }
            set { strManagerId = value; }
        }
        public int MsgCode
        {
            get { return iMsgCode; }
            set { iMsgCode = value; }
        }
        public int ErrorCode
        {
            get { return iErrorCode; }
            set { iErrorCode = value; }
        }
        public int ErrorCode1
        {
            get { return iErrorCode1; }
            set { iErrorCode1 = value; }
        }
        public int MsgLength
        {
            get { return iMsgLength; }
            set { iMsgLength = value; }
        }
        public int DPNewCollQty
        {
            get { return iDPNewCollQty; }
            set { iDPNewCollQty = value; }
        }
        public int POOLNewCollQty
        {
            get { return iPOOLNewCollQty; }
            set { iPOOLNewCollQty = value; }
        }
        public int NSENewCollQty
        {
            get { return iNSENewCollQty; }
            set { iNSENewCollQty = value; }
        }
        public int BSENewCollQty
        {
            get { return iBSENewCollQty; }
            set { iBSENewCollQty = value; }
        }
        public int MCXSXNewCollQty
        {
            get { return iMCXSXNewCollQty; }
            set { iMCXSXNewCollQty = value; }
        }
        public int DSENewCollQty
        {
            get { return iDSENewCollQty; }
            set { iDSENewCollQty = value; }
        }

        public bool IsDPCollChange
        {
            get { return bDPNewCollChg; }
            set { bDPNewCollChg = value; }
        }
        public bool IsPOOLCollChange
        {
            get { return bPOOLNewCollChg; }
            set { bPOOLNewCollChg = value; }
        }
        public bool IsNSECollChange
        {
            get { return bNSENewCollChg; }
            set { bNSENewCollChg = value; }
        }
        public bool IsBSECollChange
        {
            get { return bBSENewCollChg; }
            set { bBSENewCollChg = value; }
        }
        public bool IsMCXSXCollChange
        {
            get { return bMCXSXNewCollChg; }
            set { bMCXSXNewCollChg = value; }
        }
        public bool IsDSECollChange
        {
            get { return bDSENewCollChg; }
            set { bDSENewCollChg = value; }
        }
        /// <summary>
        /// Written as a 4-byte integer at payload offset 1146 (1148 when widened).
        /// </summary>
        private int iCVFValue = 0;
        public int CVFValue
        {
            get { return iCVFValue; }
            set { iCVFValue = value; }
        }
        /// <summary>
        /// Written as the 8 raw bytes of the double, not as text.
        /// </summary>
        private double dblBuyPrice = 0;
        public double BuyPrice
        {
            get { return dblBuyPrice; }
            set { dblBuyPrice = value; }
        }
        /// <summary>
        /// Defaults to empty, unlike the other strings, so it may be left unset; it occupies a
        /// 2-byte slot.
        /// </summary>
        private string strIndicator = "";
        public string Indicator
        {
            get { return strIndicator; }
            set { strIndicator = value; }
        }
        #endregion


        #region Methods

        /// <summary>
        /// This method will fetch the DP details from ODIN DB
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strODINConnectionString"></param>
        /// <returns></returns>
        public DataTable GetODINDPDetails(string strUserId, string strGroupId, string strODINConnectionString)
        {
            DataTable dtAllDPDetails = new DataTable();

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnectionString, true);
                // The first argument is an empty string, and the values bind by position. Any
                // failure, including a result with no tables, is logged and returns null rather
                // than the empty table created above.
                dtAllDPDetails = dbODIN.ExecuteDataSet("stp_GetODINDPGatewayDetails", "", strUserId, strGroupId).Tables[0];
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("CollateralQtyModification.cs", "GetODINDPDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);

                return null;
            }

            return dtAllDPDetails;
        }


        /// <summary>
        /// This method will send Collateral QTY modification details to OMS
        /// </summary>
        /// <param name="strQueuePath"></param>
        /// <param name="strManagerVersion"></param>
        /// <returns></returns>
        public bool SendDataToOMS(string strQueuePath, string strManagerVersion)
        {
            try
            {
                // One writer serves every message sent in this call.
                OrdrEQueuewriter objOrdrEQueuewriter = new OrdrEQueuewriter(strQueuePath, MessageFormat.Binary, 0);

                // Venues are tried in a fixed order, each with its own code passed to
                // GenerateDPBytes as the order number: DP 1, POOL 4, NSE 6, BSE 7, MCXSX 9, DSE 8.
                if (IsDPCollChange)
                {
                    byte[] buffer = GenerateDPBytes("1", DPNewCollQty, strManagerVersion);
                    objOrdrEQueuewriter.WriteMessage(buffer);
                }
                if (IsPOOLCollChange)
                {
                    byte[] buffer = GenerateDPBytes("4", POOLNewCollQty, strManagerVersion);
                    objOrdrEQueuewriter.WriteMessage(buffer);
                }
                if (IsNSECollChange)
                {
                    byte[] buffer = GenerateDPBytes("6", NSENewCollQty, strManagerVersion);
                    objOrdrEQueuewriter.WriteMessage(buffer);
                }
                if (IsBSECollChange)
                {
                    byte[] buffer = GenerateDPBytes("7", BSENewCollQty, strManagerVersion);
                    objOrdrEQueuewriter.WriteMessage(buffer);
                }
                if (IsMCXSXCollChange)
                {
                    byte[] buffer = GenerateDPBytes("9", MCXSXNewCollQty, strManagerVersion);
                    objOrdrEQueuewriter.WriteMessage(buffer);
                }
                if (IsDSECollChange)
                {
                    byte[] buffer = GenerateDPBytes("8", DSENewCollQty, strManagerVersion);
                    objOrdrEQueuewriter.WriteMessage(buffer);
                }
              
                


                return true;
            }
            catch (Exception exp)
            {
                // A failure part way through leaves any messages already written in place. The
                // caller only sees false and cannot tell how many went out.
                ErrorLog.WriteLog("CollateralQtyModification.cs", "SendDataToOMS", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);

                return false;
            }
        }

        /// <summary>
        /// This method will generate byte array for OMS
        /// </summary>
        /// <param name="strReplace"></param>
        /// <param name="iCollateralQty"></param>
        /// <param name="strManagerVersion"></param>
        /// <returns></returns>
        private byte[] GenerateDPBytes(string strReplace, int iCollateralQty, string strManagerVersion)
        {
            byte[] buffer = null;
            byte[] bufferToEncrypt = null;

            try
            {
                // The locals strDealerCode and strInitiatorCode hide the fields of the same names.
                // They stay empty and fill two filler slots, unlike the DealerCode and
                // InitiatorCode properties used elsewhere.
                int iTranscode = 0;
                int iMsgCode = 30007;       
                int iMsgLength = 1173;
                string strFiller = "";
                string strFiller1 = "";
                string strDealerCode = "";
                string strInitiatorCode = "";
                string filler137 = "Y";

                int Managerversio = 0;

                // Manager versions in the integrated list widen the from/to user slot by 2 bytes,
                // in both the header and the payload, which shifts every later field.
                if (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                    Managerversio = 2;

                int iEncryptedLength = 1173 + Managerversio;


                // Without widening the payload is 1170 bytes and the whole message 1247; with
                // widening they are 1172 and 1251. ilenzip is 1160 or 1162.
                int ilenzip = 1146 + Managerversio + 14;
                buffer = new byte[1233 + Managerversio + Managerversio + 14];
                bufferToEncrypt = new byte[1156 + Managerversio + 14];

                // BitConverter yields 4-byte arrays for Int32 and 8-byte arrays for Int64 and
                // double, in host byte order. On little-endian hosts, a value under 65536 keeps
                // its meaning when only the first 2 bytes of a slot survive.
                byte[] mtc = BitConverter.GetBytes(Convert.ToInt32(iMsgCode));   //  message code
                byte[] mlenenc = BitConverter.GetBytes(Convert.ToInt32(iMsgLength));   //  message length
                byte[] mlenzip = BitConverter.GetBytes(Convert.ToInt32(iEncryptedLength));
                byte[] seqno = BitConverter.GetBytes(Convert.ToInt32(iTranscode));  //  transaction code

                byte[] managerId = System.Text.Encoding.ASCII.GetBytes(ManagerId);  //  manager id
                // strReplace is the venue code from SendDataToOMS; a non-numeric value throws
                // FormatException.
                byte[] Orderid = BitConverter.GetBytes(Convert.ToInt64(strReplace));    //   order number
                byte[] alphachar = System.Text.Encoding.ASCII.GetBytes(AlphaChar);  //  2AA
                byte[] messagecode = BitConverter.GetBytes(Convert.ToInt32(MsgCode));   //2023 - new collateral,2041 - collateral modify
                byte[] errorcode = BitConverter.GetBytes(Convert.ToInt32(ErrorCode));   //2067 -delete collateral
                byte[] timestamp1 = System.Text.Encoding.ASCII.GetBytes(TimeStamp1);    //13:15:20:210
                byte[] messagelength = BitConverter.GetBytes(Convert.ToInt32(MsgLength));   //should be same as mlenzip value



                byte[] fromtouserId = BitConverter.GetBytes(Convert.ToInt32(InitiatorCode));  //transition code


                byte[] dealercodes = System.Text.Encoding.ASCII.GetBytes(DealerCode);  //Dealer code    // branchid, dealerid


                byte[] dealerid = System.Text.Encoding.ASCII.GetBytes(DealerId);   //    dealerid, userid


                byte[] grpid = System.Text.Encoding.ASCII.GetBytes(GroupId); //  group id


                byte[] isn = System.Text.Encoding.ASCII.GetBytes(ISIN);      //security code ISIN  LGTY001F1010


                byte[] broken = System.Text.Encoding.ASCII.GetBytes(BenificiaryId);  //beneficiary id


                byte[] bro = System.Text.Encoding.ASCII.GetBytes(InitiatorId);   //   initiator id


                byte[] fillr = System.Text.Encoding.ASCII.GetBytes(strFiller);  //FIller


                byte[] order = BitConverter.GetBytes(Convert.ToInt64(iCollateralQty));   //   collateral qty



                byte[] fillrr = System.Text.Encoding.ASCII.GetBytes(strFiller1);   //  filler



                byte[] buybrokcom = System.Text.Encoding.ASCII.GetBytes(strDealerCode);  //  filler



                byte[] ress = BitConverter.GetBytes(Convert.ToInt32(ErrorCode1));    //   error code1



                byte[] errstr =System.Text.Encoding.ASCII.GetBytes(ErrorString); //  error string




                byte[] fill = System.Text.Encoding.ASCII.GetBytes(strInitiatorCode);   //   filler




                byte[] instminqty = BitConverter.GetBytes(Convert.ToInt32(ilenzip));  //  msg length (
                                                                //unencrypted data-encrypted data-len+len+null(start from product id))

                byte[] cdsal = BitConverter.GetBytes(Convert.ToInt32(CVFValue));


                byte[] buybrokrate = BitConverter.GetBytes(BuyPrice);

                byte[] indicator = System.Text.Encoding.ASCII.GetBytes(Indicator);  //  indicator

                byte[] filt = System.Text.Encoding.ASCII.GetBytes(filler137);    //  Y,N for MCXSX/NSE



                // Each copy writes the source's full length, while index advances only by the slot
                // width. An oversized source spills into the next slot and is overwritten wherever
                // the next copy writes, so the copy order matters. Empty strings write nothing, so
                // the quantity's upper four bytes stay in the empty filler slot after it.
                int index = 0;
                // Payload offsets without widening: order number 0, alpha 4, message code 7, error
                // code 9, timestamp 11, length 20, from/to user 22. Every later field starts 2
                // bytes further on when widened.
                Buffer.BlockCopy(Orderid, 0, bufferToEncrypt, index,Orderid.Length );
                index += 4;

                Buffer.BlockCopy(alphachar, 0, bufferToEncrypt, index, alphachar.Length);
                index += 3; //2AA

                Buffer.BlockCopy(messagecode, 0, bufferToEncrypt, index, messagecode.Length);
                index += 2; //2023 - new collateral,2041 - collateral modify

                Buffer.BlockCopy(errorcode, 0, bufferToEncrypt, index, errorcode.Length);
                index += 2; //2067 - delete collateral

                Buffer.BlockCopy(timestamp1, 0, bufferToEncrypt, index, timestamp1.Length);
                index += 9; //13:15:20:210

                Buffer.BlockCopy(messagelength, 0, bufferToEncrypt, index, messagelength.Length);
                index += 2; //should be same as mlenzip value

                Buffer.BlockCopy(fromtouserId, 0, bufferToEncrypt, index, fromtouserId.Length);
                index += 2+Managerversio; //transition code

                // Dealer code 24, dealer id 30, group 46, ISIN 62, beneficiary 76, initiator 85
                // (each +2 when widened).
                Buffer.BlockCopy(dealercodes, 0, bufferToEncrypt, index, dealercodes.Length);
                index += 6; //Dealer code


                Buffer.BlockCopy(dealerid, 0, bufferToEncrypt, index, dealerid.Length);
                index += 16; // dealerid, userid

                Buffer.BlockCopy(grpid, 0, bufferToEncrypt, index, grpid.Length);
                index += 16; //  group id

                Buffer.BlockCopy(isn, 0, bufferToEncrypt, index, isn.Length);
                index += 14; //security code ISIN  LGTY001F1010

                Buffer.BlockCopy(broken, 0, bufferToEncrypt, index, broken.Length);
                index += 9; //beneficiary id

                

                Buffer.BlockCopy(bro, 0, bufferToEncrypt, index, bro.Length);
                index += 11; //   initiator id

                Buffer.BlockCopy(fillr, 0, bufferToEncrypt, index, fillr.Length);
                index += 4;   //FIller

                // Quantity 100, error code1 116, error string 118, CVF 1146, buy price 1150,
                // indicator 1158 and the "Y" flag 1160 (each +2 when widened).
                Buffer.BlockCopy(order, 0, bufferToEncrypt, index, order.Length);
                index += 4; //   collateral qty

                Buffer.BlockCopy(fillrr, 0, bufferToEncrypt, index, fillrr.Length);
                index += 8;  //  filler

                Buffer.BlockCopy(buybrokcom, 0, bufferToEncrypt, index, buybrokcom.Length);
                index += 4; //  filler

                Buffer.BlockCopy(ress, 0, bufferToEncrypt, index, ress.Length);
                index += 2; //   error code1

                Buffer.BlockCopy(errstr, 0, bufferToEncrypt, index, errstr.Length);
                index += 1024; //  error string

                Buffer.BlockCopy(fill, 0, bufferToEncrypt, index, fill.Length);
                index += 4; //   filler

                Buffer.BlockCopy(cdsal, 0, bufferToEncrypt, index, cdsal.Length);
                index += 4;   //   dbuyminqty for exctymixe iReserved

                Buffer.BlockCopy(buybrokrate, 0, bufferToEncrypt, index, buybrokrate.Length);
                index += 8; //  buyprice

                Buffer.BlockCopy(indicator, 0, bufferToEncrypt, index, indicator.Length);
                index += 2; //  indicator

                // The final flag byte sits at the offset equal to ilenzip, leaving 9 trailing zero
                // bytes in the payload.
                Buffer.BlockCopy(filt, 0, bufferToEncrypt, index, filt.Length);

                

                // Header offsets: manager id 0 (50 bytes), order number 50, alpha 54, message code
                // 57, transaction code 59, timestamp 61, length 70, from/to user 72, ilenzip 74,
                // payload 76. With widening, ilenzip moves to 76 and the payload to 78.
                index = 0;

                Buffer.BlockCopy(managerId, 0, buffer, index, managerId.Length);
                index += 50; //  manager id

                Buffer.BlockCopy(Orderid, 0, buffer, index, Orderid.Length);
                index += 4;   //  trade no



                Buffer.BlockCopy(alphachar, 0, buffer, index, alphachar.Length);
                index += 3;   //  alpha char

                Buffer.BlockCopy(mtc, 0, buffer, index, mtc.Length);
                index += 2; //  message code

                Buffer.BlockCopy(seqno, 0, buffer, index, seqno.Length);
                index += 2;  //  transaction code

                Buffer.BlockCopy(timestamp1, 0, buffer, index, timestamp1.Length);

                index += 9;   //13:15:20:210

                Buffer.BlockCopy(mlenenc, 0, buffer, index, mlenenc.Length);

                index += 2;  //  message length

                Buffer.BlockCopy(fromtouserId, 0, buffer, index, fromtouserId.Length);

                index += 2+Managerversio;

                Buffer.BlockCopy(instminqty, 0, buffer, index, instminqty.Length);

                index += 2;

                // The payload fills the rest of the buffer, leaving one trailing zero byte either
                // way.
                Buffer.BlockCopy(bufferToEncrypt, 0, buffer, index, bufferToEncrypt.Length);

            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("CollateralQtyModification.cs", "GenerateDPBytes", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                // Errors are logged and rethrown, so SendDataToOMS stops at the first message that
                // cannot be built.
                throw;
            }

            return buffer;
        }

        /// <summary>
        /// This method gets the Collateral blocking logic in WebAdmin
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <returns></returns>
        public int GetCollateralBlockLogic(string strODINConnection)
        {
            int iResult = 0;

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                object objScalar = dbODIN.ExecuteScalar("stp_GetCollBlockLogic");

                // A null scalar converts to 0, and a database null or non-numeric value throws.
                // Any failure also returns 0, so a result of 0 does not show whether the lookup
                // failed or the stored value is 0.
                iResult = Convert.ToInt32(objScalar);
            }
            catch (Exception exp)
            {
                ErrorLog.WriteLog("CollateralQtyModification.cs", "GetCollateralBlockLogic", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
            }

            return iResult;
        }

        /// <summary>
        /// This method gets the Dealer ID
        /// </summary>
        /// <param name="strWebAdminConnection"></param>
        /// <param name="strpManagerIp"></param>
        /// <returns></returns>
        public string GetPGDealerID(string strWebAdminConnection, string strpManagerIp)
        {
            string strResult = "";
            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strWebAdminConnection, true);
                object objScalar = dbODIN.ExecuteScalar("stp_GetManagerDealerID",strpManagerIp);

                // Convert.ToString turns both null and a database null into an empty string, which
                // is also what errors return.
                strResult = Convert.ToString(objScalar);
            }
            catch (Exception exp)
            {
                // Failures here are logged under the GetCollateralBlockLogic label.
                ErrorLog.WriteLog("CollateralQtyModification.cs", "GetCollateralBlockLogic", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
            }

            return strResult;
        }
        #endregion //Methods

        #endregion
    }
}
