/*
 * Gives each component type T one lazily created instance on a shared GameObject named
 * MonoSingletionRoot. The first Instance access finds that object by name, or creates it and marks
 * it DontDestroyOnLoad, then takes the T already on it or adds one.
 */
using UnityEngine;

//注意！！！继承此抽象类的脚本必须为挂载到物体
public class MonoSingletion<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Static per closed type T, but every T finds the same named object, so all singletons share
    /// it; a root found in the scene rather than created here is not marked DontDestroyOnLoad.
    /// </summary>
    private static GameObject MonoSingletionRoot;

    //单例物体名
    private static readonly string MonoSingletionName = "MonoSingletionRoot";

    private static T instance;

    public static T Instance
    {
        get
        {
            //单例系统为空
            if (MonoSingletionRoot == null)
            {
                //寻找一次挂载管理组件的单例物体
                MonoSingletionRoot = GameObject.Find(MonoSingletionName);

                //寻找结果为空，则动态创建单例物体，让脚本在动态物体上运行，并且初次创建插入DDOL(场景切换不移除)
                if (MonoSingletionRoot == null)
                {
                    MonoSingletionRoot = new GameObject();
                    MonoSingletionRoot.name = MonoSingletionName;
                    DontDestroyOnLoad(MonoSingletionRoot);
                }
            }
            //对自身管理器启用单例模式
            if (instance == null)
            {
                //获取第一个运行时挂载脚本实例
                instance = MonoSingletionRoot.GetComponent<T>();

                //寻找结果为空，则动态创建挂载脚本组件，让脚本在动态物体上运行
                if (instance == null)
                {
                    instance = MonoSingletionRoot.AddComponent<T>();
                }
            }
            //返回获取到的单例实例
            return instance;
        }
    }
}
