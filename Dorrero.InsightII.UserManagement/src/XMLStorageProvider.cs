using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Dorrero.Resources;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.Utilities;

namespace Dorrero.InsightII.UserManagement
{
  public class XMLStorageProvider : IStorageProvider
  {
    /// <summary>
    /// XML Storage provider component name
    /// </summary>
    private const string COMPONENT_NAME = "XMLStorageProvider";

    /// <summary>
    /// Manifest resource name for user digest xsd
    /// </summary>
    private const string MENIFEST_RES_USERDIGEST = "Dorrero.InsightII.Utilities.XSD.UserDigest.xsd";

    /// <summary>
    /// Key for CSP provider to acquire RSA Key
    /// </summary>
    private const string CSP_KEY = "MyKeyContainer";

    /// <summary>
    /// Key for acquire RSA key information
    /// </summary>
    private const string CSP_RSA_KEY = "rsaKey";

    /// <summary>
    /// Root XML tag for encrypted xml
    /// </summary>
    private const string ROOTTAG_ENCRYPTXML = "connectionString";

    /// <summary>
    /// Container tag for storing encrypted information
    /// </summary>
    private const string CONTAINER_ATTRIBUTE = "ConnStrValue";
    
    /// <summary>
    /// Path of the user digest file
    /// </summary>
    private string _thisProviderPath;

    /// <summary>
    /// Cached user digest information
    /// </summary>
    private UserDigest _thisUserDigest;

    /// <summary>
    /// XMLStorageProvider constructor initializes it's local data members
    /// </summary>
    /// <param name="providerPath"></param>
    public XMLStorageProvider(string providerPath)
    {
      try
      {
        // get the given provider path
        _thisProviderPath = providerPath;

        if (!File.Exists(_thisProviderPath))
        {
          throw new FileNotFoundException();
        }
      }
      catch (FileNotFoundException exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);        
      }
    }

    /// <summary>
    /// This is the key used to encrypt a file
    /// </summary>
    private string _encryptionKey = "<encryption-key>";

    /// <summary>
    /// This method creates the user in the XML storage provider
    /// </summary>
    /// <param name="userName">user to be created</param>
    /// <param name="password">valid password for the given user account</param>
    /// <returns>instance of UserInfo provider if successul otherwise null</returns>
    public IUserInfo CreateUser(string userName, string description, string hashPwd)
    {
      IUserInfo userInfo = null;

      try
      {
        if (string.IsNullOrEmpty(userName))
        {
          throw new NullReferenceException();
        }

        if (File.Exists(_thisProviderPath))
        {
          if (_thisUserDigest == null)
          {
            _thisUserDigest = ReadUserDigestInformation();
          }

          // get the reference for all user digst users
          UserDigestUser[] users = _thisUserDigest.user;

          if (users != null)
          {
            UserDigestUser thisUserDigestUser = GetUserByName(users, userName);
            if (thisUserDigestUser != null)
            {
              // already exsit return null
              string message = string.Format("User {0} already exist in system", userName);
              LogWriter.Write(LogWriter.Level.Error, message);
              return null;
            }
          }

          UserDigestUser newUserDigestUser = new UserDigestUser();
          newUserDigestUser.id = Guid.NewGuid().ToString();
          newUserDigestUser.name = userName;
          newUserDigestUser.description = description;
          newUserDigestUser.password = hashPwd;

          if (users == null)
          {
            _thisUserDigest.user = new UserDigestUser[] { newUserDigestUser };
            users = _thisUserDigest.user;
          }
          else
          {
            ArrayList userDigestUsers = new ArrayList(users);

            if (newUserDigestUser != null)
            {
              userDigestUsers.Add(newUserDigestUser);
            }

            _thisUserDigest.user = (UserDigestUser[])userDigestUsers.ToArray(typeof(UserDigestUser));
          }

          // store back the user digest information
          RunSerializer(typeof(UserDigest), _thisProviderPath, _thisUserDigest);

          // convert this to user info object
          userInfo = new UserInfo(newUserDigestUser.id, userName, description, hashPwd);
        }

      }
      catch (SchemaValidationFailedException)
      {
        throw;
      }
      catch (FileDecryptionFailedException fileDecryptionFailedException)
      {
        throw fileDecryptionFailedException;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string errorLogMessage = string.Format(CommonAppResources.XMLSTORAGE_CREATE_USER_FAILED, userName);
        throw new Exception(errorLogMessage, exp);
      }
      return userInfo;
    }

