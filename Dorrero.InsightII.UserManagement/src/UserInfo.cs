using Dorrero.InsightII.Interfaces;

namespace Dorrero.InsightII.UserManagement
{
  /// <summary>
  /// The class is designed to work for the storage provider to hold the
  /// user information.
  /// </summary>
  internal class UserInfo : IUserInfo
  {
    /// <summary>
    /// Constructor for UserInfo
    /// </summary>
    /// <param name="name"></param>
    /// <param name="description"></param>
    /// <param name="password"></param>
    internal UserInfo(string Id, string name, string description, string password)
    {
      // Values are stored as given, with no null or format checks.
      thisID = Id;
      thisName = name;
      thisDescription = description;
      // This holds the stored salted hash that HashPassword returns, not plain text.
      thisHashPassword = password;
    }

    string IUserInfo.ID
    {
      get { return thisID; }
    }

    /// <summary>
    /// Only Name can change after construction. These members are reachable only through an
    /// IUserInfo reference.
    /// </summary>
    string IUserInfo.Name
    {
      get { return thisName; }
      set { thisName = value; }
    }

    string IUserInfo.Description
    {
      get { return thisDescription; }
    }

    string IUserInfo.HashPassword
    {
      get { return thisHashPassword; }
    }

    private string thisID;
    private string thisName;
    private string thisDescription;
    private string thisHashPassword;
  }
}
