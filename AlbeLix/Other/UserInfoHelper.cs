using System;
using System.IO;

namespace AlbeLix.Other
{
    /// <summary>
    /// The user info that all products share: one file in the folder "Obrotia" under the user's application data.
    /// </summary>
    public static class UserInfoHelper
    {
        private const string FileName = "userinfo.txt";

        /// <summary>
        /// readOnly false: stores userInfo and returns it. readOnly true: returns what is stored,
        /// or a new user info with a fresh abid when nothing is. folder null means the Obrotia folder.
        /// </summary>
        public static AbUserInfo SetAndReturnUserInfoFromObrotiaFolderFile(AbUserInfo userInfo, bool readOnly, string folder)
        {
            if (folder == null)
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Obrotia");
            }
            string file = Path.Combine(folder, FileName);

            if (!readOnly)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllLines(file, new[] { userInfo.abid ?? string.Empty, userInfo.email ?? string.Empty });
                return userInfo;
            }

            if (!File.Exists(file))
            {
                return new AbUserInfo { abid = Guid.NewGuid().ToString("N") };
            }
            string[] lines = File.ReadAllLines(file);
            return new AbUserInfo
            {
                abid = lines.Length > 0 ? lines[0] : string.Empty,
                email = lines.Length > 1 ? lines[1] : string.Empty
            };
        }
    }
}
