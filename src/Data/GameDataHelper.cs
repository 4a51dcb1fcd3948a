/*
 * Reads and writes save games. A binary save is the ASCII tag, then an LZ4-compressed MessagePack
 * save header, then the LZ4-compressed MessagePack game data, all encoded with FenratroResolver.
 * Loading reads the tag, skips a leading UTF-8 byte order mark, decodes both objects in turn and
 * runs every SaveDataPatch action on the result, while the header readers stop after the save
 * header and leave the game data unread. Async variants queue the synchronous calls as tasks, and
 * a separate writer emits a text dump with the data as JSON.
 */
using System.Threading.Tasks;
using MessagePack;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Logger = Fenratro.Logger;

namespace Fenratro.Data
{
    internal static class SaveDataPatch
    {
        /// <summary>
        /// Run in array order on each GameData that loads successfully, before LoadFile returns it;
        /// with the array empty as declared, no patch runs.
        /// </summary>
        internal static Action<GameData>[] Patch = new Action<GameData>[] {
        };
    }

    public static class GameDataHepler
    {
        #region Load
        public static GameData LoadFile(byte[] buffer)
        {
            GameData data = null;
            // The byte-array overloads wrap the buffer in a stream and reader, delegate, and
            // dispose both once the read has returned.
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                using (StreamReader sr = new StreamReader(ms))
                {
                    data = LoadFile(sr);
                }
            }
            return data;
        }
        
        public static GameData LoadFile(StreamReader sr)
        {
            // Reads SaveFileHeader.HeaderSize raw bytes from the base stream, bypassing the
            // reader's text decoding.
            byte[] header = new byte[SaveFileHeader.HeaderSize];
            //For UTF-8
            sr.BaseStream.Read(header, 0, header.Length);
            // A UTF-8 byte order mark (EF BB BF) shifts the tag by three bytes, so the stream is
            // moved to offset 3 and the tag read again.
            if (header[0] == 0xef && header[1] == 0xbb && header[2] == 0xbf)
            {
                sr.BaseStream.Position = 3;
                sr.BaseStream.Read(header, 0, header.Length);
            }

            GameData data = null;
            string headerStr = Encoding.ASCII.GetString(header);
            Logger.Log("Read Data Format = " + headerStr);
            // Only this exact tag is accepted; any other header logs an error and returns null
            // without reading further.
            if (headerStr == "WUXIASCHOOL_B_1_0")
            {
                // The save header is decoded only to move the stream past it; readStrict true
                // makes each call consume just its own object, so the game data read starts where
                // the header ended.
                var saveHeader = LZ4MessagePackSerializer.Deserialize<PathOfWuxiaSaveHeader>(sr.BaseStream, FenratroResolver.Instance, true);
                data = LZ4MessagePackSerializer.Deserialize<GameData>(sr.BaseStream, FenratroResolver.Instance, true);
            }
            else
            {
                Logger.LogError("存檔 Header 錯誤 " + GameConfig.GameDataHeader + " !!");
                return null;
            }
            if (data != null)
            {
                // Patches see the fully decoded data and may change it in place; a null result
                // skips them.
                for (int i = 0; i < SaveDataPatch.Patch.Length; i++)
                {
                    SaveDataPatch.Patch[i](data);
                }
            }
            return data;
        }
		
