/*
 * Writes error and informational entries through a log4net logger named File, and the static
 * constructor configures log4net from the application config once, before any call runs. The
 * WriteLog overloads are the entry points. The exception overload forwards to WriteLogIntoFile
 * with the exception's Source as the application name, and the message overload forwards to
 * WriteInfoIntoFile. Every entry is framed by two Info-level separator lines around Error-level
 * body text.
 */
using System;


using System.Diagnostics;

using log4net;
using log4net.Config;
using System.IO;
using DaldeRel;

namespace LORVETRO
{
    public class ErrorLog
    {
        static ErrorLog()
        {
            log4net.Config.XmlConfigurator.Configure();
        }        

        /// <summary>
        /// With bIncludeStackTrace set, the entry carries two Error records: first the header with
        /// the full ex.ToString(), then the same header with only ex.StackTrace. Without it, only
        /// the first record is written. Any exception raised while logging is rethrown unchanged to
        /// the caller.
        /// </summary>
        public static void WriteLogIntoFile(string strAppName, string strPageName, string strFunctionName,bool bIncludeStackTrace, Exception ex)
        {
            try
            {
                ILog logger = log4net.LogManager.GetLogger("File");

                if (bIncludeStackTrace)
                {
                    logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
                    logger.Error("APPLICATION NAME :- " + strAppName + "\r\n PAGE NAME :- " + strPageName + "\r\n FUNCTION NAME :- " + strFunctionName + "\r\n ERROR MESSAGE :- \r\n" + ex.ToString());
                    logger.Error("APPLICATION NAME :- " + strAppName + "\r\n PAGE NAME :- " + strPageName + "\r\n FUNCTION NAME :- " + strFunctionName + "\r\n ERROR MESSAGE :- \r\n" + ex.StackTrace);
                    logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
                }
                else
                {
                    logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
                    logger.Error("APPLICATION NAME :- " + strAppName + "\r\n PAGE NAME :- " + strPageName + "\r\n FUNCTION NAME :- " + strFunctionName + "\r\n ERROR MESSAGE :- \r\n" + ex.ToString());
                    logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Has no exception handling of its own, so a logging failure reaches the caller. The
        /// message goes out at Error level between the Info separators.
        /// </summary>
        public static void WriteInfoIntoFile(string strPageName, string strFunctionName, string strErrorMessage)
        {
            ILog logger = log4net.LogManager.GetLogger("File");
            logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
            logger.Error("PAGE NAME :- " + strPageName + "\r\n FUNCTION NAME :- " + strFunctionName + "\r\n ERROR MESSAGE :- " + strErrorMessage);
            logger.Info("*************************************************************************************************************************************************************************************************************************************************************************************");
        }

        /// <summary>
        /// ex must not be null, since ex.Source is read before anything is logged. Source itself
        /// may be null, and string concatenation then leaves the application name empty in the
        /// entry.
        /// </summary>
        public static void WriteLog(string strPageName, string strFunctionName, bool bIncludeStackTrace, Exception ex)
        {
            WriteLogIntoFile(ex.Source, strPageName, strFunctionName, bIncludeStackTrace,ex);
        }
        public static void WriteLog(string strPageName, string strFunctionName, string strErrorMessage)
        {
            WriteInfoIntoFile(strPageName, strFunctionName, strErrorMessage);
        }
    }
}
