using System;
using System.Security.Cryptography;
using System.Text;

using Dorrero.Resources;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.UserManagement
{
  /// <summary>
  /// This is representation of the user type
  /// </summary>
  public class User
  {
    /// <summary>
    /// user specific information
    /// </summary>
    private IUserInfo _thisUserInfo;

    /// <summary>
    /// internal constructor to initialize the user info object to the user type
    /// </summary>
    /// <param name="userInfo">user info object to be wrapped with user type</param>
    internal User(IUserInfo userInfo)
    {
      _thisUserInfo = userInfo;
    }

    /// <summary>
    /// Property to get the user id
    /// </summary>
    public string ID
    {
      get { return _thisUserInfo.ID; }
    }

    /// <summary>
    /// Property to get the user name
    /// </summary>
    public string Name
    {
      get { return _thisUserInfo.Name; }
      set { _thisUserInfo.Name = value; }
    }

    /// <summary>
    /// Property to get the user description
    /// </summary>
    public string Description
    {
      get { return _thisUserInfo.Description; }
    }

    /// <summary>
    /// This method validates the given password with the
    /// user collection password store
    /// </summary>
    /// <param name="pwd">password to be validated</param>
    /// <returns>true if the given password matches with the collection
    /// otherwise false</returns>
    public bool ValidatePassword(string password)
    {
      bool isPasswordValid = false;

      try
      {
        if (ValidatePasswordForUserDigest(password, _thisUserInfo.HashPassword))
        {
          isPasswordValid = true;
        }
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        // A malformed or null stored hash ends up here and throws rather than returning false. The
        // cause is kept as the inner exception.
        throw new Exception(CommonAppResources.PSWD_VALIDATION_FAILED, exp);
      }

      return isPasswordValid;
    }

    private bool ValidatePasswordForUserDigest(string password, string saltedHash)
    {
      // The stored value is the hash text followed by a 24-character salt. For example, a
      // 56-character value splits into a 32-character hash and a 24-character salt. A value
      // shorter than 24 characters makes Substring throw.
      string salt = saltedHash.Substring(saltedHash.Length - 24);
      /// base64 of 16 byte salt = 24 characters encoded
      string genMd5Hash = saltedHash.Substring(0, saltedHash.Length - 24);
      // The salt goes after the password. A match needs the stored hash to have been built in this
      // same order. Encoding.ASCII turns non-ASCII characters into '?'.
      string saltedPassword = password + salt;

      //Create a new instance of the MD5 object.
      MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();

      //Get the hash of the salted password
      byte[] hash = md5Provider.ComputeHash(Encoding.ASCII.GetBytes(saltedPassword));

      //change the bytes into a string
      string strMD5 = EncryptDecrypt.ByteArrayToString(hash);

      // Compares text forms, so the stored prefix must use the same character casing as
      // ByteArrayToString.
      return genMd5Hash.CompareTo(strMD5) == 0;
    }
  }
}