    /// <summary>
    /// This method deletes the user in the XML storage provider
    /// </summary>
    /// <param name="userName">user to be deleted</param>
    /// <returns>true if successful otherwise false</returns>
    public bool DeleteUser(IUserInfo userInfo)
    {
      bool userDeleted = false;

      try
      {
        if (File.Exists(_thisProviderPath))
        {
          if (_thisUserDigest == null)
          {
            _thisUserDigest = ReadUserDigestInformation();
          }

          UserDigestUser[] users = _thisUserDigest.user;
          UserDigestUser user = GetUserByName(users, userInfo.Name);
          if (user != null)
          {
            ArrayList updatedUsers = new ArrayList(users);
            updatedUsers.Remove(user);
            _thisUserDigest.user = (UserDigestUser[])updatedUsers.ToArray(typeof(UserDigestUser));

            // store back the user digest information
            RunSerializer(typeof(UserDigest), _thisProviderPath, _thisUserDigest);
            userDeleted = true;
          }
          else
          {
            string message = string.Format(CommonAppResources.USER_NOT_EXIST, userInfo.Name);
            LogWriter.Write(LogWriter.Level.Error, message);
          }
        }

      }
      catch (SchemaValidationFailedException)
      {
        throw;
      }
      catch (FileDecryptionFailedException fileDecryptionFailedException)
      {
        throw fileDecryptionFailedException;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string errorMessage = string.Format(CommonAppResources.XMLSTORAGE_DELETE_USER_FAILED, userInfo.Name);
        throw new Exception(errorMessage, exp);
      }
      return userDeleted;
    }

    /// <summary>
    /// This method retireves all the users from the XML storage provider
    /// </summary>
    /// <returns>IDictionary of user information if successful otherwise null</returns>
    public Dictionary<string, IUserInfo> GetAllUsers()
    {
      try
      {
        Dictionary<string, IUserInfo> allUserInfo = null;

        if (File.Exists(_thisProviderPath))
        {
          if (_thisUserDigest == null)
          {
            _thisUserDigest = ReadUserDigestInformation();
          }

          UserDigestUser[] users = _thisUserDigest.user;
          if (users != null && users.Length > 0)
          {
            allUserInfo = new Dictionary<string, IUserInfo>();
            foreach (var user in users)
            {
              IUserInfo userInfo = new UserInfo(user.id, user.name, user.description, user.password);
              allUserInfo.Add(user.id, userInfo);
            }
          }
        }
        return allUserInfo;

      }
      catch (SchemaValidationFailedException)
      {
        throw;
      }
      catch (FileDecryptionFailedException fileDecryptionFailedException)
      {
        throw fileDecryptionFailedException;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        throw new Exception(CommonAppResources.GET_ALL_USERS, exp);
      }
    }

    /// <summary>
    /// This method updates the user in the XML storage provider
    /// </summary>
    /// <param name="userName">user to be updated</param>
    /// <param name="password">valid password for the given user account</param>
    /// <returns>true if successful otherwise false</returns>
    public IUserInfo UpdateUser(IUserInfo userInfo, string newName, string newDes, string oldPwd, string changePwd)
    {
      IUserInfo updatedUser = null;
      try
      {
        if (File.Exists(_thisProviderPath))
        {
          if (_thisUserDigest == null)
          {
            _thisUserDigest = ReadUserDigestInformation();
          }

          UserDigestUser[] users = _thisUserDigest.user;
          if (users != null)
          {
            UserDigestUser user = GetUserByName(users, userInfo.Name);

            if (user != null)
            {
              user.name = newName;
              user.description = newDes;

              if (oldPwd != null && changePwd != null)
              {
                if (oldPwd == user.password)
                {
                  user.password = changePwd;
                }
              }

              // store back the user digest information
              RunSerializer(typeof(UserDigest), _thisProviderPath, _thisUserDigest);

              updatedUser = new UserInfo(userInfo.ID, newName, newDes, user.password);
            }
          }
        }

      }
      catch (SchemaValidationFailedException)
      {
        throw;
      }
      catch (FileDecryptionFailedException fileDecryptionFailedException)
      {
        throw fileDecryptionFailedException;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string errorMessage = string.Format(CommonAppResources.XMLSTORAGE_UPDATE_USER_FAILED, userInfo.Name);
        throw new Exception(errorMessage, exp);
      }
      return updatedUser;
    }

