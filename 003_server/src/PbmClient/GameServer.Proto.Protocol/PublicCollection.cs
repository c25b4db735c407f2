// 协议生成器为每个文件写入 using GameServer.Proto.PublicCollection; 脚本没有用到其中任何类型，
// 这里只声明该命名空间，让这些 using 成立。
namespace GameServer.Proto.PublicCollection
{
}
