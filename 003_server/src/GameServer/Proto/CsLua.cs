// CfgAPIFunctions.cs 写有 using cfg.Common.CsLua;（配置导出工具 CsLua 的命名空间），脚本没有用到其中任何类型，
// 这里只声明该命名空间，让这个 using 成立。
namespace cfg.Common.CsLua
{
}
