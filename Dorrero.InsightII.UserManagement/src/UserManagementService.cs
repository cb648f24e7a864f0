using Dorrero.Resources;
using Dorrero.InsightII.Utilities;
using System;

namespace Dorrero.InsightII.UserManagement
{
  /// <summary>
  /// Service component that provides access to user management.
  /// This is a singleton type
  /// </summary>
  public class UserManagementService
  {
    /// <summary>
    /// Users collection managed by this service
    /// </summary>
    private Users _thisUsers;

    /// <summary>
    /// Private, so the static _instance is the only instance.
    /// </summary>
    private UserManagementService()
    {
    }

    /// <summary>
    /// Initializes this component
    /// </summary>
    public void Initialize()
    {
      // Repeat calls keep the existing collection. Until the first call, Users is null.
      if (_thisUsers == null)
      {
        _thisUsers = new Users();
      }
    }

    /// <summary>
    /// Access point for the singleton type
    /// </summary>
    public static UserManagementService Instance
    {
      get { return _instance; }
    }

    /// <summary>
    /// Access property to access the users
    /// </summary>
    public Users Users
    {
      get { return _thisUsers; }
    }

    /// <summary>
    /// This method verifies the user information with the user provider
    /// and returns true if the authentication passes otherwise returns
    /// false as failure
    /// </summary>
    /// <param name="userName">user to be verified</param>
    /// <param name="password">valid password for the given user account</param>
    /// <returns>true for successful login otherwise false</returns>
    public bool Authenticate(string userName, string password)
    {
      bool isValidUser = false;

      try
      {
        // If Initialize has not run, _thisUsers is null. The resulting exception is caught and
        // wrapped below.
        User user = _thisUsers.GetUserByName(userName);

        // An unknown user name gives false, not an exception.
        if (user != null)
        {
          isValidUser = user.ValidatePassword(password);
        }
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string errorMessage = string.Format(CommonAppResources.XML_PSWD_VALIDATION_FAILED, userName);
        // Every failure, including a malformed stored hash, surfaces as an Exception naming the
        // user, with the cause as inner exception.
        throw new Exception(errorMessage, exp);
      }

      return isValidUser;
    }

    /// <summary>
    /// User management singleton instance
    /// </summary>
    private static readonly UserManagementService _instance = new UserManagementService();

  }
}
