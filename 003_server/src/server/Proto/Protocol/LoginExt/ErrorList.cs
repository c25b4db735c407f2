/*
 * Login outcomes: Success is 0, so an unset result reads as success.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.LoginExt
{
	public enum LoginResult
    {
		Success,
        HasLogin,
		Fail,
	}
}
