/*
 * Names the token vendors by AuthConstant codes and the passing validation result.
 */
namespace AuthConstants
{
    public enum VENDORS
    {
        USER_PASSWORD_TOKEN = AuthConstant.VENDOR_PTN,
        CIPHER = AuthConstant.VENDOR_CIPHER
    }

    public enum VALIDATION_ERRORS
    {
        VALIDATION_ERROR_PASS = 0
    }
}
