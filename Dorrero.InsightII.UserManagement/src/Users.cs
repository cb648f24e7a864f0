using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.IO;

using Dorrero.Resources;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.UserManagement
{
  public class Users
  {
    /// <summary>
    /// Cache for user information list as a collection of user info object
    /// </summary>
    private Dictionary<string, IUserInfo> _thisUsers;

    /// <summary>
    /// User digest storage provider as the day one implementation provide
    /// </summary>
    private IStorageProvider _thisProvider;

    /// <summary>
    /// Internal constructor allows to initialize user digest storage provider
    /// </summary>
    internal Users()
    {
      string administrationFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      string userDigestPagePath = string.Format("{0}\\{1}", administrationFolderPath, "UserDigest.xml");
      _thisProvider = new XMLStorageProvider(userDigestPagePath);

      // retrieve all users
      _thisUsers = _thisProvider.GetAllUsers();
    }

    /// <summary>
    /// This method creates the salted password string (password + <random gen salted string) <md5 hash in BASE64>>
    /// </summary>
    /// <param name="password">password to be encrypted</param>
    /// <returns>salted encrypted password</returns>
    private string CreateSaltedPasswordHash(string password)
    {
      // creates randome salt of base64 string
      // 16 bytes of salt gives 24 characters of Base64 string
      RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider();
      byte[] salt = new byte[16];
      rngCsp.GetNonZeroBytes(salt);
      string saltedStr = Convert.ToBase64String(salt);

      string saltedPassword = password + saltedStr;

      //Create a new instance of the MD5 object.
      MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();

      //Get the hash of the salted password
      byte[] hash = md5Provider.ComputeHash(Encoding.ASCII.GetBytes(saltedPassword));

      //change the bytes into a string
      string strMD5 = EncryptDecrypt.ByteArrayToString(hash);

      // hash + salt form a salted hash
      return strMD5 + saltedStr;
    }

    /// <summary>
    /// This method creates user with given user account name and password
    /// int the digest user file
    /// </summary>
    /// <param name="name">account name of the user</param>
    /// <param name="password">password as a plain text of the user</param>
    /// <returns>newly created user object</returns>
    public User Create(string name, string description, string password)
    {
      User user;
      IUserInfo userInfo = null;

      try
      {
        user = null;
        userInfo = null;

        // create in the provider
        userInfo = _thisProvider.CreateUser(name, description, CreateSaltedPasswordHash(password));

        if (userInfo != null)
        {
          _thisUsers.Add(userInfo.ID, userInfo);
          user = new User(userInfo);
        }
        return user;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string errorMessage = string.Format(CommonAppResources.CREATE_USER_FAILED, name);
        throw new Exception(errorMessage, exp);
      }
    }

    /// <summary>
    /// This method removes the user from the digest file
    /// </summary>
    /// <param name="user"></param>
    public void Delete(User user)
    {
      try
      {
        IUserInfo currentUser = _thisUsers[user.ID];
        if (_thisProvider.DeleteUser(currentUser))
        {
          _thisUsers.Remove(user.ID);
        }
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string errorMessage = string.Format(CommonAppResources.DELETE_USER_FAILED, user.Name);
        throw new Exception(errorMessage, exp);
      }
    }

    public int Count
    {
      get
      {
        try
        {
          return _thisUsers.Count;
        }
        catch (System.Exception exp)
        {
          LogWriter.Write(LogWriter.Level.Error, exp.Message);
          throw new Exception(CommonAppResources.GET_USERS_COUNT_FAILED, exp);
        }
      }
    }

    public User this[int index]
    {
      get
      {
        User user = null;
        try
        {
          if (_thisUsers != null)
          {
            user = new User(_thisUsers.ElementAt(index).Value);
          }
        }
        catch (System.Exception exp)
        {
          LogWriter.Write(LogWriter.Level.Error, exp.Message);
          throw new Exception(CommonAppResources.USER_INDEX_FAILED, exp);
        }

        return user;
      }
    }

    /// <summary>
    /// This method gets a user object for the given user name
    /// </summary>
    /// <param name="name">name of the user</param>
    /// <returns>user object if found otherwise null</returns>
    public User GetUserByName(string name)
    {
      User user = null;

      try
      {
        if (_thisUsers != null && _thisUsers.Count > 0)
        {
          for (int index = 0; index < _thisUsers.Count; index++)
          {
            IUserInfo userInfo = _thisUsers.ElementAt(index).Value;

            if (string.Compare(userInfo.Name.ToString(), name, true) == 0)
            {
              user = new User(userInfo);
              break;
            }
          }
        }
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string message = string.Format(CommonAppResources.GET_USER_FAILED, name);
        throw new Exception(message, exp);
      }
      return user;
    }

    /// <summary>
    /// This method updates user information
    /// </summary>
    /// <param name="user">user object tobe updated</param>
    /// <param name="name">new name</param>
    /// <param name="oldPwd">old password</param>
    /// <param name="newPwd">new password</param>
    /// <returns>true if succesfull otherwise false</returns>
    public bool Update(User user, string newName, string description, string oldPwd, string newPwd)
    {
      IUserInfo userInfo = _thisUsers[user.ID];

      // validate old password; a wrong one updates nothing
      if (user.ValidatePassword(oldPwd))
      {
        userInfo = _thisProvider.UpdateUser(userInfo, newName, description, userInfo.HashPassword, CreateSaltedPasswordHash(newPwd));
      }
      else
      {
        userInfo = null;
      }

      if (userInfo != null)
      {
        _thisUsers[user.ID] = userInfo;
        return true;
      }
      return false;
    }

    public bool Update(User user, string newName, string description)
    {
      IUserInfo userInfo = _thisUsers[user.ID];

      userInfo = _thisProvider.UpdateUser(userInfo, newName, description, null, null);

      if (userInfo != null)
      {
        _thisUsers[user.ID] = userInfo;
        return true;
      }
      return false;
    }
  }
}
