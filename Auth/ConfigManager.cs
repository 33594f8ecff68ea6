/*
 * Loads the application settings at startup: PopulateConfigParamsFromDB first reads an encrypted
 * file of named connection strings to build WEBADMIN_CONN_STRING, then runs a stored procedure and
 * copies named parameter rows into public static fields. Each line of that file is Base64 text
 * that Decrypting turns back into one or more name|value entries, and Encrypting produces text in
 * the same form. GetConfigParamValue looks parameters up in the table kept by the load, so it
 * works only after that table has been set. Failures are logged, not thrown, leaving fields at
 * their earlier values.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Cryptography;

public class ConfigManager
{
    /// <summary>
    /// Empty until ReadConnectionStrings runs; the database calls here and in MsgMaster depend on
    /// it.
    /// </summary>
    public static string WEBADMIN_CONN_STRING = string.Empty;

    public static string ATOM_SERVICE_URL = string.Empty;
    public static string FAILED_LOGIN_ATTEMPTS = string.Empty;
    public static string SOAP_VERSION_NO = string.Empty;
    public static string TIMEINTERVAL_OTP_CHECK_MIN = string.Empty;
    public static string VERISIGN_CERTIFICATE_FILE_PASSWORD = string.Empty;
    public static string VERISIGN_CERTIFICATE_FILE_PATH = string.Empty;
    public static string VERISIGN_CLIENT_URL = string.Empty;
    public static string VERISIGN_ISSUER_URL = string.Empty;
    public static string VERISIGN_MGMT_PREFIX = string.Empty;
    public static string VERISIGN_VAL_PREFIX = string.Empty;
    public static string VERISIGN_VERSION_NO = string.Empty;
    public static string EBUZZ_QUEUE_PATH = string.Empty;
    public static string EBUZZ_API_KEY = string.Empty;

    //ECIPHER_KEYS AND VALUES
    public static string ECIPHER_SUBJECT = string.Empty;
    public static string ECIPHER_NUM_SUBJECT = string.Empty;

    //NUMERICGRID_KEYS_VALUES
    public static int NUMERICGRID_CACHE_EXPIRY = 0;
    public static string NUMERICGRID_AUTOGENERATION_ALLOWED = "OFF";
    public static DataTable ECipherRulesData = new DataTable();
    public static DataTable UserPTNType = new DataTable();

    /// <summary>
    /// Set to the first result table of stp_GetApplicationParamsAuth and read by every
    /// GetConfigParamValue call.
    /// </summary>
    private static DataTable dtConfigParams = null;

    private static void ReadConnectionStrings(string configPath)
    {
        StreamReader objReader = null;

        try
        {
            string sLine = "";
            Hashtable arrText = new Hashtable();
            objReader = new StreamReader(configPath);


            while (!objReader.EndOfStream)
            {
                sLine = objReader.ReadLine();
                // Each line is decrypted before the blank check, and the plain text may hold
                // several entries split by newlines.
                sLine = Decrypting(sLine);
                if (!string.IsNullOrEmpty(sLine.Trim()))
                {
                    string[] sArrConnTypes = sLine.Split('\n');
                    for (int cnt = 0; cnt < sArrConnTypes.Length; cnt++)
                        arrText[Getvalues(sArrConnTypes[cnt])[0]] = Getvalues(sArrConnTypes[cnt])[1].ToString();
                }
            }
            // For example, the entry WEBADMIN|Server=a;Database=b gives Server=a;Database=b;Min
            // Pool Size=25; Max Pool Size=100;. A missing WEBADMIN entry throws here and the field
            // stays empty.
            WEBADMIN_CONN_STRING = arrText["WEBADMIN"].ToString() + ";Min Pool Size=25; Max Pool Size=100;";
        }
        catch (Exception ex)
        {          
            ErrorLog.WriteLog("ConfigManager.cs", "ReadConnectionStrings", ex.Message);
        }
        finally
        {
            if (objReader != null)
                objReader.Close();
        }
    }

    
    private static string[] Getvalues(String strLine)
    {
        string[] stringval;
        stringval = (strLine).Split('|');
        return stringval;
    }

    public static void PopulateConfigParamsFromDB(string strConfigPath)
    {
        try
        {
            // Must come first, because the database connection below is built from the string it
            // sets.
            ReadConnectionStrings(strConfigPath);
            Database database = DatabaseFactory.CreateDatabase(WEBADMIN_CONN_STRING, true);
            DataSet dsReturn = database.ExecuteDataSet(CommandType.StoredProcedure, "stp_GetApplicationParamsAuth");
            // With no rows returned, every field keeps its previous value.
            if (dsReturn != null && dsReturn.Tables.Count > 0 && dsReturn.Tables[0].Rows.Count > 0)
            {
                dtConfigParams = dsReturn.Tables[0];

                ATOM_SERVICE_URL = GetConfigParamValue("ATOM_SERVICE_URL");
                FAILED_LOGIN_ATTEMPTS = GetConfigParamValue("FAILED_LOGIN_ATTEMPTS");
                SOAP_VERSION_NO = GetConfigParamValue("SOAP_VERSION_NO");
                TIMEINTERVAL_OTP_CHECK_MIN = GetConfigParamValue("TIMEINTERVAL_OTP_CHECK_MIN");
                VERISIGN_CERTIFICATE_FILE_PASSWORD = GetConfigParamValue("VERISIGN_CERTIFICATE_FILE_PASSWORD");
                VERISIGN_CERTIFICATE_FILE_PATH = GetConfigParamValue("VERISIGN_CERTIFICATE_FILE_PATH");
                VERISIGN_CLIENT_URL = GetConfigParamValue("VERISIGN_CLIENT_URL");
                VERISIGN_ISSUER_URL = GetConfigParamValue("VERISIGN_ISSUER_URL");
                VERISIGN_MGMT_PREFIX = GetConfigParamValue("VERISIGN_MGMT_PREFIX");
                VERISIGN_VAL_PREFIX = GetConfigParamValue("VERISIGN_VAL_PREFIX");
                VERISIGN_VERSION_NO = GetConfigParamValue("VERISIGN_VERSION_NO");
                EBUZZ_QUEUE_PATH = GetConfigParamValue("EBUZZ_QUEUE_PATH");
                EBUZZ_API_KEY = GetConfigParamValue("EBUZZ_API_KEY");

                //ECIPHER
                ECIPHER_SUBJECT = GetConfigParamValue("ECIPHER_SUBJECT_GENERAL");
                ECIPHER_NUM_SUBJECT = GetConfigParamValue("ECIPHER_SUBJECT_NUMERIC");

                //NUMERICGRID
                NUMERICGRID_CACHE_EXPIRY = Convert.ToInt32(GetConfigParamValue("NUMERICGRID_CACHE_EXPIRY"));
                NUMERICGRID_AUTOGENERATION_ALLOWED = GetConfigParamValue("NUMERICGRID_AUTOGENERATE_ALLOWED");
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("ConfigManager.cs", "PopulateConfigParamsFromDB", ex.Message);
        }
    }

    public static string Encrypting(string sDatatoEncrypt)
    {
        // The key and IV are the same eight bytes, and Decrypting must use the same bytes to
        // reverse the output.
        byte[] s = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
        byte[] t = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };

        SymmetricAlgorithm sa = new DESCryptoServiceProvider();
        ICryptoTransform ct = sa.CreateEncryptor(s, t);
        byte[] byt = Encoding.UTF8.GetBytes(sDatatoEncrypt);
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
        cs.Write(byt, 0, byt.Length);
        cs.FlushFinalBlock();
        cs.Close();
        // DES with the default PKCS7 padding rounds the UTF-8 bytes up to the next multiple of
        // eight: 5 bytes give one 8-byte block and 12 Base64 characters, while 8 bytes get a full
        // padding block, giving 16 bytes and 24 characters.
        return Convert.ToBase64String(ms.ToArray());
    }

    public static string Decrypting(string sDatatoDecrypt)
    {
        byte[] s = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
        byte[] t = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
        SymmetricAlgorithm sa = new DESCryptoServiceProvider();
        ICryptoTransform ct = sa.CreateDecryptor(s, t);
        // Input that is not valid Base64 throws FormatException here; nothing in this method
        // catches errors, so they reach the caller.
        byte[] byt = Convert.FromBase64String(sDatatoDecrypt);
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
        cs.Write(byt, 0, byt.Length);
        cs.FlushFinalBlock();
        cs.Close();
        return Encoding.UTF8.GetString(ms.ToArray());
    }

    /// <summary>
    /// Gets the value of config param
    /// </summary>
    private static string GetConfigParamValue(string strKey)
    {
        string strConfigParamValue = string.Empty;
        DataView dvConfigParam = dtConfigParams.DefaultView;
        // Setting RowFilter changes the shared default view of dtConfigParams, which keeps the
        // filter of the last lookup; only the first matching row is read.
        dvConfigParam.RowFilter = "sParamName = \'" + strKey + "\'";
        IEnumerator ieProductTypes = dvConfigParam.GetEnumerator();
        if (ieProductTypes.MoveNext())
        {
            DataRowView dtRowConfigParam = (DataRowView)ieProductTypes.Current;
            strConfigParamValue = dtRowConfigParam.Row["sParamValue"].ToString();
        }
        else
        {
            ErrorLog.WriteLog("ConfigManager.cs", "GetConfigParamValue", "Key Not Found = " + strKey);
        }
        return strConfigParamValue;
    }
}
