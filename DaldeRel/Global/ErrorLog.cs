/*
 * Writes error and information entries through log4net. There are three logger names: "File" for
 * text entries, "DBLog" for database entries and "EmailLog" for mail. The static constructor loads
 * the log4net configuration from the application config file once, before any member is used.
 * ServerName is shared by every writer and is set through GetServerName. The WriteLog overloads
 * are the entry points the pages use, and both go to the file logger.
 */
using System;
using System.Diagnostics;
using System.Configuration;

/// <summary>
/// Summary description for ErrorLog.
/// This class will record all the exception in a log file in a particular folder 
/// or make the entry in the table
/// </summary>
public class ErrorLog
{

    /// <summary>
    /// Empty until GetServerName is called; every entry written before then shows an empty server
    /// value.
    /// </summary>
    public static string ServerName;

    // Initialize static members
    static ErrorLog()
    {
        ServerName = string.Empty;

        // Configure log4net using the .config file
        log4net.Config.XmlConfigurator.Configure();       
    }   

    #region [WriteLogIntoFile]
    /// <summary>
    /// Writes a separator, the error and another separator; with bIncludeStackTrace the full
    /// exception text is logged, otherwise only its message.
    /// </summary>
    public static void WriteLogIntoFile(string strAppName, string strPageName, string strFunctionName, bool bIncludeStackTrace, Exception ex)
    {
        try
        {
            // Get a logger object
            log4net.ILog logger = log4net.LogManager.GetLogger("File");

            string strSeverName = ServerName;
            // create a separator line      
            if (bIncludeStackTrace == true)
            {
                logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
                logger.Error("SERVER IP :- " + strSeverName + " APPLICATION NAME :- " + strAppName +
                    "\r\n PAGE NAME :- " + strPageName +
                    "\r\n FUNCTION NAME :- " + strFunctionName +
                    "\r\n ERROR MESSAGE :- " + "\r\n" +
                    ex.ToString());
                logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
            }
            else
            {
                logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
                logger.Error("SERVER IP :- " + strSeverName + " APPLICATION NAME :- " + strAppName +
                 "\r\n PAGE NAME :- " + strPageName +
                 "\r\n FUNCTION NAME :- " + strFunctionName +
                 "\r\n ERROR MESSAGE :- " + "\r\n" +
                 ex.Message);
                logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Logs the message at Error level between Info separators, and includes no application name.
    /// </summary>
    public static void WriteInfoIntoFile(string strPageName, string strFunctionName, string strErrorMessage)
    {
        string strServerName = ServerName;
        log4net.ILog logger = log4net.LogManager.GetLogger("File");
        logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
        logger.Error("\r\n SERVER IP :- " + strServerName + " PAGE NAME :- " + strPageName +
        "\r\n FUNCTION NAME :- " + strFunctionName + "\r\n ERROR MESSAGE :- " + strErrorMessage);
        logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
    }

    /// <summary>
    /// Always writes the file entry; it also logs to "EmailLog" only when the CONST_SMTP_MAIL_FLAG
    /// app setting, once trimmed, is exactly "ON".
    /// </summary>
    public static void SendMail(string strPageName, string strFunctionName, string strErrorMessage)
    {
        //Write the entry in the log file
        WriteLog(strPageName, strFunctionName, strErrorMessage);

        //Generate an email about the exception if mailing is switched on
        if (ConfigurationManager.AppSettings["CONST_SMTP_MAIL_FLAG"].ToString().Trim() == "ON")
        {
            //Get a logger object
            log4net.ILog logger = log4net.LogManager.GetLogger("EmailLog");

            logger.Error(strErrorMessage);
        }
    }
    #endregion

    #region [DB Logging]

    /// <summary>
    /// Sets log4net thread-context properties first so the DB appender's layout can read them for
    /// this entry. They stay on the thread until they are overwritten.
    /// </summary>
    public static void WriteLogIntoDB(string strAppName, string strPageName, string strFuncName, bool bIncludeStackTrace, Exception ex)
    {
        //Get a logger object
        log4net.ILog logger = log4net.LogManager.GetLogger("DBLog");
        log4net.ThreadContext.Properties["PageName"] = strPageName;
        log4net.ThreadContext.Properties["ApplicationName"] = strAppName;
        log4net.ThreadContext.Properties["FunctionName"] = strFuncName;
        log4net.ThreadContext.Properties["ServerIP"] = ServerName;

        //Write the message       
        if (bIncludeStackTrace == true)
        {
            // With the exception passed in, the appender also gets the stack trace; otherwise only
            // the message is logged.
            logger.Error(ex.Message, ex);
        }
        else
        {
            logger.Error(ex.Message);
        }
    }
    /// <summary>
    /// Despite its name, this sets the shared ServerName used by every later entry.
    /// </summary>
    public static void GetServerName(string strServerName)
    {
        ServerName = strServerName;       
       
    }

    /// <summary>
    /// Uses "Info" as the application name so these rows differ from exception rows written through
    /// WriteLogIntoDB.
    /// </summary>
    public static void WriteInfoIntoDB(string strPageName, string strFunctionName, string strErrorMessage)
    {
        //Get a logger object
        log4net.ILog logger = log4net.LogManager.GetLogger("DBLog");
        log4net.ThreadContext.Properties["PageName"] = strPageName;
        log4net.ThreadContext.Properties["ApplicationName"] = "Info";
        log4net.ThreadContext.Properties["FunctionName"] = strFunctionName;
        log4net.ThreadContext.Properties["ServerIP"] = ServerName;

        //Write the message        
        logger.Error(strErrorMessage);
    }
    #endregion 

    #region [WriteLog]
    /// <summary>
    /// Uses the exception's Source as the application name written to the file.
    /// </summary>
    public static void WriteLog(string strPageName, string strFunctionName, bool bIncludeStackTrace, Exception ex)
    {
        WriteLogIntoFile(ex.Source, strPageName, strFunctionName, bIncludeStackTrace, ex);
    }

    /// <summary>
    /// The overload that takes a prepared message; it writes one Info-style entry to the file
    /// logger.
    /// </summary>
    public static void WriteLog(string strPageName, string strFunctionName, string strErrorMessage)
    {
       WriteInfoIntoFile(strPageName, strFunctionName, strErrorMessage);
    }
    #endregion
}
