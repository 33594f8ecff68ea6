/*
 * Holds an operation's result as a status flag, a numeric code, a payload object and an
 * error-messages object, each a plain read/write property with no checks, so callers may fill and
 * read them in any order.
 */
namespace IxtaVel
{
    public class JSONResponse
    {
        public bool ResponseStatus
        {
            get
            {
                return bStatus;
            }
            set
            {
                bStatus = value;
            }
        }
        /// <summary>
        /// Defaults to false, so a new instance reports failure until a caller sets it.
        /// </summary>
        private bool bStatus = false;

        private object objResponse;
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

        private int nResCode = 0;
        public int ResponseCode
        {
            get { return nResCode; }
            set { nResCode = value; }
        }
        private object objErrMsg;
        public object ErrorMessages
        {
            get
            {
                return objErrMsg;
            }
            set
            {
                objErrMsg = value;
            }
        }
    }
}
