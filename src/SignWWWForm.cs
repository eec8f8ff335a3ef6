using UnityEngine;

/// <summary>
/// The form every server call sends: it carries the sign-in token, so the back end can answer
/// code -204 once another device has signed in with the same account.
/// </summary>
public class SignWWWForm : WWWForm
{
    public SignWWWForm()
    {
        AddField("token", UserCenter.UserToken);
    }
}
