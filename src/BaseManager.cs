/*
 * Gives each manager type one shared instance, created with new on first access to Instance. It
 * also has overridable Init, Release and Update hooks whose defaults only log or do nothing.
 */
using UnityEngine;

public abstract class BaseManager<T> where T : new()
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = new T();
            return _instance;
        }
    }

    public virtual void Init()
    {
        Debug.Log(typeof(T).FullName + " 初始化完成");
    }

    public virtual void Release()
    {
        Debug.Log("释放 " + typeof(T).FullName);
    }

    public virtual void Update()
    {

    }
}
