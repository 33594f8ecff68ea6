/*
 * Loads two database connection strings from an encrypted data file in the application root into
 * static fields, and holds manager version constants plus a lookup of the integrated ones.
 * ReadDBConnectionStrings reads the file line by line, passes each line through Decryption, splits
 * the plain text into pipe-separated name/value pairs with Getvalues, and copies the entries named
 * ODINCONFIG and ODIN into the fields. Any failure is logged through LogWriter and rethrown.
 * SetManagerVersions has to run before the version dictionary is read, because the field
 * initializer leaves it empty.
 */
using System;
using System.Web;
using System.Text;
using System.Web.SessionState;
using System.Collections;

using System.IO;

using System.Security.Principal;
using System.Collections.Generic;


public static class CommonMethods
{

    /// <summary>
    /// Stays empty until ReadDBConnectionStrings succeeds, and also stays empty when the file has
    /// no matching entry, because Convert.ToString on the null from a missing Hashtable key returns
    /// an empty string.
    /// </summary>
    public static string ODINCONFIGConString = string.Empty;
    public static string OMConString = string.Empty;



    public static void ReadDBConnectionStrings()
    {
        System.IO.StreamReader SourceFileReader = null;
        try
        {
            System.Collections.Hashtable ht = new Hashtable();
            string strLine = "";

            // HttpContext.Current is only available during a request, so this method cannot run
            // outside one.
            SourceFileReader = new System.IO.StreamReader(HttpContext.Current.Request.PhysicalApplicationPath + "SingleConStrings.DAT");
            while (!SourceFileReader.EndOfStream)
            {
                strLine = SourceFileReader.ReadLine();
                // Each stored line is its own Base64 ciphertext, and a line that does not decode
                // makes Decryption throw, which aborts the whole load.
                strLine = Decryption(strLine);
                if (!string.IsNullOrEmpty(strLine.Trim()))
                {
                    // One decrypted line can hold several newline-separated entries, such as
                    // "ODIN|a\nODINCONFIG|b". A later duplicate name overwrites an earlier one,
                    // and an entry with no '|' throws an IndexOutOfRangeException at index 1.
                    foreach (string s in strLine.Split('\n'))
                    {
                        ht[Getvalues(s)[0]] = Getvalues(s)[1].ToString();
                    }
                }
            }

            ODINCONFIGConString = Convert.ToString(ht["ODINCONFIG"]);
            CommonMethods.OMConString = Convert.ToString(ht["ODIN"]);

        }
        catch (Exception ex)
        {
            LORVETRO.LogWriter.WriteLog("CommonMethods.cs", "ReadDBConnectionStrings", ex.ToString());
            // The bare rethrow keeps the original stack trace, and the finally block still closes
            // the reader.
            throw;
        }
        finally
        {
            if (SourceFileReader != null)
            {
                SourceFileReader.Close();
            }
        }
    }


    /// <summary>
    /// Decrypts Base64 text with DES, using the provider's default CBC mode and PKCS7 padding, and
    /// returns the result as UTF-8.
    /// </summary>
    public static string Decryption(string sDatatoDecrypt)
    {
        byte[] dec_key = { 1, 2, 3, 4, 5, 6, 7, 8 };
        byte[] dec_vect = { 1, 2, 3, 4, 5, 6, 7, 8 };

        System.Security.Cryptography.SymmetricAlgorithm sa = new System.Security.Cryptography.DESCryptoServiceProvider();
        System.Security.Cryptography.ICryptoTransform ct = sa.CreateDecryptor(dec_key, dec_vect);
        byte[] byt = Convert.FromBase64String(sDatatoDecrypt);
        System.IO.MemoryStream ms = new System.IO.MemoryStream();

        System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, ct, System.Security.Cryptography.CryptoStreamMode.Write);
        cs.Write(byt, 0, byt.Length);
        // Strips the final padding block, so it must run before ms.ToArray or the last block is
        // lost. Bad padding throws a CryptographicException here.
        cs.FlushFinalBlock();
        cs.Close();
        return System.Text.Encoding.UTF8.GetString(ms.ToArray());
    }

    /// <summary>
    /// "ODIN|x|y" yields three parts, and the caller uses only the first two, so any text after a
    /// second pipe is dropped.
    /// </summary>
    private static string[] Getvalues(string strLine)
    {
        string strvalue = strLine;
        string[] strArrayValues = strvalue.Split('|');
        return strArrayValues;

    }


    public const string C_S_MANAGER_VER_9105 = "9.1.0.5";
    public const string C_S_MANAGER_VER_9105_PLUS = "9.1.0.5+";
    public const string C_S_MANAGER_VER_9105_INTEGRATED = "9.1.0.5++";
    public const string C_S_MANAGER_VER_10000 = "10.0.0.2";
    public const string C_S_MANAGER_VER_10003 = "10.0.0.3";
    public const string C_S_MANAGER_VER_10004 = "10.0.0.4";
    public const string C_S_MANAGER_VER_10005 = "10.0.0.5";

    /// <summary>
    /// Each key equals its value.
    /// </summary>
    public static Dictionary<string, string> MANAGER_VERSION_INTEGRATED_10X_LIST = new Dictionary<string, string>();

    /// <summary>
    /// Assigns a new instance rather than clearing the old one, so code holding the old dictionary
    /// keeps its contents. Exceptions from Add are swallowed, so a duplicate key would leave the
    /// list partly filled.
    /// </summary>
    public static void SetManagerVersions()
    {
        try
        {
            MANAGER_VERSION_INTEGRATED_10X_LIST = new Dictionary<string, string>();
            MANAGER_VERSION_INTEGRATED_10X_LIST.Add(CommonMethods.C_S_MANAGER_VER_9105_INTEGRATED, CommonMethods.C_S_MANAGER_VER_9105_INTEGRATED);
            MANAGER_VERSION_INTEGRATED_10X_LIST.Add(CommonMethods.C_S_MANAGER_VER_10000, CommonMethods.C_S_MANAGER_VER_10000);
            MANAGER_VERSION_INTEGRATED_10X_LIST.Add(CommonMethods.C_S_MANAGER_VER_10003, CommonMethods.C_S_MANAGER_VER_10003);
            MANAGER_VERSION_INTEGRATED_10X_LIST.Add(CommonMethods.C_S_MANAGER_VER_10004, CommonMethods.C_S_MANAGER_VER_10004);
            MANAGER_VERSION_INTEGRATED_10X_LIST.Add(CommonMethods.C_S_MANAGER_VER_10005, CommonMethods.C_S_MANAGER_VER_10005);
        }
        catch (Exception)
        {
        }
    }
}
