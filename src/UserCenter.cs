/*
 * Holds the logged-in user's state for the whole app. OnUserLogined records the login response and
 * raises OnUserLogin. Token, id, password and mobile are kept in PlayerPrefs so they survive
 * restarts, while IsLogined, UserJsonData and UserEmail live only in memory for the current run.
 */
using UnityEngine;

public static class UserCenter
{
    public delegate void UserLogin();

    /// <summary>
    /// Raised at the end of each OnUserLogined call; having no subscribers is fine because of the
    /// null-conditional invoke.
    /// </summary>
    public static event UserLogin OnUserLogin;

    public static bool IsLogined { get; set; }

    /// <summary>
    /// 用户登录成功
    /// </summary>
    /// <param name="data">登录数据</param>
    public static void OnUserLogined(JSONObject data)
    {
        // Values are stored before the event fires, so subscribers already read the new token, ids
        // and email.
        IsLogined = true;
        UserJsonData = data;
        UserToken = data["token"].str;
        UserMobile = data["userInfo"]["mobile"].str;
        UserId = data["userInfo"]["id"].str;
        UserEmail=data["userInfo"]["email"].str;
        OnUserLogin?.Invoke();
    }

    /// <summary>
    /// 记录下用户Token
    /// </summary>
    public static string UserToken
    {
        get
        {
            var value = PlayerPrefs.GetString("token");
            // PlayerPrefs returns an empty string for a missing key, so an absent or empty value
            // reads as "1". The same holds for the other stored properties below.
            return value == "" ? "1" : value;
        }
        set => PlayerPrefs.SetString("token", value);
    }

    /// <summary>
    /// 记录下用户ID
    /// </summary>
    public static string UserId
    {
        get
        {
            var value = PlayerPrefs.GetString("user_id");
            return value == "" ? "1" : value;
        }
        set => PlayerPrefs.SetString("user_id", value);
    }

    /// <summary>
    /// 记录下用户密码
    /// </summary>
    public static string UserPassword
    {
        get
        {
            var value = PlayerPrefs.GetString("password");
            return value == "" ? "1" : value;
        }
        set => PlayerPrefs.SetString("password", value);
    }

    /// <summary>
    /// 记录下用户手机号
    /// </summary>
    public static string UserMobile
    {
        get
        {
            var value = PlayerPrefs.GetString("mobile");
            return value == "" ? "1" : value;
        }
        set => PlayerPrefs.SetString("mobile", value);
    }
    /// <summary>
    /// 记录下用户登录后得到的JSON数据
    /// </summary>
    public static JSONObject UserJsonData { get; private set; }

    /// <summary>
    /// 记录下用户邮箱
    /// </summary>
    public static string UserEmail { get; set; }
}
