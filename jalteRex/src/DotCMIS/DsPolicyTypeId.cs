using DotCMIS.Enums;

namespace jalteRex.DotCMIS
{
    /// <summary>
    /// The server's protection policy type and the ids of its password and valid-until properties.
    /// </summary>
    public enum DsPolicyTypeId
    {
        [CmisValue("ds:publicPolicy")]
        Public,
        [CmisValue("ds:password")]
        Password,
        [CmisValue("ds:validUntil")]
        ValidUntil
    }
}
