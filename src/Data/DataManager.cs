using FileHelpers;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Loaders;
using Newtonsoft.Json;
using Ninject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

#region WP8
#if !UNITY_5_3_OR_NEWER
#endif
#endregion WP8

namespace Fenratro.Data
{
    using Resource;
    using UnityEngine;
    using Utility;
    public class DataManager : IDataProvider
    {
        protected IResourceProvider resource;

        private Dictionary<System.Type, Item> defaultValue
            = new Dictionary<Type, Item>();

        protected IDictionary<System.Type, IDictionary> dict;

        public DataManager(IResourceProvider resource,
            [Optional]string path = "Config/TextFiles/")
        {
            Script.DefaultOptions.ScriptLoader = new LuaScriptLoader(resource);
            Reset(resource, path);
        }

        public virtual void Reset(IResourceProvider resource, string path = "Config/TextFiles/")
        {
            this.resource = resource;
            ReadData(path);
            Inital();
        }

        /// <summary>
        /// 指定某配置檔更新，自動更改對應資料並更新變更refernce之資料再無須重新載入全套組
        /// <para name="resource">輸入設定檔相對應位置</para>
        /// <para name="path">輸入想要更新的檔案路徑</para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public virtual void Reset<T>(IResourceProvider resource, string path = "Config/TextFiles/") where T : Item
        {
            System.Type type = typeof(T);
            if (type.HasAttribute<JsonConfig>())
            {
                throw new NotSupportedException("Json is not support !!");
            }
            var buffer = resource.LoadBytes(path + type.Name + ".txt");
            if (buffer == null)
                return;
            dict[type] = new CsvDataSource<T>(buffer);

            CreateRelationship();
            AfterItemParse(dict[type]);
        }
        protected void Inital()
        {
            CreateRelationship();
            foreach (var item in dict)
            {
                if (item.Key.GetInterface("IAfterItemParse") == null)
                {
                    continue;
                }
                AfterItemParse(item.Value);
            }
        }

        private void AfterItemParse(IDictionary items)
        {
            foreach (object obj in items.Values)
            {
                IAfterItemParse afterItemParse;
                if ((afterItemParse = (obj as IAfterItemParse)) != null)
                {
                    afterItemParse.OnAfterItemParse(this.resource, this);
                }
            }
        }

        protected virtual void ReadData(string path)
        {
            dict = new Dictionary<System.Type, IDictionary>();
            var type = typeof(Item);
            var types = type.Assembly.GetTypes().Where(t => t.IsSubclassOf(type) && !t.HasAttribute<Hidden>());
            foreach (var t in types)
            {
                var cCsvDataSource = typeof(CsvDataSource<>);
                cCsvDataSource = cCsvDataSource.MakeGenericType(new System.Type[] { t });
                IDictionary value = null;
                try
                {
                    byte[] buffer = null;
                    if (!t.HasAttribute<JsonConfig>())
                    {
                        buffer = resource.LoadBytes(path + t.Name + ".txt");
                    }
                    if (buffer == null)
                    {
                        var jsonBuffer = resource.LoadBytes("Config/" + t.Name + ".json");
                        if (jsonBuffer == null)
                        {
                            continue;
                        }
                        var json = System.Text.Encoding.UTF8.GetString(jsonBuffer);
                        var dicType = typeof(Dictionary<,>);
                        dicType = dicType.MakeGenericType(new Type[] { typeof(string), t });
                        value = JsonConvert.DeserializeObject(json, dicType) as IDictionary;
                    }
                    else
                    {
                        value = (Activator.CreateInstance(cCsvDataSource, buffer)) as IDictionary;
                    }
                    dict.Add(t, value);
                }
                catch (FileHelpers.ConvertException ex)
                {
                    Debug.LogError("解析 " + t.Name + " 時發生錯誤 !!"
                        + "\r\n行數 : " + ex.LineNumber
                        + ", 欄位 : " + ex.ColumnNumber
                        + ", 類型 = " + ex.FieldType.Name
                        + ", 名稱 = " + ex.FieldName
                        + "\r\n" + ex.ToString());
                }
                catch (Exception ex)
                {
                    Debug.LogError("解析 " + t.Name + " 時發生錯誤 !!"
                        + "\r\n" + ex.ToString());
                }

            }

        }

        /// <summary>
        /// 新增一個項目到指定Dictionary
        /// </summary>
        public void Add<T>(T item) where T : Item
        {
            var type = typeof(T);
            if (dict.ContainsKey(type))
            {
                if (dict[type] == null)
                {
                    dict[type] = new Dictionary<string, T>();
                }
                dict[type].Add(item.Id, item);
            }
            else
            {
                dict.Add(type, new Dictionary<string, T>() { { item.Id, item } });
            }
        }


