/*
 * Server-to-client message mapping item config IDs to counts; the constructor creates an empty
 * dictionary so entries can be added immediately.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    //S2C - 请求创建商品
    [ProtoContract]
    public class SCreateGood
    {
        [ProtoMember(1)]
        public Dictionary<int, int> Items { get; set; } //物品配置ID、物品数量

        public SCreateGood()
        {
            Items = new Dictionary<int, int>();
        }
    }
}
