/*
 * Protobuf message carrying one boolean as field 1, built either from a value or empty.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.Stage
{
	[ProtoContract]
	public class SOpenSaoDang
	{
        public SOpenSaoDang(bool open)
        {
            Open = open;
        }
	//  使用默认构造函数
		public SOpenSaoDang()
		{
            
		}
        
		[ProtoMember(1)]
		public bool Open
		{
			get;
			set;
		}
	}
}
