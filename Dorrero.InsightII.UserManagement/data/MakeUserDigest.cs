// Build step (not part of the assembly): writes UserDigest.xml beside Dorrero.InsightII.UserManagement.dll,
// encrypted by XMLStorageProvider's own routine and filled through Users.Create from the plain users file.
// Arguments: <users file: name;description;password per line> <dependency assemblies, ';'-separated>
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Dorrero.InsightII.Interfaces;
using Dorrero.InsightII.UserManagement;

static class MakeUserDigest
{
  static void Main(string[] args)
  {
    AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
      Array.Find(args[1].Split(';'), p => Path.GetFileNameWithoutExtension(p) == new AssemblyName(e.Name).Name) is string dll ? Assembly.LoadFrom(dll) : null;
    Make(args[0]);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  static void Make(string usersFile)
  {
    string digest = Path.Combine(Path.GetDirectoryName(typeof(Users).Assembly.Location), "UserDigest.xml");
    string plain = Path.GetTempFileName();
    File.WriteAllText(plain, "<UserDigest />");
    typeof(XMLStorageProvider).GetMethod("EncryptXML", BindingFlags.NonPublic | BindingFlags.Instance)
      .Invoke(new XMLStorageProvider(digest), new object[] { plain, digest });

    UserManagementService.Instance.Initialize();
    // Users reads a digest without users as no collection (a shipped digest always holds users): start one.
    typeof(Users).GetField("_thisUsers", BindingFlags.NonPublic | BindingFlags.Instance)
      .SetValue(UserManagementService.Instance.Users, new Dictionary<string, IUserInfo>());
    foreach (string line in File.ReadAllLines(usersFile))
    {
      string[] field = line.Split(';');
      if (field.Length == 3 && UserManagementService.Instance.Users.Create(field[0], field[1], field[2]) == null)
      {
        throw new Exception("User not created: " + field[0]);
      }
    }
  }
}
