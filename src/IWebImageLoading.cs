/// <summary>
/// Callback that receives the finished load's result, of generic type T.
/// </summary>
public interface IWebImageLoading<T>
{
    void OnLoadComplete(T sprite);
}
