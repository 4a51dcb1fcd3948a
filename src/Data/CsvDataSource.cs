/*
 * Loads records of an Item type from delimited text bytes into a dictionary keyed by each record's
 * Id, using FileHelpers with empty lines and "#"-marked lines ignored. The plain version reads the
 * stream in order. The parallel version decodes the bytes as UTF-8, cuts the text into up to four
 * pieces at newlines, and parses the pieces concurrently into a ConcurrentDictionary. In both
 * versions a duplicate Id is logged and the record already stored is kept.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using FileHelpers;

namespace Fenratro.Data
{
    public class CsvDataSource<T> : Dictionary<string, T> where T : Item
    {
        public CsvDataSource(byte[] data)
        {
            // Null or empty input leaves the dictionary empty.
            if (data == null || data.Length == 0) return;

            MemoryStream stream = new MemoryStream(data);
            StreamReader reader = new StreamReader(stream);
            FileHelperAsyncEngine<T> engine = new FileHelperAsyncEngine<T>();
            engine.Options.IgnoreEmptyLines = true;
            engine.Options.IgnoreCommentedLines.CommentMarker = "#";
            engine.Options.IgnoreCommentedLines.InAnyPlace = true;

            using (engine.BeginReadStream(reader))
            {
                foreach (T record in engine)
                {
                    // A repeated Id is logged and the later record is dropped.
                    if (ContainsKey(record.Id))
                        UnityEngine.Debug.LogError(typeof(T).Name + " 有重複項目 Id = " + record.Id);
                    else
                        Add(record.Id, record);
                }
            }

            stream.Dispose();
            reader.Close();
            reader.Dispose();
            engine.Close();
        }
    }

    public class ParallelizedCsvDataSource<T> : ConcurrentDictionary<string, T> where T : Item
    {
        /// <summary>
        /// Cuts str at the first newline at or after the 1/4, 1/2 and 3/4 marks. For a length of
        /// 100 the marks are 25, 50 and 75; with newlines found at 27, 52 and 80, the pieces cover
        /// characters 0–27, 28–52, 53–80 and 81–99. Strings shorter than 4, or text where any mark
        /// has no newline after it, come back as one piece.
        /// </summary>
        private static string[] Split(string str)
        {
            if (str.Length < 4)
                return new string[] { str };

            int half = str.Length / 2;
            int quarter = half / 2;
            int threeQuarters = half + quarter;

            quarter = str.IndexOf(Environment.NewLine, quarter);
            half = str.IndexOf(Environment.NewLine, half);
            threeQuarters = str.IndexOf(Environment.NewLine, threeQuarters);

            if (quarter <= 0 || half <= 0 || threeQuarters <= 0)
                return new string[] { str };

            string first = str.Substring(0, quarter + 1);
            string second = str.Substring(quarter + 1, half - quarter);
            string third = str.Substring(half + 1, threeQuarters - half);
            string fourth = str.Substring(threeQuarters + 1, str.Length - threeQuarters - 1);
            return new string[] { first, second, third, fourth };
        }

        public ParallelizedCsvDataSource(byte[] data)
        {
            if (data == null || data.Length == 0) return;

            string text = Encoding.UTF8.GetString(data);
            string[] parts = Split(text);
            Parallel.ForEach(parts, new Action<string>(ParsePart));
        }

        private void ParsePart(string s)
        {
            FileHelperAsyncEngine<T> engine = new FileHelperAsyncEngine<T>();
            engine.Options.IgnoreEmptyLines = true;
            engine.Options.IgnoreCommentedLines.CommentMarker = "#";
            engine.Options.IgnoreCommentedLines.InAnyPlace = true;

            using (engine.BeginReadString(s))
            {
                foreach (T record in engine)
                {
                    // Another thread may add the same Id between this check and TryAdd; TryAdd
                    // then fails and the second message is logged instead.
                    if (ContainsKey(record.Id))
                    {
                        UnityEngine.Debug.LogError(typeof(T).Name + " 有重複項目 Id = " + record.Id);
                    }
                    else if (!TryAdd(record.Id, record))
                    {
                        UnityEngine.Debug.LogError(typeof(T).Name + " Id = " + record.Id + " 無法加到字典中 !!");
                    }
                }
            }

            engine.Close();
        }
    }
}
