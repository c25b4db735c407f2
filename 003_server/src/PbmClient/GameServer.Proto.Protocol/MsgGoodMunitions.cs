/*
 * Element type of SGetShopMunitionList.lstGood, holding one entry's IDMunitions, IsExist flag and
 * DisCount under tags 1 to 3.
 */
using ProtoBuf;
using GameServer.Proto.Public;
using GameServer.Proto.PublicCollection;
using GameServer.Proto.Protocol.Rewards;
using GameServer.Proto.Protocol.JJC;
namespace GameServer.Proto.Protocol
{
    //[wdv:save:MsgGoodMunitions]
    [global::ProtoBuf.ProtoContractAttribute()]
    public class MsgGoodMunitions
    {

        /// <summary>
        /// The `new int()` and `new bool()` initializers give 0 and false, the plain defaults, so
        /// an entry missing a tag decodes the same as one sent with zero or false.
        /// </summary>
        private int _IDMunitions = new int();
        [global::ProtoBuf.ProtoMemberAttribute(1)]
        public int IDMunitions
        {
            get { return this._IDMunitions; }
            set { this._IDMunitions = value; }
        }
        private bool _IsExist = new bool();
        [global::ProtoBuf.ProtoMemberAttribute(2)]
        public bool IsExist
        {
            get { return this._IsExist; }
            set { this._IsExist = value; }
        }
        private int _DisCount = new int();
        [global::ProtoBuf.ProtoMemberAttribute(3)]
        public int DisCount
        {
            get { return this._DisCount; }
            set { this._DisCount = value; }
        }
    }
}
