/// <summary>
/// The screens whose screenshot Helper keeps as a background for the screens opened over them.
/// </summary>
public enum ScreenShotType
{
    Main,
    History,
    Favorite,
    Store,
    Goods
}