    /// <summary>
    /// This method reads information about user digest through
    /// serialization process
    /// </summary>
    /// <returns>UserDigest object if successfull otherwise null</returns>
    private UserDigest ReadUserDigestInformation()
    {
      UserDigest userDigest = null;
      try
      {
        // decrypt the xml file in temp file
        string tempDecryptedFilePath = DecryptXML(_thisProviderPath);
        // validate xml against XSD
        ValidatingUserDigestXML(tempDecryptedFilePath);

        // actual serialization
        using (XmlReader reader = XmlReader.Create(tempDecryptedFilePath))
        {
          XmlSerializer serializer = new XmlSerializer(typeof(UserDigest));
          userDigest = (UserDigest)serializer.Deserialize(reader);
        }
        File.Delete(tempDecryptedFilePath);
      }
      catch (SchemaValidationFailedException)
      {
        throw;
      }
      catch (FileDecryptionFailedException)
      {
        throw;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        throw new Exception("Users information can not be retrieved from XML", exp);
      }

      return userDigest;
    }

    /// <summary>
    /// This method validates the user digest xml against the user digest xsd
    /// </summary>
    /// <param name="xmlFileName">physical user digest xml file name</param>
    private void ValidatingUserDigestXML(string xmlFileName)
    {
      try
      {
        //Create the XmlDocument.
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(xmlFileName);

        // get the embedded user digest schema
        Stream xsdStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Dorrero.InsightII.UserManagement.UserDigest.xsd");

        // read from the manifest resource 
        XmlTextReader schemaReader = new XmlTextReader(xsdStream);

        //Create the schema set
        XmlSchemaSet schemaSet = new XmlSchemaSet();
        schemaSet.Add(null, schemaReader);
        doc.Schemas = schemaSet;

        //add validation event handler
        doc.Validate(new ValidationEventHandler(settings_ValidationEventHandler));
      }
      catch (SchemaValidationFailedException)
      {
        throw;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        throw new Exception(CommonAppResources.XMLSTORAGE_VALIDATESCHEMA_FAILED, exp);
      }
    }

    /// <summary>
    /// This method allows to run the serialization method with the given object
    /// and filename
    /// </summary>
    /// <param name="type"></param>
    /// <param name="filePath"></param>
    /// <param name="serializedObject"></param>
    private void RunSerializer
    (
      Type type,
      string filePath,
      object serializedObject
    )
    {
      TextWriter textWriter = null;
      try
      {
        XmlSerializer serializer = new XmlSerializer(type);

        // decrypt the file to a temp xml file
        string decryptedTempPath = DecryptXML(filePath);

        // create a new file and serialize and save it
        textWriter = new StreamWriter(decryptedTempPath);

        // serialization
        serializer.Serialize(textWriter, serializedObject);
        textWriter.Flush();
        textWriter.Close();

        // encrypt back the decrypted temp path
        EncryptXML(decryptedTempPath, filePath);
      }
      catch (FileDecryptionFailedException fileDecryptionFailedException)
      {
        throw fileDecryptionFailedException;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        throw new Exception("Serialization operation failed for storing user management info", exp);
      }
    }

    /// <summary>
    /// XML Validation event handler method
    /// </summary>
    /// <param name="sender">event originator</param>
    /// <param name="args">event description</param>
    private void settings_ValidationEventHandler(object sender, ValidationEventArgs exp)
    {
      LogWriter.Write(LogWriter.Level.Error, exp.Message);
      throw new SchemaValidationFailedException("User digest file is invalid", (string)null);
    }

    /// <summary>
    /// This method locates and returns a user having the given user name
    /// </summary>
    /// <param name="users">user collection to sreach for</param>
    /// <param name="userName">user name to be searched for</param>
    /// <returns>UserDigestUser object if found otherwise null</returns>
    private UserDigestUser GetUserByName(UserDigestUser[] users, string userName)
    {
      UserDigestUser user = null;
      try
      {
        if (users != null)
        {
          for (int index = 0; index < users.Length; index++)
          {
            if (string.Compare(users[index].name, userName, true) == 0)
            {
              user = users[index];
              break;
            }
          }
        }
        return user;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string message = string.Format(CommonAppResources.XMLSTORAGE_GET_USER_FAILED, userName);
        throw new Exception(message, exp);
      }
    }

    private UserDigestUser GetUser(UserDigestUser[] users, string userId)
    {
      UserDigestUser user = null;
      try
      {
        if (users != null)
        {
          for (int index = 0; index < users.Length; index++)
          {
            if (string.Compare(users[index].name, userId.ToString()) == 0)
            {
              user = users[index];
              break;
            }
          }
        }
        return user;
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        string message = string.Format("User information for {0} can not be retrieved from collection", userId);
        throw new Exception(message, exp);
      }
    }

