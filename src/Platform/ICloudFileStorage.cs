/*
 * Save-file storage contract keyed by filename. It covers existence and timestamp checks and
 * header reads into a caller-supplied header passed by ref. It also covers synchronous and
 * asynchronous load and save of GameData, with saves returning success as a bool, plus delete,
 * copy, and listing headers by GameSaveType.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Fenratro.Platform
{
    public interface ICloudFileStorage
    {
        bool IsSaveFileExist(string filename);
        void GetSaveFileHeader(string filename, ref Data.PathOfWuxiaSaveHeader header);
        Data.GameData LoadFile(string filename);

        Task<Data.GameData> LoadFileAsync(string filename);

        bool SaveFile(Data.GameData data, string filename);

        Task<bool> SaveFileAsync(Data.GameData data, string filename);

        void DeleteFile(string filename);

        void CopyFile(string oldFilename, string newFilename);

        List<Data.PathOfWuxiaSaveHeader> ListSaveHeaderFile(Data.GameSaveType Type);

        System.DateTime GetFileTimeStamp(string filename);
    }
}
