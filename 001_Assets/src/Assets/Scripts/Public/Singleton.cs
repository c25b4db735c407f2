/// <summary>
/// 单例基类：首次访问时创建
/// </summary>
public class Singleton<T> where T : new()
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            // Instance and Ins return the same object, created with new T() on the first read of
            // either.
            if (mInstance == null)
            {
                mInstance = new T();
            }
            return mInstance;
        }
    }

    public static T Ins
    {
        get { return Instance; }
    }
}
