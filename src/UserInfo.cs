/*
 * Holds a user's profile and token and converts them to and from a SimpleJSON object. Both
 * directions use the same snake_case keys, so Parse can read back the output of ConvertToJson.
 */
using SimpleJSON;

public class UserInfo
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Picture { get; set; }
    public string Token { get; set; }
    public AuthType AuthType { get; set; }
    public string ThirdPartyUserId { get; set; }
    public string Email { get; set; }

    public static UserInfo Parse(string jsonStr)
    {
        // Null or empty input means no stored user, so this returns null instead of parsing.
        if (string.IsNullOrEmpty(jsonStr))
        {
            return null;
        }
        var userInfoJSON = JSONNode.Parse(jsonStr);
        return new UserInfo
        {
            Id = userInfoJSON["id"],
            Name = userInfoJSON["name"],
            FirstName = userInfoJSON["first_name"],
            LastName = userInfoJSON["last_name"],
            Picture = userInfoJSON["picture"],
            Token = userInfoJSON["token"],
            AuthType = (AuthType)userInfoJSON["auth_type"].AsInt,
            ThirdPartyUserId = userInfoJSON["third_party_user_id"],
            Email = userInfoJSON["email"]

        };
    }

    public static JSONNode ConvertToJson(UserInfo userInfo)
    {
        var json = new JSONObject();
        // A null Id is written as an empty string; the other string fields are added as they are.
        json.Add("id",  string.IsNullOrEmpty(userInfo.Id) ? "": userInfo.Id);
        json.Add("name", userInfo.Name);
        json.Add("first_name", userInfo.FirstName);
        json.Add("last_name", userInfo.LastName);
        json.Add("picture", userInfo.Picture);
        json.Add("token", userInfo.Token);
        json.Add("auth_type", (int)userInfo.AuthType);
        json.Add("third_party_user_id", userInfo.ThirdPartyUserId);
        json.Add("email", userInfo.Email);
        return json;
    }
}
