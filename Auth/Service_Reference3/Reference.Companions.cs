// Companions of the TMSSoapServiceEnd proxy: the Token type and the asynchronous call events.
namespace NORLELIOSoftToken
{
    [System.Xml.Serialization.XmlType(Namespace = "urn:atom.otp.tms.interfaces")]
    public partial class Token
    {
    }

    /// <summary>
    /// Handler signature for the completion of an asynchronous blockToken call; Atom's
    /// DeActivateToken and DisableToken call blockToken synchronously instead.
    /// </summary>
    public delegate void blockTokenCompletedEventHandler(object sender, blockTokenCompletedEventArgs e);

    public partial class blockTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// Internal, so only code in this assembly creates these args; results is not stored, and a
        /// handler sees only Error, Cancelled and UserState from the base.
        /// </summary>
        internal blockTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous createToken; Atom.CreateToken uses the synchronous call.
    /// </summary>
    public delegate void createTokenCompletedEventHandler(object sender, createTokenCompletedEventArgs e);

    public partial class createTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The base keeps the exception, the cancel flag and the user state; reading Error tells a
        /// failed call from a finished one.
        /// </summary>
        internal createTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous deleteToken; Atom.DeleteTokenId calls it synchronously
    /// with the reason DELETE.
    /// </summary>
    public delegate void deleteTokenCompletedEventHandler(object sender, deleteTokenCompletedEventArgs e);

    public partial class deleteTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// UserState hands back whatever object the caller attached to the asynchronous call, so
        /// one handler can serve several calls.
        /// </summary>
        internal deleteTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous getActiveTokenDetails; Atom makes no call of this kind.
    /// </summary>
    public delegate void getActiveTokenDetailsCompletedEventHandler(object sender, getActiveTokenDetailsCompletedEventArgs e);

    public partial class getActiveTokenDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// When Cancelled is true, the base's RaiseExceptionIfNecessary throws
        /// InvalidOperationException; when Error is set, it throws a TargetInvocationException
        /// wrapping it.
        /// </summary>
        internal getActiveTokenDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous getAllTokenList; sender is the object that raised the
    /// event.
    /// </summary>
    public delegate void getAllTokenListCompletedEventHandler(object sender, getAllTokenListCompletedEventArgs e);

    public partial class getAllTokenListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// Same shape as the other args here: the results array is dropped after construction.
        /// </summary>
        internal getAllTokenListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous getBlockedTokenDetails.
    /// </summary>
    public delegate void getBlockedTokenDetailsCompletedEventHandler(object sender, getBlockedTokenDetailsCompletedEventArgs e);

    public partial class getBlockedTokenDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The constructor body is empty; all state lives in AsyncCompletedEventArgs.
        /// </summary>
        internal getBlockedTokenDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous getDeletedTokenDetails.
    /// </summary>
    public delegate void getDeletedTokenDetailsCompletedEventHandler(object sender, getDeletedTokenDetailsCompletedEventArgs e);

    public partial class getDeletedTokenDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// A null exception with Cancelled false marks a call that completed.
        /// </summary>
        internal getDeletedTokenDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous getInactiveTokenDetails.
    /// </summary>
    public delegate void getInactiveTokenDetailsCompletedEventHandler(object sender, getInactiveTokenDetailsCompletedEventArgs e);

    public partial class getInactiveTokenDetailsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// A partial class, so further members can be added in another file of the same namespace.
        /// </summary>
        internal getInactiveTokenDetailsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous getTokenDetailsByTokenId.
    /// </summary>
    public delegate void getTokenDetailsByTokenIdCompletedEventHandler(object sender, getTokenDetailsByTokenIdCompletedEventArgs e);

    public partial class getTokenDetailsByTokenIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// Like every args type here, it is public but can only be constructed inside this
        /// assembly.
        /// </summary>
        internal getTokenDetailsByTokenIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous getTokenListByMobileNumber.
    /// </summary>
    public delegate void getTokenListByMobileNumberCompletedEventHandler(object sender, getTokenListByMobileNumberCompletedEventArgs e);

    public partial class getTokenListByMobileNumberCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// Handlers of this event read Error first; when it is set, the call failed.
        /// </summary>
        internal getTokenListByMobileNumberCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous login.
    /// </summary>
    public delegate void loginCompletedEventHandler(object sender, loginCompletedEventArgs e);

    public partial class loginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// Cancelled and the exception are passed straight to the base without checks.
        /// </summary>
        internal loginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous renewToken.
    /// </summary>
    public delegate void renewTokenCompletedEventHandler(object sender, renewTokenCompletedEventArgs e);

    public partial class renewTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// userState may be null; the base stores it unchanged.
        /// </summary>
        internal renewTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous resendToken.
    /// </summary>
    public delegate void resendTokenCompletedEventHandler(object sender, resendTokenCompletedEventArgs e);

    public partial class resendTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal resendTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous resetPIN.
    /// </summary>
    public delegate void resetPINCompletedEventHandler(object sender, resetPINCompletedEventArgs e);

    public partial class resetPINCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// Error holds the exception the asynchronous call ended with, or null.
        /// </summary>
        internal resetPINCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous unBlockToken, whose synchronous form backs Atom's
    /// ActivateToken, EnableToken and UnlockToken.
    /// </summary>
    public delegate void unBlockTokenCompletedEventHandler(object sender, unBlockTokenCompletedEventArgs e);

    public partial class unBlockTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// The reason string that tells those three apart is part of the request, not of these
        /// args.
        /// </summary>
        internal unBlockTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    /// <summary>
    /// Completion handler for asynchronous verify; Atom.Authenticate calls verify synchronously
    /// with the token id and OTP.
    /// </summary>
    public delegate void verifyCompletedEventHandler(object sender, verifyCompletedEventArgs e);

    public partial class verifyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        /// <summary>
        /// Only the outcome flags reach the base; a handler of verify cannot read the verify reply
        /// from these args.
        /// </summary>
        internal verifyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }
}
