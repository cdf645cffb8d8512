using System.IO;
using UnityEngine;

namespace ELLEDEX.SaveLoad
{
    public static class SaveLoadManager
    {
        private const string c_strSaveFolder = "SaveData";

        /// <summary>The folder the save files are in, or null while there is none.</summary>
        public static string strGetSaveFileRootFolder()
        {
            string strFolder = Path.Combine(Application.persistentDataPath, c_strSaveFolder);
            return Directory.Exists(strFolder) ? strFolder : null;
        }
    }
}
