/*
 * Lazily builds one shared T through its parameterless constructor on the first read of Instance,
 * then keeps returning it.
 */
using System;

// 普通单例基类
public class CSingleton<T> where T : new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Activator.CreateInstance<T>();
            }
            return _instance;
        }
    }
}
