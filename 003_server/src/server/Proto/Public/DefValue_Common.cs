/*
 * Implementers report through Validate whether their protocol data passes their checks.
 */
namespace GameServer.Proto.Protocol
{
    public interface IProtocolValidate
    {
        bool Validate();
    }
}