		public static async Task<GameData> LoadFileAsync(byte[] buffer)
        {
            GameData data = null;
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                using (StreamReader sr = new StreamReader(ms))
                {
                    // Awaited inside the using blocks so the stream stays open until the
                    // background load has finished.
                    data = await LoadFileAsync(sr);
                }
            }
            return data;
        }
        
        public static async Task<GameData> LoadFileAsync(StreamReader sr)
        {
            // Task.Factory.StartNew queues the synchronous LoadFile; the caller must leave the
            // reader alone until the task completes.
            return await Task.Factory.StartNew(() => LoadFile(sr));
        }
        #endregion
        #region Save
        public static void SaveFile(GameData data, string filename)
        {
            // The header copies display data from the game state: the player's full name, quest
            // name, calendar position, save and play time, and the screenshot decoded from
            // GameData's static base64 string, which throws if that string is not valid base64.
            var header = new PathOfWuxiaSaveHeader()
            {
                Name = data.Exterior[GameConfig.Player].FullName(),
                QuestName = data.Quest.GetQuestName(),
                Year = data.Round.CurrentYear,
                Month = data.Round.CurrentMonth,
                RoundOfMonth = data.Round.CurrentRoundOfMonth,
                CurrentTime = data.Round.CurrentTime,
                SaveTime = DateTime.Now,
                TotalTime = data.TotalTime,
                ScreenShotSize = GameData.ScreenShotSize,
                ScreenShotData = Convert.FromBase64String(GameData.ScreenShot),
                GameVersion = data.GameVersion
            };
            // Writes a readable text dump rather than a binary save: the tag twice, one header
            // value per line, the screenshot size as "x, y, 0", the base64 screenshot, then the
            // game data as JSON.
            if (GameConfig.GameDataHeader == "WUXIASCHOOL_B_1_0")
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(GameConfig.GameDataHeader);
                sb.AppendLine(GameConfig.GameDataHeader);
                sb.AppendLine(header.Name);
                sb.AppendLine(header.QuestName);
                sb.AppendLine(header.Year.ToString());
                sb.AppendLine(header.Month.ToString());
                sb.AppendLine(header.RoundOfMonth.ToString());
                sb.AppendLine(header.CurrentTime.ToString());
                sb.AppendLine(header.SaveTime.ToString());
                sb.AppendLine(header.TotalTime.ToString());
                sb.AppendLine(string.Format("{0}, {1}, 0", header.ScreenShotSize.x, header.ScreenShotSize.y));
                sb.AppendLine(GameData.ScreenShot);
                string json = LZ4MessagePackSerializer.ToJson(data, FenratroResolver.Instance);
                sb.Append(json);

                // The filename is substituted into GameConfig.DebugSaveFilePath, and an existing
                // file at that path is overwritten.
                File.WriteAllText(string.Format(GameConfig.DebugSaveFilePath, filename), sb.ToString());
            }
            else
            {
                Logger.LogError("存檔 Header 錯誤 " + GameConfig.GameDataHeader + " !!");
            }
        }
        
        public static byte[] SaveFile(GameData data)
        {
            // HasData is set true only on this binary path; a default-constructed header reports
            // false.
            var header = new PathOfWuxiaSaveHeader()
            {
                Name = data.Exterior[GameConfig.Player].FullName(),
                QuestName = data.Quest.GetQuestName(),
                Year = data.Round.CurrentYear,
                Month = data.Round.CurrentMonth,
                RoundOfMonth = data.Round.CurrentRoundOfMonth,
                CurrentTime = data.Round.CurrentTime,
                SaveTime = DateTime.Now,
                TotalTime = data.TotalTime,
                ScreenShotSize = GameData.ScreenShotSize,
                ScreenShotData = Convert.FromBase64String(GameData.ScreenShot),
                HasData = true,
                GameVersion = data.GameVersion
            };
            // Only this tag is written; with any other configured tag an error is logged and null
            // returned.
            if (GameConfig.GameDataHeader == "WUXIASCHOOL_B_1_0")
            {
                // The tag is written raw, with no length prefix or terminator, so the loader's
                // fixed HeaderSize read must equal the tag's length for its string comparison to
                // succeed.
                byte[] GameDataHeader = Encoding.ASCII.GetBytes(GameConfig.GameDataHeader);
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(GameDataHeader, 0, GameDataHeader.Length);     
                    LZ4MessagePackSerializer.Serialize(ms, header, FenratroResolver.Instance);
                    LZ4MessagePackSerializer.Serialize(ms, data, FenratroResolver.Instance);
                    return ms.ToArray();
                }
            }
            else
            {
                Logger.LogError("存檔 Header 錯誤 " + GameConfig.GameDataHeader + " !!");
                return null;
            }
        }
        
        public static async Task<byte[]> SaveFileAsync(GameData data)
        {
            // Same pattern as LoadFileAsync: the synchronous SaveFile runs inside a started task
            // and its byte array is awaited.
            return await Task.Factory.StartNew(() => SaveFile(data));
        }
        #endregion
        #region Header
        /// <summary>
        /// The header readers fill header only when the tag matches; on any other tag the caller's
        /// header is left as passed in.
        /// </summary>
        public static void GetSaveHader(byte[] buffer, ref PathOfWuxiaSaveHeader header)
        {
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                using (StreamReader sr = new StreamReader(ms))
                {
                    GetSaveHader(sr, ref header);
                }
            }
        }
        
        public static void GetSaveHader(Stream stream, ref PathOfWuxiaSaveHeader header)
        {
            // Disposing this reader also disposes the caller's stream.
            using (StreamReader sr = new StreamReader(stream))
            {
                GetSaveHader(sr, ref header);
            }
        }
        
        public static void GetSaveHader(StreamReader sr, ref PathOfWuxiaSaveHeader header)
        {
            byte[] bheader = new byte[SaveFileHeader.HeaderSize];
            //For UTF-8
            sr.BaseStream.Read(bheader, 0, bheader.Length);
            if (bheader[0] == 0xef && bheader[1] == 0xbb && bheader[2] == 0xbf)
            {
                sr.BaseStream.Position = 3;
                sr.BaseStream.Read(bheader, 0, bheader.Length);
            }

            string headerStr = Encoding.ASCII.GetString(bheader);
            Logger.Log("Read Header Format = " + headerStr);
            if (headerStr == "WUXIASCHOOL_B_1_0")
            {
                // Stops after the save header; the game data that follows is never decoded here.
                header = LZ4MessagePackSerializer.Deserialize<PathOfWuxiaSaveHeader>(sr.BaseStream, FenratroResolver.Instance, true);
            }
        }
        #endregion
    }
}