    /// <summary>
    /// This method helps to encrypt the given xml and places in the target file path
    /// </summary>
    /// <param name="targetFilePath">target file path where encryped data to be placed</param>
    private void EncryptXML(string tempXML, string targetFilePath)
    {
      try
      {
        // encrypt 

        //Fixed salt for the key derivation
        byte[] salt = Encoding.ASCII.GetBytes("<encryption-salt>");
        Rfc2898DeriveBytes k1 = new Rfc2898DeriveBytes(_encryptionKey, salt);

        RijndaelManaged myRijndael = new RijndaelManaged();
        myRijndael.Key = k1.GetBytes(myRijndael.KeySize / 8); //set the key

        myRijndael.IV = k1.GetBytes(myRijndael.BlockSize / 8); //set the IV up

        //Create a new file stream to read the decrypted file data.
        FileStream fsDecrypted = new FileStream(tempXML, FileMode.Open, FileAccess.Read);

        byte[] data = new byte[fsDecrypted.Length];
        fsDecrypted.Read(data, 0, (int)fsDecrypted.Length);

        //Create a new Rijndael Encryptor
        ICryptoTransform desencrypt = myRijndael.CreateEncryptor();

        fsDecrypted.Close();
        File.Delete(tempXML);

        //Create a new file stream to save the encrypted data
        FileStream fsEncrypted = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write);

        //Create a CryptoStream. 
        CryptoStream cryptostream = new CryptoStream(fsEncrypted, desencrypt, CryptoStreamMode.Write);

        //Write to the output stream,
        cryptostream.Write(data, 0, data.Length);

        //Close the Cryptographic stream.
        cryptostream.Close();

        //Close the output file
        fsEncrypted.Close();
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        throw exp;
      }
    }

    /// <summary>
    /// Helper method to decript the xml to a temp file
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns>file path to the decryted xml file</returns>
    private string DecryptXML(string filePath)
    {
      try
      {
        // de-crypt

        //Fixed salt for the key derivation
        byte[] salt = Encoding.ASCII.GetBytes("<encryption-salt>");
        Rfc2898DeriveBytes k1 = new Rfc2898DeriveBytes(_encryptionKey, salt);

        RijndaelManaged myRijndael = new RijndaelManaged();
        myRijndael.Key = k1.GetBytes(myRijndael.KeySize / 8); //set the key

        myRijndael.IV = k1.GetBytes(myRijndael.BlockSize / 8); //set the IV up

        //Create a new Rijndael Decryptor
        ICryptoTransform desencrypt = myRijndael.CreateDecryptor();

        //Create a new file stream to read the encrypted file back.
        FileStream fsEncrypted = new FileStream(filePath, FileMode.Open, FileAccess.Read);

        //Create a CryptoStream. 
        CryptoStream cryptostreamDecr = new CryptoStream(fsEncrypted, desencrypt, CryptoStreamMode.Read);

        //Buffer for the decrypted file contents.
        byte[] fromEncrypt = new byte[fsEncrypted.Length];

        //Read the data out of the crypto stream.
        cryptostreamDecr.Read(fromEncrypt, 0, (int)fsEncrypted.Length);

        //Convert the byte array back into a string.
        UTF8Encoding temp = new UTF8Encoding();

        fsEncrypted.Close();

        //write to a file.
        string tempFolder = Path.GetTempPath();
        string tempFilePath = Path.Combine(tempFolder, Path.GetRandomFileName());
        XmlDocument newXmlDocument = new XmlDocument();
        newXmlDocument.XmlResolver = null;
        string xmlContent = charScrubber(temp.GetString(fromEncrypt));
        newXmlDocument.LoadXml(xmlContent);
        newXmlDocument.Save(tempFilePath);

        cryptostreamDecr.Close();

        return tempFilePath;
      }
      catch (CryptographicException cryptoEx)
      {
        LogWriter.Write(LogWriter.Level.Error, cryptoEx.Message);
        string message = string.Format("{0} file can not be decrypted", filePath);
        throw new FileDecryptionFailedException(message, cryptoEx);
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        throw exp;
      }
    }

    private string charScrubber(string content)
    {
      try
      {
        StringBuilder scrapedChars = new StringBuilder(content.Length);
        foreach (char c in content)
        {
          if (c > 1 && c != 127 && c != '\uFEFF')
          {
            scrapedChars.Append(c);
          }
        }
        content = scrapedChars.ToString();
      }
      catch (System.Exception exp)
      {
        LogWriter.Write(LogWriter.Level.Error, exp.Message);
        throw exp;
      }

      return content;
    }
  }
}