        /// <summary>
        /// 取得該型別所有項目
        /// </summary>
        public Dictionary<string, T> Get<T>()
            where T : Item
        {
            var type = typeof(T);
            if (dict.ContainsKey(typeof(T)))
            {
                return dict[type] as Dictionary<string, T>;
            }
            else
            {
                return null;
            }
        }

        public List<T> Get<T>(params string[] id)
            where T : Item
        {
            var result = new List<T>();
            for (int i = 0; i < id.Length; i++)
            {
                var item = dict[typeof(T)][id[i]] as T;
                if (item == null)
                {
                    continue;
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 取得指定項目
        /// </summary>
        public T Get<T>(string id)
            where T : Item
        {
            if (id.IsNullOrEmpty())
                return default(T);
            if (!dict.ContainsKey(typeof(T)))
            {
                return default(T);
            }
            if (!dict[typeof(T)].Contains(id))
            {
                return default(T);
            }

            return dict[typeof(T)][id] as T;
        }
        /// <summary>
        /// 將符合指定過濾條件的眾多項目取出
        /// </summary>
        /// <param name="filter">過濾條件</param>
        public List<T> Get<T>(Func<T, bool> filter)
            where T : Item
        {
            if (!dict.ContainsKey(typeof(T)))
                return null;
            var result = new List<T>();
            var arry = dict[typeof(T)];
            foreach (object o in arry.Values)
                if (filter(o as T))
                {
                    result.Add(o as T);
                }

            return result;
        }

        protected void CreateRelationship<T>() => CreateRelationship(typeof(T));

        protected void CreateRelationship(System.Type type)
        {

            if (!dict.ContainsKey(type))
                return;

            if (!type.IsSubclassOf(typeof(Item)))
                return;

            FieldInfo[] fieldInfo = type.GetFields();  //獲取所有欄位名稱
            List<FieldInfo> linkFields = new List<FieldInfo>(); // 被關聯的欄位 (string)
            List<FieldInfo> targetFields = new List<FieldInfo>();// 所關聯的欄位
            foreach (var field in fieldInfo)
            {
                if (field.FieldType != typeof(string))
                {
                    continue;
                }
                // 檢查是否由 LinkToAttribute 標記
                var links = field.GetCustomAttributes(typeof(LinkToAttribute), true);

                if (links.Length == 0)
                {
                    continue;
                }

                //  依照欄位名稱取的所標記的物件
                var la = links[0] as LinkToAttribute;
                FieldInfo targetField = type.GetField(la.FieldName);


                //  檢查該關聯物件是否存在
                if (targetField == null)
                {
                    continue;
                }

                //  檢查所有關聯的物件是否存在於 dictionary
                var tType = targetField.FieldType;
                if (tType.GetInterface("IList") != null)
                {
                    var argments = tType.GetGenericArguments();
                    if (argments.Length != 0)
                    {
                        tType = argments[0];
                    }
                }

                if (!dict.ContainsKey(tType))
                {
                    continue;
                }

                linkFields.Add(field);
                targetFields.Add(targetField);
            }

            foreach (DictionaryEntry kv in dict[type])
            {
                for (int i = 0; i < linkFields.Count; i++)
                {
                    var linkField = linkFields[i];
                    var targetField = targetFields[i];
                    var linkString = linkField.GetValue(kv.Value) as string;

                    var listInterface = targetField.FieldType.GetInterface("IList");

                    if (listInterface == null)
                    {
                        var target = dict[targetField.FieldType];

                        // 當 target 包含 linkString 時
                        if (target.Contains(linkString))
                        {
                            // 將 target[linkString] 值指派給 (v, targetField)
                            targetField.SetValue(kv.Value, target[linkString]);
                        }
                        else
                            continue;
                    }
                    else
                    {
                        var arguments = targetField.FieldType.GetGenericArguments();
                        if (arguments.Length == 0)
                        {
                            continue;
                        }
                        var target = dict[arguments[0]];

                        var list = Activator.CreateInstance(targetField.FieldType) as IList;
                        var linkfiledlist = linkString.Split(',');
                        foreach (var linkfiled in linkfiledlist)
                        {
                            if (!target.Contains(linkfiled.Trim()))
                            {
                                continue;
                            }
                            list.Add(target[linkfiled.Trim()]);
                        }

                        if (list.Count > 0)
                            targetField.SetValue(kv.Value, list);

                    }
                }
            }

        }

        protected void CreateRelationship()
        {
            foreach (var o in dict)
            {
                CreateRelationship(o.Key);
            }
        }
        private void Save() { }

        public virtual Task RestAsync(IResourceProvider resource, string path = "Config/TextFiles/")
        {
            return null;
        }

        public T GetDefault<T>() where T : Item
            => defaultValue[typeof(T)] as T;
    }
}
