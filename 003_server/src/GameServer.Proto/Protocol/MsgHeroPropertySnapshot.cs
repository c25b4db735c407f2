/*
 * Maps int keys to int values in a single protobuf field, which the map is written as repeated
 * key/value entries.
 */
using ProtoBuf;
using System.Collections.Generic;
using GameServer.Proto.Public;
namespace GameServer.Proto.Protocol
{
  [ProtoContract]
  public class MsgHeroPropertySnapshot
  {
    private Dictionary<int, int> properties;

    [ProtoMember(1)]
    public Dictionary<int, int> Properties
    {
      get
      {
        return this.properties;
      }
      set
      {
        this.properties = value;
      }
    }

    /// <summary>
    /// Creating the dictionary here keeps Properties non-null on a new instance, and an empty map
    /// writes nothing.
    /// </summary>
    public MsgHeroPropertySnapshot()
    {
      this.Properties = new Dictionary<int, int>();
    }
  }
}
