/*
 * Server message SERVER_ACTIVATION_CODE; it adds no fields and no Deserial override.
 */
namespace ZaldaDor.Net.Protocol
{
    public class SMsgActivationCode : INetMsgBaseS2C
    {
        public override enumS2C GetS2CMsgID()
        {
            return enumS2C.SERVER_ACTIVATION_CODE;
        }
    };
}
