/*
 * Returns a user's news categories inside a GenericResponse. It either runs a stored procedure
 * against the named database or, when login data was already loaded, takes that data set's table
 * at index 5. The response counts as successful only when its first table has at least one row.
 * Exceptions are logged and swallowed, so callers always get a response object back.
 */
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;

namespace IxtaRix
{
    /// <summary>
    /// This class will be used for performing all News details
    /// </summary>
    public class NewsDetails
    {
        /// <summary>
        /// To get the News Category For Individual User 
        /// </summary>
        /// <param name="strUserCode"></param>
        /// <param name="strODINCon"></param>
        /// <param name="dsODINLoginDetails"></param>
        /// <returns></returns>
        public GenericResponse GetNewsCategoriesForUser(string strUserCode, string strODINCon, DataSet dsODINLoginDetails = null)
        {
            GenericResponse objResponse = new GenericResponse();
            try
            {
                if (dsODINLoginDetails == null)
                {
                    Database objDB;
                    // Reached only when no login data set is supplied. The stored procedure
                    // receives the user code as its single parameter value.
                    objDB = DatabaseFactory.CreateDatabase(strODINCon, true);

                    objResponse.ResponseDataset = objDB.ExecuteDataSet("stp_GetUserNewsCategoriesForLanteTor"
                                                                , new object[] { strUserCode });
                }
                else
                {
                    // The categories are expected at index 5. A data set with five or fewer tables
                    // assigns nothing here, so the check below decides from whatever
                    // ResponseDataset already holds.
                    if (dsODINLoginDetails.Tables.Count > 5)
                    {
                        DataSet dsNewsCategory = new DataSet();
                        // Merge copies the table into the new set. A DataTable can belong to only
                        // one DataSet, so it cannot be added directly while it stays in
                        // dsODINLoginDetails.
                        dsNewsCategory.Merge(dsODINLoginDetails.Tables[5]);
                        objResponse.ResponseDataset = dsNewsCategory;
                    }

                }

                // Success needs a non-null set whose first table holds rows. An empty result gives
                // code 1 and a message.
                if (objResponse.ResponseDataset != null && objResponse.ResponseDataset.Tables.Count > 0 && objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    objResponse.ResponseStatus = true;
                    objResponse.ResponseCode = 0;
                }
                else
                {
                    objResponse.ResponseStatus = false;
                    objResponse.ResponseCode = 1;
                    objResponse.Messages.Add("No Categories Found");
                }
            }
            catch (Exception objException)
            {
                // The exception is not rethrown, and the response is returned with whatever status
                // fields were set before the failure.
                ErrorLog.WriteLog("NewsDetails", "GetNewsCategoriesForUser", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objException);
            }

            return objResponse;
        }
    }
}
