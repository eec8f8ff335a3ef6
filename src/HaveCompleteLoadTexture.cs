/// <summary>
/// Called when a layout's picture has loaded; times is the load pass it belongs to.
/// </summary>
public delegate void HaveCompleteLoadTexture(int times);
