/*
 * Retail id constants. Local is a const, so it is inlined into callers when compiled.
 */
namespace GameServer.Proto.Protocol.LoginExt
{
    public static class RetailIdConsts
    {
        public const string Local = "0000";
    }
}
