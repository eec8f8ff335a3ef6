// Replaces the SDWebImage plug-in's Singleton<T>: one shared instance per type.
public class Singleton<T> where T : new()
{
    public static readonly T instance = new T();
}
