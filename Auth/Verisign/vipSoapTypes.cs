// Request and response types of the VIP SOAP interface (vipSoapInterfaceService), with the members
// that Verisign.cs sends and reads.
using System.Xml.Serialization;

/// <summary>
/// The namespace on every type here makes XmlSerializer write and read elements in the VIP service
/// namespace; XmlInclude registers the two abstract subclasses so a member typed as
/// MessageAbstractType can hold them.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
[XmlInclude(typeof(RequestAbstractType))]
[XmlInclude(typeof(ResponseAbstractType))]
public abstract class MessageAbstractType
{
    /// <summary>
    /// Serialized as a Version attribute on the message element, not as a child element; every
    /// request and response inherits it.
    /// </summary>
    [XmlAttribute]
    public string Version;
}

/// <summary>
/// Base of every request type below; it adds nothing beyond Version.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public abstract class RequestAbstractType : MessageAbstractType
{
}

/// <summary>
/// Base of every response type below; each response inherits Status.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public abstract class ResponseAbstractType : MessageAbstractType
{
    /// <summary>
    /// Stays null when the reply has no Status element.
    /// </summary>
    public StatusType Status;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class StatusType
{
    /// <summary>
    /// hexBinary makes the bytes travel as hex text: the bytes 0x12, 0xAB are read from and written
    /// as "12AB".
    /// </summary>
    [XmlElement(DataType = "hexBinary")]
    public byte[] ReasonCode;
    /// <summary>
    /// Free text that comes with ReasonCode.
    /// </summary>
    public string StatusMessage;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class TokenIdType
{
    /// <summary>
    /// XmlText puts the id in the element's own content, as in
    /// &lt;TokenId&gt;ABC123&lt;/TokenId&gt;, rather than in a child element.
    /// </summary>
    [XmlText]
    public string Value;
}

/// <summary>
/// Carries only Version; this request has no body fields.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class GetServerTimeType : RequestAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class GetServerTimeResponseType : ResponseAbstractType
{
}

/// <summary>
/// The token requests share one shape: the id wrapped in TokenIdType.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class ActivateTokenType : RequestAbstractType
{
    /// <summary>
    /// If this is left null, XmlSerializer omits the TokenId element from the request.
    /// </summary>
    public TokenIdType TokenId;
}

/// <summary>
/// A response with Status only, so the outcome is read from Status.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class ActivateTokenResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class DeactivateTokenType : RequestAbstractType
{
    public TokenIdType TokenId;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class DeactivateTokenResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class EnableTokenType : RequestAbstractType
{
    public TokenIdType TokenId;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class EnableTokenResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class DisableTokenType : RequestAbstractType
{
    public TokenIdType TokenId;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class DisableTokenResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class UnlockTokenType : RequestAbstractType
{
    public TokenIdType TokenId;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class UnlockTokenResponseType : ResponseAbstractType
{
}

/// <summary>
/// The fields serialize as elements in declaration order: TokenId, then OTP.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class ValidateType : RequestAbstractType
{
    public TokenIdType TokenId;
    /// <summary>
    /// A plain string, so the OTP is sent as typed text, leading zeros included.
    /// </summary>
    public string OTP;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class ValidateResponseType : ResponseAbstractType
{
}

/// <summary>
/// Sends two OTPs after the token id, in the order OTP1, OTP2.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class SynchronizeType : RequestAbstractType
{
    public TokenIdType TokenId;
    public string OTP1;
    public string OTP2;
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class SynchronizeResponseType : ResponseAbstractType
{
}

/// <summary>
/// From here on, the request and response types carry only Version and Status.
/// </summary>
[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class ValidateMultipleType : RequestAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class ValidateMultipleResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class CheckOTPType : RequestAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class CheckOTPResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class SetTemporaryPasswordType : RequestAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class SetTemporaryPasswordResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class SetTemporaryPwdExpirationType : RequestAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class SetTemporaryPwdExpirationResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class GetTemporaryPwdExpirationType : RequestAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class GetTemporaryPwdExpirationResponseType : ResponseAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class GetTokenInformationType : RequestAbstractType
{
}

[XmlType(Namespace = "http://www.verisign.com/2006/08/vipservice")]
public class GetTokenInformationResponseType : ResponseAbstractType
{
}
