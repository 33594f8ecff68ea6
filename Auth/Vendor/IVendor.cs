namespace Vendor
{
    /// <summary>
    /// A token vendor. Each call answers "0|message" when done, "2|message" for a wrong OTP
    /// and "1|message" for any other failure.
    /// </summary>
    public interface IVendor
    {
        /// <summary>
        /// Callers split each answer at '|'. The part before it is 0, 1 or 2, and the rest is the
        /// message.
        /// </summary>
        string Authenticate(string tokenId, string otp);
        string ActivateToken(string tokenId);
        string DeActivateToken(string tokenId);
        string EnableToken(string tokenId);
        string DisableToken(string tokenId);
        string CreateToken(string applicationType, string otpEngineId, string deliveryChannel, string deliveryChannelType, string deliveryChannelAddr, string tokenName, string expiryDtTime);
        string DeleteTokenId(string tokenId);
        string Synchronize(string tokenId, string otp1, string otp2);
        string UnlockToken(string tokenId);
    }
}
