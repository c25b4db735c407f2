/*
 * Holds one bool Result under tag 1. False is the default, so a message without tag 1 reads as
 * false, and no shop ID comes back to link it to its CPurchase.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.PublicCollection;
namespace GameServer.Proto.Protocol.Shop
{
    /// <summary>
    ///  购买是否成功
    /// </summary>
    //[wdv:save:SPurchase]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class SPurchase
    {

        private bool _Result;
        /// <summary>
        ///  购买结果
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public bool Result
        {
            get { return this._Result; }
            set { this._Result = value; }
        }
    }
}
