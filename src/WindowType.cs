/// <summary>
/// The product screen's panels; Escape goes back one level from each.
/// </summary>
public enum WindowType
{
    Main,
    Config,
    Photo
}
