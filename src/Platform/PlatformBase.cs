/*
 * Base platform component: initialization, achievements and word filtering are left abstract,
 * while save files get default handling on the local file system. Saving and loading turn GameData
 * into bytes through GameDataHepler and read or write them as whole files. Header listing walks a
 * fixed set of numbered slot paths and reads only each file's header. Subclasses can override any
 * file method to send storage elsewhere.
 */
using Steamworks;
using UnityEngine;
using Ninject;
using Newtonsoft.Json;
using System.IO;
using System;
using Fenratro.Data;
using System.Threading.Tasks;

namespace Fenratro.Platform
{
    public abstract class PlatformBase : MonoBehaviour, IPlatform, ICloudFileStorage
    {
        /// <summary>
        /// Slots probed per save type, numbered 0 to 19.
        /// </summary>
        public const int MaxSaveCount = 20;
        /// <summary>
        /// The relative path resolves against the working directory, and {0:00} pads the slot
        /// number, so slot 7 ends in _07.save.
        /// </summary>
        const string SavePath = "SaveData/PathOfWuxia_{0:00}.save";
        const string AutoSavePath = "SaveData/PathOfWuxia_{0:00}.autosave";

        #region IPlatform

        public abstract bool Initialize();

        public abstract bool SetAchievement(string id, int current_value, int max_value);
        public abstract bool GetAchievement(string id);

        public abstract bool ClearAchievement(string id);

        public abstract AchievementData LoadAchievementFile(string filename);

        public abstract bool SaveAchievementFile(AchievementData data, string filename);

        public abstract bool CheckWordLegality(string word);

        public virtual bool IsSaveFileExist(string filename) => File.Exists(filename);

        public virtual void GetSaveFileHeader(string filename, ref PathOfWuxiaSaveHeader header)
        {
            // A missing file leaves the caller's header untouched, so callers should pass in a
            // default header.
            if (!IsSaveFileExist(filename)) return;
            using (FileStream sr = File.OpenRead(filename))
            {
                GameDataHepler.GetSaveHader(sr, ref header);
            }
        }

        public virtual GameData LoadFile(string filename)
        {
            // A missing file yields null instead of an exception; otherwise the whole file is read
            // into memory before decoding.
            if (!File.Exists(filename)) return null;
            byte[] buffer = File.ReadAllBytes(filename);
            return GameDataHepler.LoadFile(buffer);
        }

        public virtual async Task<GameData> LoadFileAsync(string filename)
        {
            if (!File.Exists(filename)) return null;
            byte[] buffer = File.ReadAllBytes(filename);
            return await GameDataHepler.LoadFileAsync(buffer);
        }

        public virtual bool SaveFile(GameData data, string filename)
        {
            // Creates the folder when it does not exist yet, so File.Create below does not fail on
            // a missing directory.
            string folderPath = Path.GetDirectoryName(filename);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            byte[] buffer = GameDataHepler.SaveFile(data);
            // Bytes go to a .tmp sibling first, and the old file is deleted and replaced only
            // after the whole buffer is written, so a failed write leaves the previous save in
            // place.
            string tempFilename = filename + ".tmp";
            using (FileStream sw = File.Create(tempFilename))
            {
                sw.Write(buffer, 0, buffer.Length);
            }
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.Move(tempFilename, filename);
            return true;
        }

        public virtual async Task<bool> SaveFileAsync(GameData data, string filename)
        {
            string folderPath = Path.GetDirectoryName(filename);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // Same temp-file replacement as SaveFile, with encoding and writing awaited.
            byte[] buffer = await GameDataHepler.SaveFileAsync(data);
            string tempFilename = filename + ".tmp";
            using (FileStream sw = File.Create(tempFilename))
            {
                await sw.WriteAsync(buffer, 0, buffer.Length);
            }
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }
            File.Move(tempFilename, filename);
            return true;
        }

        public virtual void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public virtual void CopyFile(string oldFilename, string newFilename) => File.Copy(oldFilename, newFilename, true);

        public virtual System.Collections.Generic.List<PathOfWuxiaSaveHeader>
            ListSaveHeaderFile(GameSaveType Type = GameSaveType.Manual)
        {
            var result = new System.Collections.Generic.List<PathOfWuxiaSaveHeader>();
            // Each slot adds one entry, a default header when its file is missing, so the list has
            // MaxSaveCount items and index i matches slot i.
            string path = Type == GameSaveType.Auto ? AutoSavePath : SavePath;
            for (int i = 0; i < MaxSaveCount; ++i)
            {
                string p = string.Format(path, i);

                var header = new PathOfWuxiaSaveHeader();
                GetSaveFileHeader(p, ref header);

                result.Add(header);
            }
            return result;
        }

        public virtual DateTime GetFileTimeStamp(string path) => File.GetLastWriteTime(path);
        #endregion
    }
}
