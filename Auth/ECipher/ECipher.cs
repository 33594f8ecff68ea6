/*
 * Generates one-time cipher codes and numeric password grids from rules kept as XML, stores them
 * in the database and queues an encrypted, pipe-separated message for SMS or email delivery. Each
 * generator first calls GetANDParseRulesXML. That method reads the rule XML through
 * LoadECipherRules, from the cached table or a stored procedure, and copies its values into the
 * instance fields. Every later step reads only those fields, so the parse must run before
 * formatting or sending. A generation stores the code with SendCipherToDB, logs contact details
 * with LogCipherDetails, builds the message with FormatMessage or FormatGridMessage, and queues it
 * in SendCipherToEBUZZ. AutoGenerateNumericGrid runs the grid path for each row that
 * stp_WAAutoGenerateCipherGrid returns.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using System.Messaging;
using System.Runtime.Serialization.Formatters;
using System.IO;
using System.Security.Cryptography;

using Microsoft.Practices.EnterpriseLibrary.Data;

namespace ECipher
{
    /// <summary>
    /// Holds the most recently parsed rule set as mutable instance state. One instance keeps the
    /// values of its last GetANDParseRulesXML call until the next call overwrites them. Sharing an
    /// instance across threads means sharing those fields.
    /// </summary>
    public class ECipher
    {
        /// <summary>
        /// Characters to drop from the text cipher pool, one per CEXSPCLC element, after the entity
        /// names amp, lt, gt and apos are turned into their characters. It stays null until a rule
        /// set containing XML has been parsed.
        /// </summary>
        public string[] strSplChar;
        /// <summary>
        /// Delivery channel codes from the CMODE elements, in document order. FormatMessage and
        /// FormatGridMessage map "E" to 2 and "S" to 1.
        /// </summary>
        public string[] strMode;
        private string strCLen = string.Empty;
        private string strCType = string.Empty;
        /// <summary>
        /// Parsed from CGENFLAG and exposed through CGenflag. No code in this class reads it.
        /// </summary>
        private string strCGenflag = string.Empty;
        private string strCAttempts = string.Empty;
        private string strCFailed = string.Empty;
        private string strCValidity = string.Empty;
        private string strCTime = string.Empty;
        private string strCDays = string.Empty;
        /// <summary>
        /// Number of days a scheduled grid is pushed ahead. It is added to both the stored lifetime
        /// and the validity dates when iAutoGenerateFlag is 2.
        /// </summary>
        private string strCAutoGenDays = string.Empty;
        private string strCDisclaimer = string.Empty;
        /// <summary>
        /// Channel flags derived from strMode. GetANDParseRulesXML only ever sets them to true, so
        /// on a reused instance a value set by an earlier parse or by a property setter carries
        /// over.
        /// </summary>
        private bool bEmail = false;
        private bool bSMS = false;
        private string strCPRequired = string.Empty;
        private string strCPTime = string.Empty;
        private string strCPTimerRequired = string.Empty;
        private string strCRAttempts;

        /// <summary>
        /// The properties below read and write the backing fields directly with no checks. Values
        /// assigned through them stay in force only until the next GetANDParseRulesXML call with
        /// non-empty rules overwrites them.
        /// </summary>
        public string CLen
        {
            get
            {
                return strCLen;
            }
            set
            {
                strCLen = value;
            }
        }

        public string CType
        {
            get
            {
                return strCType;
            }
            set
            {
                strCType = value;
            }
        }

        public string CGenflag
        {
            get
            {
                return strCGenflag;
            }
            set
            {
                strCGenflag = value;
            }
        }

        public string CAttempts
        {
            get
            {
                return strCAttempts;
            }
            set
            {
                strCAttempts = value;
            }
        }

        public string CFailed
        {
            get
            {
                return strCFailed;
            }
            set
            {
                strCFailed = value;
            }
        }

        public string CValidity
        {
            get
            {
                return strCValidity;
            }
            set
            {
                strCValidity = value;
            }
        }

        public string CTime
        {
            get
            {
                return strCTime;
            }
            set
            {
                strCTime = value;
            }
        }

        public string CDays
        {
            get
            {
                return strCDays;
            }
            set
            {
                strCDays = value;
            }
        }

        public string CDisclaimer
        {
            get
            {
                return strCDisclaimer;
            }
            set
            {
                strCDisclaimer = value;
            }
        }

        public bool CEmail
        {
            get
            {
                return bEmail;
            }
            set
            {
                bEmail = value;
            }
        }
        public bool CSMS
        {
            get
            {
                return bSMS;
            }
            set
            {
                bSMS = value;
            }
        }
        public string CAutoGenDays
        {
            get
            {
                return strCAutoGenDays;
            }
            set
            {
                strCAutoGenDays = value;
            }
        }
        public string CCPRequired
        {
            get
            {
                return strCPRequired;
            }
            set
            {
                strCPRequired = value;
            }
        }
        public string CCPTime
        {
            get
            {
                return strCPTime;
            }
            set
            {
                strCPTime = value;
            }
        }
        public string CCPTimerRequired
        {
            get
            {
                return strCPTimerRequired;
            }
            set
            {
                strCPTimerRequired = value;
            }
        }
        /// <summary>
        /// Filled from the CRATTEMPTS element; GetANDParseRulesXML writes it through this setter
        /// rather than the field.
        /// </summary>
        public string CRATTEMPTS
        {
            get
            {
                return strCRAttempts;
            }
            set
            {
                strCRAttempts = value;
            }
        }

        /// <summary>
        /// Returns a random value in the range [0, 1) from a cryptographic generator.
        /// </summary>
        private static double NextSecureDouble(RandomNumberGenerator rng)
        {
            // Four random bytes read as an unsigned 32-bit integer are divided by 2^32, so the
            // largest draw, 4294967295, gives 4294967295/4294967296, which is just under 1.
            // Multiplying by a length L and truncating therefore always yields an index from 0 to
            // L-1.
            byte[] bytes = new byte[4];
            rng.GetBytes(bytes);
            return BitConverter.ToUInt32(bytes, 0) / ((double)uint.MaxValue + 1.0);
        }

        /// <summary>
        /// This function generates a random ECipher password, stores it in the database
        /// and sends it to EBUZZ
        /// </summary>
        /// <param name="strUniqueId">This is the unique userid against the person or employee is
        /// identified unqiuely and stored in the database</param>
        public string GenerateRandomECipher(string strUniqueId, string strEmailID, string strMobileNo, string strUserId,string strGroupId, int iAutoGenerateFlag)
        {
            // strRetCipher holds the generated code. The returned value is built separately in
            // strSucessRetCipher.
            string strRetCipher = string.Empty;
            string strSucessRetCipher = string.Empty;
            try
            {
                // Loads the rules on every call, so a change in the cached or stored rule XML
                // takes effect on the next generation.
                GetANDParseRulesXML();

                //0-alphabet,1-number,2-alphanumeric
                if (strCType == 3.ToString())
                {
                    // Type "3" means a numeric grid. That path re-parses the rules and returns its
                    // own challenge message instead of continuing here.
                    return GenerateRandomECipherGrid(strUniqueId, strEmailID, strMobileNo, strUserId, strGroupId,iAutoGenerateFlag);
                }

                string strGenString = string.Empty;
                // Picks the character pool by type. A type other than 0, 1, 2 or 3 leaves the pool
                // empty, and the indexing below then throws, which the catch turns into "1".
                // Characters repeated in a pool are drawn proportionally more often.
                if (strCType == 2.ToString())
                    strGenString = "A1?a23b4!1C5^c6*D7d$2E9e~F1f24@G3g4H5h65I7i%J9j-6K1k2L/3l47M*5m6N7nP(1p2Q3q)9R4r5+Ss6T=t7Uu{V9vW1w:2X3x4;Y5y]6Z7{z";
                else if (strCType == 0.ToString())
                    strGenString = "AaBCcDdEeFfGgHiJjKkLMmNnoOPpQqRrSsTtUuVvWwXxYyZz";
                else if (strCType == 1.ToString())
                    strGenString = "1233211230456654456078998778900";

                //Remove the Splcial Character
                if (strCType != 1.ToString() && strSplChar[0] != "")
                {                    
                    for (int i = 0; i < strSplChar.Length; i++)
                    {
                        strGenString = strGenString.Replace(strSplChar[i], "");
                    }
                }

                RandomNumberGenerator rand = RandomNumberGenerator.Create();

                // CLen must parse as an integer. An empty or non-numeric value throws
                // FormatException and the method returns "1".
                int strCipherLen = Convert.ToInt32(strCLen);

                char[] chCipher = new char[strCipherLen];
                for (int i = 0; i < strCipherLen; i++)
                {
                    // Each position is an independent draw. For example, with a 48-character pool
                    // and a draw of 0.5, the index is (int)(48 × 0.5) = 24.
                    chCipher[i] = strGenString[(int)(strGenString.Length * NextSecureDouble(rand))];
                }

                strRetCipher = new string(chCipher);

                TDESCrypto objTDesCrypto = new TDESCrypto();

                int iTime = 0;
                string[] arrTime;
                // Validity "2" is a time of day "HH:mm" turned into seconds. For example, "01:30"
                // gives 3600 + 1800 = 5400. Validity "3" is a day count, so 2 days gives 2 × 86400
                // = 172800. Any other validity leaves iTime at 0.
                if (strCValidity == "2")
                {
                    arrTime = strCTime.Split(':');

                    int hourInSeconds = Convert.ToInt32(arrTime[0]) * 3600;
                    int minuteInSeconds = Convert.ToInt32(arrTime[1]) * 60;

                    iTime = hourInSeconds + minuteInSeconds;
                }
                else if (strCValidity == "3")
                {
                    iTime = Convert.ToInt32(strCDays) * 24 * 60 * 60;
                }

                // Delivery mode code for the log: 3 for both channels, 1 for email only, 2 for SMS
                // only. It also defaults to 1 when neither flag is set.
                int iMode = 1;
                if(bEmail && bSMS)
                {
                    iMode = 3;
                }
                else if (bEmail)
                {
                    iMode = 1;
                }
                else if (bSMS)
                {
                    iMode = 2;
                }
                // The database receives this as an integer: the day count for validity "3",
                // otherwise 0.
                string strDTValidity = string.Empty;
                if (strCValidity == "3")
                {
                    strDTValidity = strCDays;
                }
                else
                    strDTValidity = "0";

                // The DB call must come before the line below changes strDTValidity to "HH:mm",
                // which Convert.ToInt32 would reject. The validity code fills the procedure's
                // iMode position. Only the encrypted form of the code is stored. SendCipherToDB
                // rethrows, so a database failure stops the send and returns "1".
                SendCipherToDB(strUniqueId, Crypto.EncryptPassword(strRetCipher), Convert.ToInt32(strCValidity), iTime,"", iAutoGenerateFlag,Convert.ToInt32(strDTValidity)); //save in database

                // For time-based validity, the message carries the configured time text instead of
                // 0.
                if (strCValidity == "2")
                {
                    strDTValidity = strCTime;
                }

                // Runs after the insert, so the stored code exists even if logging or queueing
                // fails later.
                LogCipherDetails(strUniqueId, iMode, strEmailID, strMobileNo);
                // Date as dd-MM-yyyy and time as zero-padded HH:mm:ss from the local clock. Both
                // go into the queued message and into the returned string.
                string strCurrentDate = DateTime.Now.Date.ToString("dd-MM-yyyy");
                string strCurrentTime = DateTime.Now.Hour.ToString("00") + ":" + 
                                        DateTime.Now.Minute.ToString("00") + ":" +
                                        DateTime.Now.Second.ToString("00");

                // The unique-id field of the message is the login user id and group id joined by
                // '$'. A queue failure is rethrown from SendCipherToEBUZZ and lands in the catch
                // below.
                SendCipherToEBUZZ(strRetCipher, strMode, strCurrentDate, strCurrentTime, strUserId + '$' + strGroupId, string.Empty, string.Empty, strCValidity, strDTValidity, string.Empty, string.Empty);
                // strSucessRetCipher is still empty here, so the returned value is "|" + date +
                // "|" + time.
                strSucessRetCipher += strSucessRetCipher + "|" + strCurrentDate + "|" + strCurrentTime;
            }
            catch(Exception ex)
            {
                // Every failure collapses to the string "1", and the detail goes only to the error
                // log.
                ErrorLog.WriteLog("Cipher","LoadMsgMaster",ex.Message);
                return "1";
            }
            return strSucessRetCipher;
        }

        /// <summary>
        /// This function loads the Cipher code rules, from the cached
        /// configuration or from the database
        /// </summary>
        public DataSet LoadECipherRules()
        {
            // Starts as an empty DataSet, so a failure below returns a set with no tables instead
            // of null.
            DataSet dsECipherRules = new DataSet();
            try
            {
                // A null or row-less cache falls through to stp_GetECipherRULES. The
                // stored-procedure result is not written back to ConfigManager here.
                if (ConfigManager.ECipherRulesData == null || ConfigManager.ECipherRulesData.Rows.Count <= 0)
                {
                    Database dbWA = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);
                    dsECipherRules = dbWA.ExecuteDataSet("stp_GetECipherRULES");
                }
                else
                {
                    // Merge copies the cached table's rows into the new set, so the caller gets
                    // its own table in Tables[0].
                    dsECipherRules.Merge(ConfigManager.ECipherRulesData);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. The caller then finds no tables and
                // GetANDParseRulesXML leaves the current rule fields unchanged.
                ErrorLog.WriteLog("MsgManager", "LoadECipherRules", ex.Message);
            }
            return dsECipherRules;
        }

        /// <summary>
        /// This function sends the cipher code message to EBUZZ through the queue
        /// whichin turn is sent to the Customer by SMS/Email.
        /// </summary>
        /// <param name="strUniqueId">User id and group id of the Customer, separated by '$'</param>
        public void SendCipherToEBUZZ(string strCipherCode, string[] strMode, string strCurrentDate, string strCurrentTime,
                                      string strUniqueId, string strDays, string strLength, string strValidity, string strDTValidity,
                                      string strGridValidFrom, string strGridValidTo)
        {
            try
            {
                string strEBUZZMsg = string.Empty;
                // Chooses the layout from the instance's strCType, not from an argument. The rules
                // must therefore have been parsed on this instance before calling.
                if (strCType != "3")
                    strEBUZZMsg = FormatMessage(strCipherCode, strMode, strCurrentDate, strCurrentTime, strUniqueId, strValidity, strDTValidity);
                else
                    strEBUZZMsg = FormatGridMessage(strCipherCode, strMode, strCurrentDate, strCurrentTime, strUniqueId, strDays, strLength, strCType, strValidity, strDTValidity, strGridValidFrom, strGridValidTo);

                string strQueueHandle = ConfigManager.EBUZZ_QUEUE_PATH;
                // Opens the queue at the configured path for this single send.
                MessageQueue myq = new MessageQueue(strQueueHandle);
                myq.Formatter = new BinaryMessageFormatter(FormatterAssemblyStyle.Simple, FormatterTypeStyle.TypesWhenNeeded);
                Message mg = new Message();
                TDESCrypto ObjTDESCrypto = new TDESCrypto();
                // The message text is Triple DES encrypted with the API key, which is itself
                // stored encrypted and decrypted here first. The result string is written as ASCII
                // bytes straight into the body stream.
                mg.BodyStream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(ObjTDESCrypto.Encrypt(strEBUZZMsg, Crypto.DecryptPassword(ConfigManager.EBUZZ_API_KEY))));
                // The label tells the consumer which layout to expect: "CIPHERGRID" for grids,
                // "ECIPHER" for text codes.
                if (strCType == "3")
                    myq.Send(mg, "CIPHERGRID");
                else
                    myq.Send(mg, "ECIPHER");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Cipher.cs", "SendCipherToEBUZZ", ex.Message);
                // Rethrows after logging, so the generator's catch returns "1" even though the
                // database row was already written.
                throw;
            }
        }

        /// <summary>
        /// used to format the message to be sent to EBUZZ
        /// </summary>
        /// <param name="strCipherCode">This is the cipher code to be sent to ebuzz </param>
        /// <returns>returns the pipe separated message that is to be sent
        /// to EBUZZ</returns>
        public static string FormatMessage(string strCipherCode, string[] strCipherChannel, string strCurrentDate, string strCurrentTime, string strUniqueID, string strValidity, string strDTValidity)
        {
            StringBuilder strBldMsg = new StringBuilder();
            try
            {
                // Maps each channel to its code and joins them with '$'. For example, ["S","E"]
                // gives "1$2". Entries other than "E" or "S" add nothing but still get a
                // separator, and an empty array leaves this field empty.
                for (int i = 0; i < strCipherChannel.Length; i++)
                {
                    if (strCipherChannel[i] == "E")
                        strBldMsg.Append("2");
                    if (strCipherChannel[i] == "S")
                        strBldMsg.Append("1");
                    if (i < strCipherChannel.Length - 1)
                        strBldMsg.Append('$');

                }
                // Nine pipe-terminated fields follow the channel list: date, time, subject, code,
                // user$group, validity, validity detail, and an empty last field. An example is
                // "2|dd-MM-yyyy|HH:mm:ss|subject|code|user$group|2|01:30||".
                strBldMsg.Append('|');

                // Empty date or time values keep their field position by leaving it blank between
                // the pipes.
                if (strCurrentDate != string.Empty)
                {
                    strBldMsg.Append(strCurrentDate);
                }
                strBldMsg.Append('|');

                if (strCurrentTime != string.Empty)
                {
                    strBldMsg.Append(strCurrentTime);
                }
                strBldMsg.Append('|');

                strBldMsg.Append(ConfigManager.ECIPHER_SUBJECT);
                strBldMsg.Append('|');
                strBldMsg.Append(strCipherCode);
                strBldMsg.Append('|');
                strBldMsg.Append(strUniqueID);
                strBldMsg.Append('|');
                strBldMsg.Append(strValidity);
                strBldMsg.Append('|');
                strBldMsg.Append(strDTValidity);
                // The two final pipes leave a trailing empty field, so the consumer always sees
                // the same field count.
                strBldMsg.Append('|');
                strBldMsg.Append('|');
            }
            catch (Exception ex)
            {
                // On an exception the partly built text is still returned. With a null channel
                // array that is an empty string.
                ErrorLog.WriteLog("Cipher.cs", "FormatMessage", ex.Message);
            }
            return strBldMsg.ToString();
        }

        /// <summary>
        /// This function saves the cipher code details in the database.
        /// </summary>
        /// <param name="strUniqueId">Unique id of the user</param>
        public void SendCipherToDB(string strUniqueId, string strEncryptedCipherCode, int iMode, int iTime, string strChallenge, int iAutoGenerateFlag, int iNoOfDays)
        {
            try
            {
                // A new Database object is created per call from the WebAdmin connection string.
                Database WADB = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);
                // Argument order must match stp_InsertCipherDetails: unique id, code, mode,
                // lifetime in seconds, challenge, auto-generate flag, day count. The text cipher
                // passes an empty challenge.
                DataSet dsWA = WADB.ExecuteDataSet("stp_InsertCipherDetails", strUniqueId, strEncryptedCipherCode, iMode, iTime, strChallenge, iAutoGenerateFlag, iNoOfDays);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ECipher.cs", "SendCipherToDB", ex.Message);
                // Rethrows, unlike LogCipherDetails, so callers see insert failures.
                throw;
            }
        }

        /// <summary>
        /// This function logs the delivery mode, email id and mobile number
        /// of the cipher code in the database.
        /// </summary>
        /// <param name="strUniqueId">Unique id of the user</param>
        public void LogCipherDetails(string strUniqueId, int iMode, string strEmailId, string strMobileNo)
        {
            try
            {
                Database WADB = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);
                // Email and mobile number are trimmed and then compressed with
                // DaldeRel.GenericMethods.Compress before storage. AutoGenerateNumericGrid reads
                // them back with UnCompress.
                DataSet dsWA = WADB.ExecuteDataSet("stp_LogCipherDetails", strUniqueId, iMode, DaldeRel.GenericMethods.Compress(strEmailId.Trim()), DaldeRel.GenericMethods.Compress(strMobileNo.Trim()));
            }
            catch (Exception ex)
            {
                // Failures, including a null email or mobile number, are logged and swallowed, so
                // generation continues to the queue step.
                ErrorLog.WriteLog("Cipher.cs", "LogCipherDetails", ex.Message);
            }
        }


        /// <summary>
        /// This function Gets the Cipher code rules from the database and parses the XML
        /// into the members of this object.
        /// </summary>
        public string GetANDParseRulesXML()
        {
            // Only the first column of the first row of the first table is used as the rule XML.
            // An empty cell or missing table leaves strCipherRules empty.
            DataSet dsECipher = LoadECipherRules();//get the data           
            DataTable dtECipher = new DataTable();
            string strCipherRules = string.Empty;

            if (dsECipher != null && dsECipher.Tables.Count > 0)
            {
                dtECipher = dsECipher.Tables[0];
                if (dtECipher.Rows.Count > 0)
                {
                    if (dtECipher.Rows[0][0].ToString() != "")
                    {
                        strCipherRules = dtECipher.Rows[0][0].ToString();
                    }
                }
            }

            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities referenced
            // by the stored XML.
            doc.XmlResolver = null;
            // With no rule text nothing is assigned, and every field keeps its previous or default
            // value.
            if (strCipherRules.Length > 0)
            {
                doc.LoadXml(strCipherRules);

                // Only the first element of each tag is read. A missing tag yields null here and a
                // NullReferenceException at the InnerText read below. That exception is not caught
                // in this method and reaches the caller.
                XmlNode nodeCLen = doc.GetElementsByTagName("CLEN")[0];
                XmlNode nodeCType = doc.GetElementsByTagName("CTYPE")[0];
                XmlNode nodeCGenflag = doc.GetElementsByTagName("CGENFLAG")[0];
                XmlNode nodeCAttempts = doc.GetElementsByTagName("CATTEMPTS")[0];
                XmlNode nodeCFailed = doc.GetElementsByTagName("CFAILED")[0];
                XmlNode nodeCValidity = doc.GetElementsByTagName("CVALIDITY")[0];
                XmlNode nodeCTime = doc.GetElementsByTagName("CTIME")[0];
                XmlNode nodeCDays = doc.GetElementsByTagName("CDAYS")[0];
                XmlNode nodeCAutoGenDays = doc.GetElementsByTagName("CAUTOGENDAYS")[0];

                // Both arrays are replaced before the scalar fields are read. A throw further down
                // can therefore leave new arrays alongside older scalar values.
                strMode = new string[doc.GetElementsByTagName("CMODE").Count];
                strSplChar = new string[doc.GetElementsByTagName("CEXSPCLC").Count];

                for (int i = 0; i < doc.GetElementsByTagName("CEXSPCLC").Count; i++)
                {
                    string strSplCode = doc.GetElementsByTagName("CEXSPCLC")[i].InnerText.ToString();
                    // XML entity names are translated into the literal characters removed from the
                    // pool. For example, "amp" becomes "&". Any other text is used unchanged as
                    // the string to remove.
                    switch (strSplCode)
                    {                        
                        case "amp":
                            strSplCode = "&";
                            break;
                        case "lt":
                            strSplCode = "<";
                            break;
                        case "gt":
                            strSplCode = ">";
                            break;
                        case "apos":
                            strSplCode = "'";
                            break;
                    }

                    strSplChar[i] = strSplCode;
                }

                for (int i = 0; i < doc.GetElementsByTagName("CMODE").Count; i++)
                {
                    strMode[i] = doc.GetElementsByTagName("CMODE")[i].InnerText.ToString();
                }

                // The flags follow only the first entry and whether a second exists. ["S","E"]
                // sets both, ["E"] sets email only, and ["E","S"] sets only email.
                if (strMode.Length > 0)
                {
                    if (strMode[0] == "S")
                        bSMS = true;

                    if (strMode[0] == "E")
                        bEmail = true;

                    if (strMode.Length > 1)
                        bEmail = true;
                }

                XmlNode nodeCPR = doc.GetElementsByTagName("CCPR")[0];
                XmlNode nodeCPT = doc.GetElementsByTagName("CCP")[0];
                XmlNode nodeCTR = doc.GetElementsByTagName("CCPT")[0];
                XmlNode nodeCRATTEMPTS = doc.GetElementsByTagName("CRATTEMPTS")[0];

                // The scalar rule fields are assigned last, after every lookup above has
                // succeeded.
                strCLen = nodeCLen.InnerText.ToString();
                strCType = nodeCType.InnerText.ToString();
                strCGenflag = nodeCGenflag.InnerText.ToString();
                strCAttempts = nodeCAttempts.InnerText.ToString();
                strCFailed = nodeCFailed.InnerText.ToString();
                strCValidity = nodeCValidity.InnerText.ToString();
                strCTime = nodeCTime.InnerText.ToString();
                strCDays = nodeCDays.InnerText.ToString();
                strCPRequired = nodeCPR.InnerText.ToString();
                strCPTime = nodeCPT.InnerText.ToString();
                strCPTimerRequired = nodeCTR.InnerText.ToString();
                strCAutoGenDays = nodeCAutoGenDays.InnerText.ToString();
                CRATTEMPTS = nodeCRATTEMPTS.InnerText;
            }
            // Returns the raw rule XML, or an empty string when none was found. The generators
            // ignore this value and rely on the fields.
            return strCipherRules;
        }

        /// <summary>
        /// This function generates a random ECipher numeric grid, stores it in the database
        /// and sends it to EBUZZ
        /// </summary>
        /// <param name="strUniqueId">This is the unique userid against the person or employee is
        /// identified unqiuely and stored in the database</param>
        public string GenerateRandomECipherGrid(string strUniqueId, string strEmailID, string strMobileNo, string strUserId,string strGroupId, int iAutoGenerateFlag)
        {
            string strRetCipher = string.Empty;
            string strSucessRetCipher = string.Empty;
            try
            {
                // Re-parses on every call. AutoGenerateNumericGrid therefore reloads the rules
                // once per user.
                GetANDParseRulesXML();

                string strGenString = string.Empty;
                // Digit pool for grid cells. Digits that appear more often in this string are
                // drawn more often.
                strGenString = "12331234567802112304562345678912336777890654456078998778900";

                RandomNumberGenerator rand = RandomNumberGenerator.Create();

                int strCipherLen = Convert.ToInt32(strCLen);

                // Reused buffer for one two-digit cell; new string copies it before the next cell
                // overwrites it.
                char[] chCipher = new char[2];

                string[] strCipher = new string[strCipherLen];
                int iGenLen = strGenString.Length;
                // CLen sets the number of grid cells. Each cell is two independently drawn digits,
                // so a cell can start with 0, such as "07".
                for (int i = 0; i < Convert.ToInt32(CLen); i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        chCipher[j] = strGenString[(int)(strGenString.Length * NextSecureDouble(rand))];
                    }
                    strRetCipher = new string(chCipher);
                    strCipher[i] = strRetCipher;
                }

                // Joins the cells with commas. For example, CLen 3 gives "47,03,91," and then
                // "47,03,91" after the trailing comma is removed. With CLen 0 the result stays
                // empty.
                string strCipherWithcomma = string.Empty;
                for (int i = 0; i < Convert.ToInt32(CLen); i++)
                {
                    strCipherWithcomma += strCipher[i];
                    strCipherWithcomma += ",";
                }

                string strCommaRemovedCipher = string.Empty;
                if (strCipherWithcomma.EndsWith(","))
                    strCommaRemovedCipher = strCipherWithcomma.Remove(strCipherWithcomma.Length - 1);

                TDESCrypto objTDesCrypto = new TDESCrypto();

                // Grid lifetime is always CDays in seconds, whatever the validity type. For
                // example, 30 days gives 2592000.
                int iTime = Convert.ToInt32(strCDays) * 24 * 60 * 60;
                

                int iMode = 1;

                if (bEmail && bSMS)
                {
                    iMode = 3;
                }
                else if (bEmail)
                {
                    iMode = 1;
                }
                else if (bSMS)
                {
                    iMode = 2;
                }

                // The challenge letters are drawn using the same CLen, so they stay within the
                // first CLen letters of A–P.
                string strChallenge = GenerateChallenge(CLen);
                // A scheduled grid (flag 2) starts CAutoGenDays later, so its lifetime is extended
                // by that many days. For example, CDays 30 and CAutoGenDays 5 give 35 × 86400 =
                // 3024000 seconds.
                if(iAutoGenerateFlag == 2)
                iTime = iTime + (Convert.ToInt32(strCAutoGenDays) * 24 * 60 * 60);

                string strDTValidity = string.Empty;
                if (strCValidity == "3")
                {
                    strDTValidity = strCDays;
                }
                else
                    strDTValidity = "0";

                // The grid is stored as the comma-separated digits without the
                // Crypto.EncryptPassword step the text cipher uses. The challenge is stored with
                // it, and SendCipherToDB rethrows on failure.
                SendCipherToDB(strUniqueId, strCommaRemovedCipher, Convert.ToInt32(strCValidity), iTime,strChallenge, iAutoGenerateFlag, Convert.ToInt32(strDTValidity)); //save in database

                if (strCValidity == "2")
                {
                    strDTValidity = strCTime;
                }

                LogCipherDetails(strUniqueId, iMode, strEmailID, strMobileNo);

                string strCurrentDate = DateTime.Now.Date.ToString("dd-MM-yyyy");
                string strCurrentTime = DateTime.Now.Hour.ToString("00") + ":" +
                                        DateTime.Now.Minute.ToString("00") + ":" +
                                        DateTime.Now.Second.ToString("00");
                string strStartDate = string.Empty;
                string strEndDate = string.Empty;
                // Flag 1 makes the grid valid from today for CDays days. Any other flag shifts the
                // window by CAutoGenDays. For example, with CDays 30 and CAutoGenDays 5, the grid
                // runs from today + 5 to today + 35.
                if (iAutoGenerateFlag == 1)
                {
                    strStartDate = DateTime.Now.Date.ToString("dd-MM-yyyy");
                    strEndDate = DateTime.Now.Date.AddDays(Convert.ToInt32(strCDays)).ToString("dd-MM-yyyy");
                }
                else
                {
                    strStartDate = DateTime.Now.Date.AddDays(Convert.ToInt32(strCAutoGenDays)).ToString("dd-MM-yyyy");
                    strEndDate = DateTime.Now.Date.AddDays(Convert.ToInt32(strCDays) + Convert.ToInt32(strCAutoGenDays)).ToString("dd-MM-yyyy");
                }

                // Beyond the text-cipher fields, the grid message carries the grid length and the
                // validity window.
                SendCipherToEBUZZ(strCommaRemovedCipher, strMode, strCurrentDate, strCurrentTime, strUserId + '$' + strGroupId, strCDays, strCLen, strCValidity, strDTValidity, strStartDate, strEndDate);

                // The user-facing prompt names the challenge letters, followed by "|date|time" in
                // the same layout as the text cipher result.
                strSucessRetCipher = "Please enter corresponding numeric value for " + strChallenge + " (without space) from 2FA Password grid. ";
                strSucessRetCipher = strSucessRetCipher + "|" + strCurrentDate + "|" + strCurrentTime;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ECipher", "GenerateRandomECipherGrid", ex.Message);
                // As with the text cipher, any failure, including a database or queue error,
                // returns "1".
                return "1";
            }
            return strSucessRetCipher;
        }

        /// <summary>
        /// This function generates a random ECipher numeric grid for the given delivery
        /// modes, stores it in the database and sends it to EBUZZ
        /// </summary>
        /// <param name="strUniqueId">This is the unique userid against the person or employee is
        /// identified unqiuely and stored in the database</param>
        public string GenerateRandomECipherGridForAdmin(string strUniqueId, string strEmailID, string strMobileNo, string strUserId, string strGroupId, int iAutoGenerateFlag, bool bEmail, bool bSMS)
        {
            string strRetCipher = string.Empty;
            string strSucessRetCipher = string.Empty;
            try
            {
                // Parses the rules for length, days and validity. The delivery channels come from
                // the bEmail and bSMS parameters, which hide the same-named fields inside this
                // method.
                GetANDParseRulesXML();

                string strGenString = string.Empty;
                strGenString = "12331234567802112304562345678912336777890654456078998778900";

                RandomNumberGenerator rand = RandomNumberGenerator.Create();

                int strCipherLen = Convert.ToInt32(strCLen);

                char[] chCipher = new char[2];

                string[] strCipher = new string[strCipherLen];
                int iGenLen = strGenString.Length;
                for (int i = 0; i < Convert.ToInt32(CLen); i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        // Pauses 2 ms before each digit, so a grid of n cells waits at least 4n
                        // ms.
                        System.Threading.Thread.Sleep(2);
                        chCipher[j] = strGenString[(int)(strGenString.Length * NextSecureDouble(rand))];
                    }
                    strRetCipher = new string(chCipher);
                    strCipher[i] = strRetCipher;
                }

                string strCipherWithcomma = string.Empty;
                for (int i = 0; i < Convert.ToInt32(CLen); i++)
                {
                    strCipherWithcomma += strCipher[i];
                    strCipherWithcomma += ",";
                }

                string strCommaRemovedCipher = string.Empty;
                if (strCipherWithcomma.EndsWith(","))
                    strCommaRemovedCipher = strCipherWithcomma.Remove(strCipherWithcomma.Length - 1);

                TDESCrypto objTDesCrypto = new TDESCrypto();

                int iTime = Convert.ToInt32(strCDays) * 24 * 60 * 60;
                // Fixed length 2. With one channel the second slot stays null, and
                // FormatGridMessage then writes "2$" or "1$". With neither channel it writes just
                // "$".
                string[] arrModes = new string[2];

                int iMode = 1;

                // Both channels list SMS first, giving "1$2" in the message.
                if (bEmail && bSMS)
                {
                    iMode = 3;
                    arrModes[0] = "S";
                    arrModes[1] = "E";
                }
                else if (bEmail)
                {
                    iMode = 1;
                    arrModes[0] = "E";
                }
                else if (bSMS)
                {
                    iMode = 2;
                    arrModes[0] = "S"; 
                }

                string strChallenge = GenerateChallenge(CLen);
                if (iAutoGenerateFlag == 2)
                    iTime = iTime + (Convert.ToInt32(strCAutoGenDays) * 24 * 60 * 60);

                string strDTValidity = string.Empty;
                if (strCValidity == "3")
                {
                    strDTValidity = strCDays;
                }
                else
                    strDTValidity = "0";

                SendCipherToDB(strUniqueId, strCommaRemovedCipher, Convert.ToInt32(strCValidity), iTime,strChallenge, iAutoGenerateFlag, Convert.ToInt32(strDTValidity)); //save in database

                if (strCValidity == "2")
                {
                    strDTValidity = strCTime;
                }

                LogCipherDetails(strUniqueId, iMode, strEmailID, strMobileNo);

                string strCurrentDate = DateTime.Now.Date.ToString("dd-MM-yyyy");
                string strCurrentTime = DateTime.Now.Hour.ToString("00") + ":" +
                                        DateTime.Now.Minute.ToString("00") + ":" +
                                        DateTime.Now.Second.ToString("00");
                string strStartDate = string.Empty;
                string strEndDate = string.Empty;
                if (iAutoGenerateFlag == 1)
                {
                    strStartDate = DateTime.Now.Date.ToString("dd-MM-yyyy");
                    strEndDate = DateTime.Now.Date.AddDays(Convert.ToInt32(strCDays)).ToString("dd-MM-yyyy");
                }
                else
                {
                    strStartDate = DateTime.Now.Date.AddDays(Convert.ToInt32(strCAutoGenDays)).ToString("dd-MM-yyyy");
                    strEndDate = DateTime.Now.Date.AddDays(Convert.ToInt32(strCDays) + Convert.ToInt32(strCAutoGenDays)).ToString("dd-MM-yyyy");
                }

                // Sends the channel array built from the parameters instead of strMode. The layout
                // and label still depend on the parsed strCType.
                SendCipherToEBUZZ(strCommaRemovedCipher, arrModes, strCurrentDate, strCurrentTime, strUserId + '$' + strGroupId, strCDays, strCLen, strCValidity, strDTValidity, strStartDate, strEndDate);

                strSucessRetCipher = "Please enter corresponding numeric value for " + strChallenge + " (without space) from 2FA Password grid. ";
                strSucessRetCipher = strSucessRetCipher + "|" + strCurrentDate + "|" + strCurrentTime;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ECipher", "GenerateRandomECipherGrid", ex.Message);
                return "1";
            }
            return strSucessRetCipher;
        }

        /// <summary>
        /// This function generates the Challenge
        /// </summary>
        /// <param name="strNumericGridLen">Numeric Grid length</param>
        /// <returns>Challenge</returns>
        public static String GenerateChallenge(string strNumericGridLen)
        {
            string strRetCipher = string.Empty;
            string strGenString = string.Empty;
            strGenString = "ABCDEFGHIJKLMNOP";
            char[] chChallenge = new char[3];
            RandomNumberGenerator objRand = RandomNumberGenerator.Create();

            for (int i = 0, j = 3; i < j; i++)
            {
                // Each letter's index is the draw times the grid length, not the pool length. For
                // a length of 10, only A–J can appear.
                chChallenge[i] = strGenString[(int)(Convert.ToInt32(strNumericGridLen) * NextSecureDouble(objRand))];

                while (i == 1 && chChallenge[i] == chChallenge[0]) chChallenge[i] = strGenString[(int)(Convert.ToInt32(strNumericGridLen) * NextSecureDouble(objRand))];
                while (i == 2 && (chChallenge[i] == chChallenge[0] || chChallenge[i] == chChallenge[1])) chChallenge[i] = strGenString[(int)(Convert.ToInt32(strNumericGridLen) * NextSecureDouble(objRand))];
            }
            strRetCipher = new string(chChallenge);
            return strRetCipher;
        }

        /// <summary>
        /// used to format the grid message to be sent to EBUZZ
        /// </summary>
        /// <param name="strCipherCode">This is the comma separated grid to be sent to ebuzz </param>
        /// <returns>returns the pipe separated message that is to be sent
        /// to EBUZZ</returns>
        public static string FormatGridMessage(string strCipherCode, string[] strCipherChannel, string strCurrentDate, string strCurrentTime, string strUniqueID, string strDays, string strLength, string strCType, string strValidity, string strDTValidity, string strGridValidFrom, string strGridValidTo)
        {
            StringBuilder strBldMsg = new StringBuilder();
            try
            {
                // Channel mapping and the first eight fields match FormatMessage. The subject is
                // ECIPHER_NUM_SUBJECT instead.
                for (int i = 0; i < strCipherChannel.Length; i++)
                {
                    if (strCipherChannel[i] == "E")
                        strBldMsg.Append("2");
                    if (strCipherChannel[i] == "S")
                        strBldMsg.Append("1");
                    if (i < strCipherChannel.Length - 1)
                        strBldMsg.Append('$');

                }
                strBldMsg.Append('|');

                if (strCurrentDate != string.Empty)
                {
                    strBldMsg.Append(strCurrentDate);
                }
                strBldMsg.Append('|');

                if (strCurrentTime != string.Empty)
                {
                    strBldMsg.Append(strCurrentTime);
                }
                strBldMsg.Append('|');

                strBldMsg.Append(ConfigManager.ECIPHER_NUM_SUBJECT);
                strBldMsg.Append('|');
                strBldMsg.Append(strCipherCode);
                strBldMsg.Append('|');
                strBldMsg.Append(strUniqueID);
                strBldMsg.Append('|');
                strBldMsg.Append(strValidity);
                strBldMsg.Append('|');
                strBldMsg.Append(strDTValidity);
                // After the validity detail come the grid length (blank if empty), the valid-from
                // date and the valid-to date. The string ends without a trailing pipe, unlike
                // FormatMessage.
                strBldMsg.Append('|');
                if (strLength != string.Empty)
                {
                    strBldMsg.Append(strLength);
                }
                strBldMsg.Append('|');
                strBldMsg.Append(strGridValidFrom);
                strBldMsg.Append('|');
                strBldMsg.Append(strGridValidTo);
            }
            catch (Exception ex)
            {
                // Errors are logged under the name FormatMessage, and whatever text was built so
                // far is returned.
                ErrorLog.WriteLog("Cipher.cs", "FormatMessage", ex.Message);
            }
            return strBldMsg.ToString();
        }

        /// <summary>
        /// This function updates the challenge of the user in the database.
        /// </summary>
        /// <param name="strChallenge">The new challenge</param>
        public void UpdateChallengeToDB(string strUserId, string strGroupId, string strChallenge)
        {
            try
            {
                Database WADB = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);
                // stp_UpdateCipherChallenge takes user id, group id and the new challenge, in that
                // order. Failures are logged and swallowed, so the caller gets no signal.
                DataSet dsWA = WADB.ExecuteDataSet("stp_UpdateCipherChallenge", strUserId,strGroupId, strChallenge);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Cipher.cs", "UpdateChallengeToDB", ex.Message);
            }
        }

        /// <summary>
        /// This function Auto Generates Cipher grid if the grid time has 
        /// exceeded of that user
        /// </summary>
        public void AutoGenerateNumericGrid()
        {
            // No try block here. A rule parse failure or a bad row value throws out of this
            // method, while failures inside GenerateRandomECipherGrid only return "1" and the loop
            // continues.
            GetANDParseRulesXML();
            long lSec =0;

            string strUniqueId = string.Empty;
            string strEmailId = string.Empty;
            string strMobileNo = string.Empty;
            string strUserId = string.Empty;
            string strGroupId = string.Empty;

            if (strCType == "3")
            {
                // A setting of "0" leaves lSec at 0 for the procedure. Otherwise, for example, 5
                // days gives 432000 seconds.
                if(strCAutoGenDays != "0")
                    lSec = Convert.ToInt32(strCAutoGenDays) * 24 * 60 * 60;

                DataTable dt = GetUsersForAutoGenerate(lSec);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strUniqueId = dt.Rows[i]["sUniqueId"].ToString();
                        // Email and mobile are stored compressed as byte arrays. A DBNull value
                        // here fails the cast and throws out of the method.
                        strEmailId = DaldeRel.GenericMethods.UnCompress((byte[])dt.Rows[i]["sEmail"]);
                        strMobileNo = DaldeRel.GenericMethods.UnCompress((byte[])dt.Rows[i]["sMobileNo"]);
                        strUserId = dt.Rows[i]["sLoginUserId"].ToString();
                        strGroupId = dt.Rows[i]["sLoginGroupId"].ToString();

                        // Flag 2 schedules the new grid CAutoGenDays ahead. The returned prompt or
                        // "1" is discarded.
                        string strMsg = GenerateRandomECipherGrid(strUniqueId, strEmailId, strMobileNo, strUserId, strGroupId, 2);
                    }
                }
            }
        }

        /// <summary>
        /// This function gets the users whose cipher grid has to be auto generated
        /// </summary>
        /// <param name="lSec">Auto generation period in seconds</param>
        /// <returns>DataTable which contains the details of the users</returns>
        private DataTable GetUsersForAutoGenerate(long lSec)
        {
            DataTable objDataTable = null;

            try
            {
                Database objDB = null;
                if (objDB == null)
                    objDB = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);

                // The period in seconds is the only argument. The rows must supply sUniqueId,
                // sEmail, sMobileNo, sLoginUserId and sLoginGroupId.
                DataSet dsWatchList = objDB.ExecuteDataSet("stp_WAAutoGenerateCipherGrid", lSec);

                if (dsWatchList != null && dsWatchList.Tables.Count > 0)
                {
                    objDataTable = dsWatchList.Tables[0];
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Service.cs", "GetUsersForAutoGenerate", ex.ToString());
                // Returns null on any error, the same as when the procedure yields no tables.
                // Callers such as AutoGenerateNumericGrid check for null.
                return objDataTable;
            }
            return objDataTable;
        }

        /// <summary>
        /// This function updates the cipher grid status of the user
        /// </summary>
        /// <param name="strUniqueId">Unique id of the user</param>
        /// <returns>DataTable returned by the database</returns>
        public static DataTable UpdateCipherGridStatus(string strUniqueId)
        {
            DataTable objDataTable = null;

            try
            {
                Database objDB = null;
                if (objDB == null)
                    objDB = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);

                // Returns the first table from stp_UpdateCipherGridStatus. The result is null if
                // there is no table or the call fails.
                DataSet dsWatchList = objDB.ExecuteDataSet("stp_UpdateCipherGridStatus", strUniqueId);

                if (dsWatchList != null && dsWatchList.Tables.Count > 0)
                {
                    objDataTable = dsWatchList.Tables[0];
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Service.cs", "UpdateCipherGridStatus", ex.ToString());
                return objDataTable;
            }
            return objDataTable;
        }

        /// <summary>
        /// This function checks and returns the auto generated ciper grid
        /// </summary>
        /// <param name="strUserId">User Id of the user</param>
        /// <returns>DataTable which contains the auto generated grid of the user</returns>
        public static DataTable GetAutoGeneratedNumericGrid(string strUserId,string strGroupId)
        {
            DataTable objDataTable = null;

            try
            {
                Database objDB = null;
                if (objDB == null)
                    objDB = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);

                // Looks up by user id and group id. A null return means either no result table or
                // a logged failure.
                DataSet dsWatchList = objDB.ExecuteDataSet("stp_GetUserAutoGeneratedGrid", strUserId,strGroupId);

                if (dsWatchList != null && dsWatchList.Tables.Count > 0)
                {
                    objDataTable = dsWatchList.Tables[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Service.cs", "GetAutoGeneratedNumericGrid", ex.ToString());
                return objDataTable;
            }
            return objDataTable;
        }


 

        /// <summary>
        /// This function gives the details of the selected user details
        /// </summary>
        /// <param name="strUserIdXML">user Id XML which has the selected users</param>
        /// <returns>datatable which has the user details</returns>
        public static DataTable GetDetailsForAllSelectedUsers(string strUserIdXML)
        {
            DataTable objDataTable = null;

            try
            {
                Database objDB = null;
                if (objDB == null)
                    objDB = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);

                // The selected users are passed as one XML string to stp_GetSelectedUserDetails.
                // Null again covers both an error and an empty result set.
                DataSet dsWatchList = objDB.ExecuteDataSet("stp_GetSelectedUserDetails", strUserIdXML);

                if (dsWatchList != null && dsWatchList.Tables.Count > 0)
                {
                    objDataTable = dsWatchList.Tables[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Service.cs", "GetDetailsForAllSelectedUsers", ex.ToString());
                return objDataTable;
            }
            return objDataTable;
        }
    }


}
